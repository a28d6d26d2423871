/*
 * Drives an editable combo box where a remote server id is typed or pasted, and matches that text
 * against the view model's list of recent servers. A match is either selected or marked as a
 * search result. On first becoming visible, the control limits the inner text box length, hooks
 * paste handling and focuses the box. Key handlers move the selection with the arrow keys, commit
 * the marked result on Enter and delete the highlighted entry on Delete. Gaining focus pulls a
 * valid id from the clipboard, once per distinct text. The Connect button's context menu is
 * blocked on right-click and opened from a drop-down button instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GalroLio.Common;
using LorvaTia.ViewModel;

namespace LorvaTia.Controls
{
    /// <summary>
    /// Interaction logic for OutConnectionControl.xaml
    /// </summary>
    [Obfuscation]
    public partial class OutConnectionControl : UserControl
    {
        /// <summary>
        /// Ids already taken from the clipboard by LoadRemoteServerIdFromClipboard. Each is offered
        /// at most once per control instance, so the same clipboard content is not reinserted every
        /// time focus returns to an emptied field.
        /// </summary>
        private readonly List<string> m_pastedTexts = new List<string>();
        private const string ClsName = "OutConnectionControl";
        /// <summary>
        /// Set the first time the control becomes visible, so the one-time setup in the visibility
        /// handler runs only once.
        /// </summary>
        private bool m_initialized;

        public OutConnectionControl()
        {
            InitializeComponent();
        }

        private void outConnectionControl_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (m_initialized)
            {
                return;
            }

            // NewValue is the new IsVisible value; a change to hidden returns before the flag is
            // set, so the first real show still runs the setup.
            if (!(bool)e.NewValue)
            {
                return;
            }

            // The flag is set before the deferred work is queued, so another visibility change
            // before the dispatcher runs cannot add a second paste handler.
            m_initialized = true;
            InitRemoteServerIdMaxLength();

            // async to give UI time to load
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    // Pasting into the inner text box runs a search over the recent servers with
                    // the pasted text.
                    DataObject.AddPastingHandler(GetRemoteServerIdTextBox(), tbxEdit_OnPaste);

                    SetFocusOnRemoteServerId();
                }),
                System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Limits input in the combo box's template text box to 9 characters; if the template has
        /// no tbxEdit element nothing changes, and any exception is only logged.
        /// </summary>
        private void InitRemoteServerIdMaxLength()
        {
            try
            {
                var textbox = (TextBox)remoteServerIdComboBox.Template.FindName("tbxEdit", remoteServerIdComboBox);
                if (textbox != null)
                {
                    textbox.MaxLength = 9;
                }
            }
            catch (Exception e)
            {
                LogHelper.LogInfo(string.Format("{0}.InitRemoteServerIdMaxLength", ClsName), e);
            }
        }

        private void tbxEdit_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
        }

        /// <summary>
        /// While the drop-down is open, Up and Down move from the first item that is marked as a
        /// search result or is selected, by one step, and the new index is clamped to the list.
        /// With 5 items and item 0 selected, Up gives -1, clamped to 0; Down on item 4 gives 5,
        /// clamped to 4.
        /// </summary>
        private void tbxEdit_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (!remoteServerIdComboBox.IsDropDownOpen)
                {
                    return;
                }

                var viewModel = (OutConnectionControlVM)remoteServerIdComboBox.DataContext;
                if (viewModel.RecentRemoteServersInfo.Count == 0)
                {
                    return;
                }

                switch (e.Key)
                {
                    case Key.Up:
                    case Key.Down:
                        int index = 0;
                        bool isIndexSelected = false;
                        for (int i = 0; i < viewModel.RecentRemoteServersInfo.Count; i++)
                        {
                            var recent = viewModel.RecentRemoteServersInfo[i];
                            var container = (ComboBoxItem)remoteServerIdComboBox.ItemContainerGenerator.ContainerFromItem(recent);

                            // The search-result flag is tested first, so an item's container is
                            // only read when that item is not marked.
                            if (recent.IsSearchResult || container.IsSelected)
                            {
                                index = e.Key == Key.Up ? i - 1 : i + 1;
                                isIndexSelected = true;
                                break;
                            }
                        }

                        // If no item was marked or selected, index stays 0 and the first recent
                        // server is selected.
                        if (isIndexSelected)
                        {
                            if (index < 0)
                            {
                                index = 0;
                            }

                            if (index >= viewModel.RecentRemoteServersInfo.Count)
                            {
                                index = viewModel.RecentRemoteServersInfo.Count - 1;
                            }
                        }

                        var containerToSelect = (ComboBoxItem)remoteServerIdComboBox.ItemContainerGenerator.ContainerFromItem(viewModel.RecentRemoteServersInfo[index]);
                        containerToSelect.IsSelected = true;
                        break;
                }
            }
            catch (Exception exception)
            {
                LogHelper.LogInfo(string.Format("{0}.tbxEdit_OnPreviewKeyDown", ClsName), exception);
            }
        }

        private void tbxEdit_OnKeyUp(object sender, KeyEventArgs e)
        {
            // The search uses the view model's current RemoteServerId, not the key that was
            // released.
            var keyPressed = ((OutConnectionControlVM)remoteServerIdComboBox.DataContext).RemoteServerId;
            OnSearchRequest(keyPressed);
        }

        private void tbxEdit_OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Only text pastes start a search; passing true lets data convertible to Unicode text
            // count as well.
            if (!e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
            {
                return;
            }

            // Only the pasted text is searched, not the box's existing text combined with it.
            OnSearchRequest(e.SourceDataObject.GetData(DataFormats.UnicodeText) as string);
        }

        /// <summary>
        /// Outcomes: empty text closes the list; no match clears the selection and closes the list;
        /// a valid id selects the match unless it is already selected; any other text opens the
        /// list with nothing selected and marks only the first match. Enter later commits that
        /// mark, and the arrow keys start from it.
        /// </summary>
        private void OnSearchRequest(string textToSearch)
        {
            try
            {
                if (remoteServerIdComboBox.Items.Count == 0)
                {
                    return;
                }

                //Reset IsSearchResult
                foreach (ContactNode item in remoteServerIdComboBox.Items)
                {
                    item.IsSearchResult = false;
                }

                var viewModel = (OutConnectionControlVM)remoteServerIdComboBox.DataContext;
                if (string.IsNullOrEmpty(textToSearch))
                {
                    CloseDropDownList();
                    return;
                }


                // Only the first recent server whose display name matches is used, even when
                // several match.
                var match = viewModel.RecentRemoteServersInfo.FirstOrDefault(x => x.SearchInDisplayName(textToSearch));

                //Match not found
                if (match == null)
                {
                    remoteServerIdComboBox.SelectedIndex = -1;
                    CloseDropDownList();
                    return;
                }

                //If the selected item already matches the search criteria nothing must be done 
                //and the search needs to continue if the remoteserver can be edited
                if (match == viewModel.SelectedRemoteServer && RaServerConfig.IsValidId(textToSearch))
                {
                    return;
                }

                //The id is valid so the item can be searched
                if (RaServerConfig.IsValidId(textToSearch))
                {
                    viewModel.SelectedRemoteServer = match;
                    return;
                }

                // The mark is set last because clearing the selection can trigger the
                // selection-changed handler, which wipes all marks while the view model still
                // reports a selected server.
                remoteServerIdComboBox.IsDropDownOpen = true;
                remoteServerIdComboBox.SelectedIndex = -1;
                match.IsSearchResult = true;

            }
            catch (Exception exception)
            {
                LogHelper.LogInfo(string.Format("{0}.remoteServerIdComboBox_OnKeyUp", ClsName), exception);
            }
        }

        /// <summary>
        /// Clicking the description text focuses the id box with the caret at the end.
        /// </summary>
        private void tblDescription_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetFocusOnRemoteServerId(true);
        }

        /// <summary>
        /// Enter with the list open commits the marked search result, if there is one, then closes
        /// the list and refocuses the box. Marking the event handled stops Enter from routing
        /// further.
        /// </summary>
        private void remoteServerIdComboBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (!remoteServerIdComboBox.IsDropDownOpen)
                {
                    return;
                }

                var viewModel = (OutConnectionControlVM)remoteServerIdComboBox.DataContext;
                if (viewModel.RecentRemoteServersInfo.Count == 0)
                {
                    return;
                }

                switch (e.Key)
                {
                    case Key.Return:
                        var searchResult = viewModel.RecentRemoteServersInfo.FirstOrDefault(item => item.IsSearchResult);
                        if (searchResult != null)
                        {
                            viewModel.SelectedRemoteServer = searchResult;
                        }
                        CloseDropDownList();
                        e.Handled = true;
                        break;
                }
            }
            catch (Exception exception)
            {
                LogHelper.LogInfo(string.Format("{0}.remoteServerIdComboBox_OnPreviewKeyDown", ClsName), exception);
            }
        }

        /// <summary>
        /// Delete removes an entry only while the list is open; with the list closed this handler
        /// does nothing.
        /// </summary>
        private void remoteServerIdComboBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Delete:
                    if (remoteServerIdComboBox.IsDropDownOpen)
                    {
                        DeleteHighlightedRemoteServerId();
                    }
                    break;
            }
        }

        /// <summary>
        /// Mouse-press equivalent of the Delete key, with the same open-list condition.
        /// </summary>
        private void remoteServerIdComboBoxDeleteItem_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (remoteServerIdComboBox.IsDropDownOpen)
            {
                DeleteHighlightedRemoteServerId();
            }
        }

        /// <summary>
        /// Once the view model has a selected server, every search mark is cleared, so a later
        /// Enter cannot commit a stale mark.
        /// </summary>
        private void remoteServerIdComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OutConnectionControlVM vm = (OutConnectionControlVM)remoteServerIdComboBox.DataContext;
            if (vm.SelectedRemoteServer != null)
            {
                foreach (var node in vm.RecentRemoteServersInfo)
                {
                    node.IsSearchResult = false;
                }
            }
        }

        private void remoteServerIdComboBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            LoadRemoteServerIdFromClipboard();
        }

        /// <summary>
        /// If the clipboard contents is a string with the proper length loads it as the remote server id
        /// </summary>
        private void LoadRemoteServerIdFromClipboard()
        {
            var viewModel = (OutConnectionControlVM)remoteServerIdComboBox.DataContext;
            try
            {
                // Only an empty field is filled, so text the user already typed is never replaced.
                if (!String.IsNullOrEmpty(viewModel.RemoteServerId))
                {
                    return;
                }

                string clipboardContents;
                ClipboardHelper.TryGetText(out clipboardContents, true);
                clipboardContents = RaServerConfig.ExtractIdFromFormattedString(clipboardContents);

                //Make sure this content was not pasted before
                if (m_pastedTexts.Contains(clipboardContents))
                {
                    return;
                }

                // The id is recorded before validation, so text that fails validation is not tried
                // again either.
                m_pastedTexts.Add(clipboardContents);

                if (RaConfig.Instance.ServerConfig.IsValidRemoteId(clipboardContents))
                {
                    viewModel.RemoteServerId = clipboardContents;
                }
            }
            catch (Exception e)
            {
                LogHelper.LogInfo(string.Format("{0}.LoadRemoteServerIdClipboard", ClsName), e);
            }
        }

        /// <summary>
        /// Returns focus with the caret at the end, so typing continues after the existing id.
        /// </summary>
        private void CloseDropDownList()
        {
            remoteServerIdComboBox.IsDropDownOpen = false;
            SetFocusOnRemoteServerId(true);
        }

        /// <summary>
        /// Deletes the highlighted remote server ids
        /// </summary>
        private void DeleteHighlightedRemoteServerId()
        {
            // Acts on the first item whose container is highlighted, at most one per call. The
            // view model is read by reflection from an OutConnectionControlVM property on the
            // control's own DataContext, not the combo box's. If that property is missing, nothing
            // is deleted.
            try
            {
                foreach (ContactNode contactNode in remoteServerIdComboBox.Items)
                {
                    var container = remoteServerIdComboBox.ItemContainerGenerator.ContainerFromItem(contactNode) as ComboBoxItem;

                    if (container == null || !container.IsHighlighted)
                    {
                        continue;
                    }

                    var vmPropertyInfo = DataContext.GetType().GetProperty("OutConnectionControlVM");
                    if (vmPropertyInfo == null)
                    {
                        break;
                    }

                    var vm = (OutConnectionControlVM)vmPropertyInfo.GetValue(DataContext);
                    vm.DeleteSpecificRemoteServerIdCommand.Execute(contactNode);
                    break;
                }
            }
            catch (Exception e)
            {
                LogHelper.LogInfo(string.Format("{0}.DeleteHighlightedRemoteServerId", ClsName), e);
            }
        }

        #region ConnectButton

        /// <summary>
        /// Disables the context meny
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConnect_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Blocking the normal opening means the menu appears only through the drop-down
            // button.
            if (btnConnect.ContextMenu == null)
            {
                return;
            }

            btnConnect.ContextMenu.IsOpen = false;
            e.Handled = true;
        }

        /// <summary>
        /// Shows the context menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        // ReSharper disable UnusedParameter.Local
        private void ShowConnectContextMenu(object sender, MouseButtonEventArgs e)
        // ReSharper restore UnusedParameter.Local
        {
            if (btnConnect.ContextMenu != null)
            {
                // if the context menu is defined either in the XAML or base code show it
                btnConnect.ContextMenu.PlacementTarget = btnConnect;
                // Left placement aligns the menu's right edge with the button's left edge. The
                // offsets then shift it by the button's width and height, for example 120 right
                // and 30 down for a 120x30 button, so the right edges line up and the menu opens
                // just below.
                btnConnect.ContextMenu.Placement = PlacementMode.Left;

                //Set the correct placement
                btnConnect.ContextMenu.HorizontalOffset = btnConnect.ActualWidth;
                btnConnect.ContextMenu.VerticalOffset = btnConnect.ActualHeight;
                ContextMenuService.SetPlacement(btnConnect, PlacementMode.Left);

                btnConnect.ContextMenu.IsOpen = true;
            }
        }

        private void connectDropDownButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The synthetic left-button arguments only satisfy the method signature, which does
            // not use them; Handled stops the click from routing further.
            ShowConnectContextMenu(sender, new MouseButtonEventArgs(InputManager.Current.PrimaryMouseDevice, 0, MouseButton.Left));
            e.Handled = true;
        }

        #endregion

        /// <summary>
        /// Focuses the inner text box only when it lacks keyboard focus, so a focused box keeps its
        /// caret. With goToEnd and the text "123", the caret moves to index 3.
        /// </summary>
        public void SetFocusOnRemoteServerId(bool goToEnd = false)
        {
            try
            {
                var textBox = GetRemoteServerIdTextBox();
                if (textBox != null && !textBox.IsKeyboardFocused)
                {
                    textBox.Focus();

                    if (goToEnd && !string.IsNullOrEmpty(textBox.Text))
                    {
                        textBox.CaretIndex = textBox.Text.Length;
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.LogInfo(string.Format("{0}.SetFocusOnRemoteServerId", ClsName), e);
            }
        }

        private TextBox GetRemoteServerIdTextBox()
        {
            // Looks up the tbxEdit part of the combo box's template; the same lookup sets the
            // length limit during initialization.
            return (TextBox)remoteServerIdComboBox.Template.FindName("tbxEdit", remoteServerIdComboBox);
        }
    }
}
