/*
 * Gives a contacts grid its keyboard and mouse behaviour: Delete removes the selected contacts, F2
 * edits the selected one, and Enter or a double-click runs the view model's OK command. Typing in
 * a column runs an incremental search that selects the first contact whose value in that column
 * contains the typed text. The search text and the searched column are shared between the
 * text-input, selection-change and arrow-key handlers. Every handler uses the view model captured
 * in the Loaded handler, so it relies on Loaded having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LorvaTia.ViewModel;
using GalroLio.Common;

namespace LorvaTia.Controls
{
    [System.Reflection.Obfuscation]
    public partial class AddressBookControl2
    {
        /// <summary>
        /// Characters typed since the last reset, matched as a case-insensitive substring.
        /// </summary>
        private string m_searchString = string.Empty;
        /// <summary>
        /// DisplayIndex of the column being searched, or -1 before any typing; ResetSearch clears
        /// only the text and keeps this index.
        /// </summary>
        private int m_searchColumnIndex = -1;
        private AddressBookControl2VM m_dataContext;

        private const string ClsName = "AddressBookControl2";

        public AddressBookControl2()
        {
            InitializeComponent();
        }

        private void AddressBookControl2_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The cast throws if DataContext is any other type.
            m_dataContext = (AddressBookControl2VM)DataContext;
        }

        private void GridContacts_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Delete)
                {
                    var grid = (DataGrid)sender;
                    // The selection is copied first so the deletes do not run while
                    // grid.SelectedItems is being enumerated, since that collection can change as
                    // rows are removed.
                    var selectedItems = new List<RaClientAddressBookItem>();
                    foreach (var item in grid.SelectedItems)
                    {
                        selectedItems.Add((RaClientAddressBookItem) item);
                    }

                    foreach (var item in selectedItems)
                    {
                        m_dataContext.DeleteContact(item);
                    }
                    // Marking the key handled keeps the grid from running its own Delete handling.
                    e.Handled = true;
                }
                else if (e.Key == Key.F2)
                {
                    // F2 edits only when contacts exist, but it is always marked handled, which
                    // keeps the grid from starting its own cell edit.
                    if (m_dataContext.ContactsCollection.Count > 0)
                    {
                        m_dataContext.EditContactCommand.Execute(m_dataContext.SelectedContact);
                    }
                    e.Handled = true;

                }
                else if (e.Key == Key.Return)
                {
                    m_dataContext.OkButtonCommand.Execute(null);
                    e.Handled = true;
                }
                else if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down)
                {
                    // Arrow keys only clear the typed text and leave the key for the grid to move
                    // with.
                    ResetSearch();
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}.GridContacts.PreviewKeyDown({1})", ClsName, e.Key), ex);
            }
        }

        private void GridContacts_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            m_dataContext.OkButtonCommand.Execute(null);
        }

        private void GridContacts_OnSorting(object sender, DataGridSortingEventArgs e)
        {
            m_dataContext.ContactsSortedManually = true;
        }

        private void GridContacts_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // selected row when column is selected: selection does not work properly, because it is always first row, so set it manually
                if (m_dataContext.SelectedContact != null)
                {
                    gridContacts.CurrentItem = m_dataContext.SelectedContact;
                }

                // Moving to another column after a search has begun clears the typed text.
                if (m_searchColumnIndex >= 0 && m_searchColumnIndex != gridContacts.CurrentColumn.DisplayIndex)
                {
                    ResetSearch();
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}.GridContacts.OnSelectionChanged", ClsName), ex);
            }
        }

        private void GridContacts_OnTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                var input = e.Text;
                if (string.IsNullOrEmpty(input))
                {
                    return;
                }

                // Typing "a" then "b" in one column searches for "ab"; typing in another column
                // first clears the text, so the search restarts with only the new character.
                if (m_searchColumnIndex != gridContacts.CurrentColumn.DisplayIndex)
                {
                    ResetSearch();
                    m_searchColumnIndex = gridContacts.CurrentColumn.DisplayIndex;
                }

                m_searchString += input;

                RaClientAddressBookItem item = null;

                if (gridContacts.CurrentColumn == columnComputerId)
                {
                    // Id is searched without a null check, unlike the other two columns.
                    item = m_dataContext.ContactsCollection.FirstOrDefault(item1 => item1.Id.IndexOf(m_searchString, StringComparison.CurrentCultureIgnoreCase) >= 0);
                }
                else if (gridContacts.CurrentColumn == columnContactName)
                {
                    item = m_dataContext.ContactsCollection.FirstOrDefault(item1 => !string.IsNullOrEmpty(item1.ContactName) && item1.ContactName.IndexOf(m_searchString, StringComparison.CurrentCultureIgnoreCase) >= 0);
                }
                else if (gridContacts.CurrentColumn == columnComment)
                {
                    item = m_dataContext.ContactsCollection.FirstOrDefault(item1 => !string.IsNullOrEmpty(item1.Comment) && item1.Comment.IndexOf(m_searchString, StringComparison.CurrentCultureIgnoreCase) >= 0);
                }

                // With no match the text is cleared, so after "ab" finds nothing the next key "c"
                // searches for "c" alone.
                if (item == null)
                {
                    ResetSearch();
                    return;
                }

                // Both the view model's selection and the grid's current item are set, so the
                // found row becomes current in the grid as well as selected.
                m_dataContext.SelectedContact = item;
                gridContacts.CurrentItem = item;
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}.GridContacts.OnTextInput", ClsName), ex);
            }
        }

        private void ResetSearch()
        {
            m_searchString = string.Empty;
        }
    }
}
