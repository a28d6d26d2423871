/*
 * View model for a dialog that edits the client's server address book. It copies the stored
 * entries from RaConfig into a sorted observable working list and lets the user add, edit, delete,
 * import and export entries in that list. The list is written back to the configuration only
 * through Apply, which the OK button and the export path call. Entries are always edited as a copy
 * in EditableContact inside a separate editor control, and a successful close of that editor calls
 * EditCompleted. Prompts go through ShowMessageBox with an ActionOnClose callback, so their
 * follow-up work runs when the box closes and not inline, and m_saved records whether there are
 * changes that Cancel should offer to save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TorbeRo.Shared.WPF;
using GalroLio.Common;
using LorvaTia.Controls;
using LorvaTia.Properties;
using WinFormsScreen = System.Windows.Forms.Screen;

namespace LorvaTia.ViewModel
{
    [System.Reflection.Obfuscation]
    public class AddressBookControl2VM : DialogWindowVM
    {
        #region Constants

        private const string ClsName = "AddressBookControl2VM";

        #endregion Constants

        #region Variables

        /// <summary>
        /// Id of the contact to select when the dialog loads. On OK it is overwritten with the
        /// selected contact's Id, so the caller can read the user's choice from it after the dialog
        /// closes.
        /// </summary>
        public string InitialId;
        /// <summary>
        /// Working copy of the address book shown in the dialog. It holds copies of the stored
        /// items, so nothing here reaches the configuration until Apply runs.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<RaClientAddressBookItem> m_contactsCollection;
        /// <summary>
        /// Item limit taken from the MaxItems of the last book passed to ReadContacts. Zero or a
        /// negative value means no limit in both ReadContacts and CanAdd.
        /// </summary>
        private int m_maxItems;
        /// <summary>
        /// When true, a newly added contact stays where Add put it, at the end of the list, instead
        /// of the whole list being re-sorted.
        /// </summary>
        public bool ContactsSortedManually;
        private RaClientAddressBookItem m_selectedContact;
        /// <summary>
        /// Copy of the contact being added or edited, bound to the editor. It is committed to the
        /// list only in EditCompleted, so a cancelled edit leaves the list untouched.
        /// </summary>
        private RaClientAddressBookItem m_editableContact;

        #endregion Variables

        #region Properties

        public System.Collections.ObjectModel.ObservableCollection<RaClientAddressBookItem> ContactsCollection
        {
            get { return m_contactsCollection; }
            private set
            {
                m_contactsCollection = value;
                OnPropertyChanged("ContactsCollection");
            }
        }

        public RaClientAddressBookItem SelectedContact
        {
            get { return m_selectedContact; }
            set
            {
                m_selectedContact = value;
                OnPropertyChanged("SelectedContact");
            }
        }

        public RaClientAddressBookItem EditableContact
        {
            get { return m_editableContact; }
            set
            {
                m_editableContact = value;
                OnPropertyChanged("EditableContact");
            }
        }

        public ICommand AddContactCommand { get; protected set; }
        public ICommand EditContactCommand { get; protected set; }
        public ICommand DeleteContactCommand { get; protected set; }
        public ICommand SaveToFileCommand { get; protected set; }
        public ICommand ReadFromFileCommand { get; protected set; }

        #endregion Properties

        #region DialogWindowVM overriden members

        public override string Title { get { return Resources.strAddressBookTitle; } }

        public override Visibility BottomPanelVisibility { get { return Visibility.Visible; } }

        public override Visibility OkButtonVisibility { get { return Visibility.Visible; } }

        public override string OkButtonText { get { return Resources.btnOk_NoShortcut_Text; } }

        public override bool OkButtonIsDefault { get { return true; } }

        public override Visibility CancelButtonVisibility { get { return Visibility.Visible; } }

        public override string CancelButtonText { get { return Resources.btnCancel_NoShortcut_Text; } }

        public override Visibility ApplyButtonVisibility { get { return Visibility.Collapsed; } }

        public override ResizeMode ResizeMode { get { return ResizeMode.NoResize; } }

        public override bool IsFullScreen { get { return false; } }

        #endregion DialogWindowVM overriden members

        #region Mode

        /// <summary>
        /// False while the working list has changes that Apply has not yet written. Cancel checks
        /// it before closing.
        /// </summary>
        public bool m_saved = true;

        #endregion Mode

        public AddressBookControl2VM()
        {
            ControlMargin = new Thickness(5);
            // Builds the working list from the stored address book and sets m_maxItems before any
            // command can run CanAdd.
            InitContacts(RaConfig.Instance.ClientConfig.ServersAddressBook);
            AddContactCommand = new CustomCommand((parameter) => { AddContact(); });
            EditContactCommand = new CustomCommand((parameter) => { EditContact((RaClientAddressBookItem)parameter); });
            DeleteContactCommand = new CustomCommand((parameter) => { DeleteContact((RaClientAddressBookItem)parameter); });
            SaveToFileCommand = new CustomCommand((parameter) => { SaveToFile(); });
            ReadFromFileCommand = new CustomCommand((parameter) => { ReadFromFile(); });
            // OK and Cancel replace the base dialog commands, so closing goes through Apply or the
            // unsaved-changes prompt.
            OkButtonCommand = new CustomCommand(OnOkButton);
            CancelButtonCommand = new CustomCommand(OnCancelButton);
        }

        /// <summary>
        /// Drops the outer margin, for the case where this control is hosted directly in its own
        /// dialog window.
        /// </summary>
        public void SetModalDialogMode()
        {
            DialogMargin = new Thickness(0);
        }

        #region OkButton

        private void OnOkButton(object emptyObject)
        {
            try
            {
                // A failed Apply leaves the dialog open and DialogResult unset, so the user's
                // changes are not lost.
                if (!Apply())
                    return;

                if (SelectedContact != null)
                    InitialId = SelectedContact.Id;
                DialogResult = true;
                CloseDialog();
            }
            catch (Exception exc)
            {
                Log.Error($"{ClsName}.OnOkButton", exc);
            }
        }

        #endregion OkButton

        #region CancelButton

        private void OnCancelButton(object emptyObject)
        {
            try
            {
                // With unsaved changes the dialog closes only from the prompt's callback. Yes
                // applies first and stays open if Apply fails, and No closes without writing
                // anything. DialogResult is never set on this path.
                if (!m_saved)
                {
                    var parameters = new MessageBoxParameters
                    {
                        Caption = Title,
                        MessageText = Resources.strAddressBookNotSaved,
                        MessageBoxButton = MessageBoxButton.YesNo,
                        MessageBoxImage = MessageBoxImage.Question,
                    };
                    parameters.ActionOnClose = new Action<object>((a) =>
                       {
                           if (parameters.MessageBoxResult == MessageBoxResult.Yes)
                           {
                               if (!Apply())
                                   return;
                           }
                           CloseDialog();
                       });

                    ShowMessageBox(parameters);
                }
                else
                {
                    CloseDialog();
                }
            }
            catch (Exception exc)
            {
                Log.Error($"{ClsName}.OnCancelButton", exc);
            }
        }

        /// <summary>
        /// Inside a host view model the close is reported through OnClosed. Otherwise the owning
        /// window is closed. With neither set, nothing happens.
        /// </summary>
        private void CloseDialog()
        {
            if (OwnerWindowVM != null)
            {
                OnClosed();
            }
            else if (OwnerWindow != null)
            {
                OwnerWindow.Close();
            }
        }

        #endregion CancelButton

        private void InitContacts(RaClientAddressBook source)
        {
            ContactsCollection = ReadContacts(source);
        }

        /// <summary>
        /// Copies every source item into a new object so that edits to the working list cannot
        /// change the configuration. For example, with MaxItems 3 and five stored items, only the
        /// first three in stored order are copied, and they are sorted afterwards. The counter
        /// starts at 1 after the first increment, so a MaxItems of 0 never matches and nothing is
        /// cut off. If an exception occurs partway, the items copied so far are still returned.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<RaClientAddressBookItem> ReadContacts(RaClientAddressBook source)
        {
            List<RaClientAddressBookItem> contacts = new List<RaClientAddressBookItem>();
            try
            {
                m_maxItems = source.MaxItems;
                int i = 0;
                foreach (var item in source.Items)
                {
                    var newItem = new RaClientAddressBookItem();
                    item.Copy(newItem);
                    contacts.Add(newItem);
                    i++;
                    if (i == m_maxItems)
                        break;
                }
            }
            catch (Exception exc)
            {
                Log.Error($"{ClsName}.ReadContacts", exc);
            }

            return SortedContacts(contacts);
        }

        /// <summary>
        /// Sorts by the contact's description and breaks ties by Id. It returns a new collection,
        /// so assigning the result to ContactsCollection raises a change notification and the view
        /// rebinds.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<RaClientAddressBookItem> SortedContacts(IEnumerable<RaClientAddressBookItem> contacts)
        {
            return new System.Collections.ObjectModel.ObservableCollection<RaClientAddressBookItem>(
                contacts.OrderBy(item => item.GetDescription(true)).ThenBy(item => item.Id));
        }

        /// <summary>
        /// The optional id and computer name let SetDefaultSelectedContact pre-fill a new entry.
        /// The computer name also becomes the initial contact name.
        /// </summary>
        private void AddContact(string id = null, string computerName = null)
        {
            if (!CanAdd(true))
                return;

            var item = new RaClientAddressBookItem { Id = id, ComputerName = computerName, ContactName = computerName };
            EditableContact = item;
            StartEdit(true);
        }

        private bool CanAdd(bool withMessage)
        {
            try
            {
                // Example: with m_maxItems 10, a list of 9 still allows an add, while a list of 10
                // does not.
                bool canAdd = m_maxItems <= 0 || ContactsCollection.Count < m_maxItems;
                if (!canAdd)
                {
                    if (withMessage)
                    {
                        // Which message format is used depends on BK.a(); only the second format
                        // also receives the extra fixed argument 25.
                        string message = BK.a() ?
                            string.Format(Resources.strMaximumAvailableContacts_Pro, m_maxItems) :
                            string.Format(Resources.strMaximumAvailableContacts, m_maxItems, 25);
                        ShowMessageBox(new MessageBoxParameters
                        {
                            Caption = Title,
                            MessageText = message,
                            MessageBoxButton = MessageBoxButton.OK,
                            MessageBoxImage = MessageBoxImage.Information,
                        });
                    }
                }

                return canAdd;
            }
            catch (Exception exc)
            {
                Log.Error($"{ClsName}.CanAdd", exc);
                return false;
            }
        }

        /// <summary>
        /// Edits a copy of the item. On success EditCompleted writes the copy into SelectedContact,
        /// not into the item passed here, so the item being edited is expected to be the selected
        /// one.
        /// </summary>
        private void EditContact(RaClientAddressBookItem item)
        {
            if (item == null)
                return;

            EditableContact = new RaClientAddressBookItem();
            item.Copy(EditableContact);
            StartEdit(false);
        }

        /// <summary>
        /// The addButEdit flag is passed through to EditCompleted: true means the edited copy is a
        /// new entry to insert, and false means it overwrites an existing one.
        /// </summary>
        private void StartEdit(bool addButEdit)
        {
            try
            {
                var control = new EditAddressBokItemControl();
                var ViewModel = (EditAddressBookControlVM)control.DataContext;
                ViewModel.Item = EditableContact;
                ViewModel.Closed += (s, e) =>
                {
                    // Only an explicit true DialogResult commits the edit. A closed or cancelled
                    // editor changes nothing.
                    if (ViewModel.DialogResult.HasValue && ViewModel.DialogResult.Value)
                        EditCompleted(addButEdit);
                };

                // Inside a host with modal controls the editor is shown as an in-window modal control; otherwise
                // it opens a separate modal window, and ShowDialog blocks until it closes.
                if (OwnerWindowVM is IModalControls)
                {
                    ((IModalControls)OwnerWindowVM).ModalControls.Show(new ModalControlItem { UserControl = control });
                }
                else
                {
                    // In a separate window the editor drops its own margin, and the window is
                    // owned by this dialog's window and centred on screen.
                    ViewModel.SetModalDialogMode();
                    var window = new BaseDialog { UserControl = control, Owner = OwnerWindow, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                    window.ShowDialog();
                }
            }
            catch (Exception exc)
            {
                Log.Error($"{ClsName}.StartEdit", exc);
            }
        }

        private void EditCompleted(bool addButEdit)
        {
            try
            {
                bool itemCopied = false;
                if (!addButEdit)
                {
                    EditableContact.Copy(SelectedContact);
                }
                else
                {
                    // New entries are matched against the list by Id, ignoring case with the
                    // current culture, so an Id that differs only in case counts as a duplicate.
                    var existing = ContactsCollection.FirstOrDefault(item => item.Id.Equals(EditableContact.Id, StringComparison.CurrentCultureIgnoreCase));
                    if (existing == null)
                    {
                        ContactsCollection.Add(EditableContact);
                        // Re-sorting replaces the collection, so SelectedContact is set afterwards
                        // to the same object, which is now somewhere in the new collection.
                        if (!ContactsSortedManually)
                            ContactsCollection = SortedContacts(ContactsCollection);
                        SelectedContact = EditableContact;
                    }
                    else
                    {
                        var parameters = new MessageBoxParameters
                        {
                            Caption = Title,
                            MessageText = Resources.strAddressBookItemAlreadyExists,
                            MessageBoxButton = MessageBoxButton.OKCancel,
                            MessageBoxImage = MessageBoxImage.Exclamation,
                        };
                        // OK overwrites the existing entry with the edited values. Cancel discards
                        // the new entry and only sets itemCopied.
                        parameters.ActionOnClose = new Action<object>((a) =>
                            {
                                if (parameters.MessageBoxResult == MessageBoxResult.OK)
                                {
                                    EditableContact.Copy(existing);
                                }
                                else
                                {
                                    itemCopied = true;
                                }
                            });

                        // The duplicate warning is shown after a 250 ms delay on a pool thread and
                        // then marshalled back to the UI thread. This method returns before the
                        // box appears.
                        Task.Run(() =>
                        {
                            Task.Delay(250).Wait();
                            MainThreadHelper.RunInMainThread(() => ShowMessageBox(parameters));
                        });
                    }
                }
                // m_saved stays true only if it was already true and itemCopied is set. itemCopied
                // is changed only inside the duplicate prompt's callback.
                m_saved = m_saved && itemCopied;
            }
            catch (Exception exc)
            {
                Log.Error($"{ClsName}.EditCompleted", exc);
            }
        }

        /// <summary>
        /// Removal happens only when the user confirms with Yes. The first remaining contact is
        /// then selected; if the list is now empty, SelectedContact is left unchanged.
        /// </summary>
        public void DeleteContact(RaClientAddressBookItem item)
        {
            if (item == null)
                return;

            try
            {
                var parameters = new MessageBoxParameters
                {
                    Caption = Title,
                    MessageText = string.Format(Resources.strDoYouWantToDeleteAddressBookItem, item.Id),
                    MessageBoxButton = MessageBoxButton.YesNo,
                    MessageBoxImage = MessageBoxImage.Question,
                };
                parameters.ActionOnClose = new Action<object>((a) =>
                   {
                       if (parameters.MessageBoxResult == MessageBoxResult.Yes)
                       {
                           ContactsCollection.Remove(item);
                           if (ContactsCollection.Count > 0)
                           {
                               SelectedContact = ContactsCollection[0];
                           }
                           m_saved = false;
                       }
                   });

                ShowMessageBox(parameters);
            }
            catch (Exception exc)
            {
                Log.Error($"{ClsName}.DeleteContact", exc);
            }
        }

        public override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);

            // The default selection is chosen after a 250 ms delay on a pool thread and then run
            // on the UI thread through MainThreadHelper.
            Task.Run(() =>
                {
                    Task.Delay(250).Wait();
                    MainThreadHelper.RunInMainThread(SetDefaultSelectedContact);
                });
        }

        /// <summary>
        /// There are three cases. With no InitialId, the first contact is selected. With a matching
        /// Id, ignoring case, that contact is selected. Otherwise, if the limit allows, the add
        /// editor opens pre-filled with InitialId and the computer name from the servers list.
        /// </summary>
        private void SetDefaultSelectedContact()
        {
            if (ContactsCollection == null)
                return;

            try
            {
                if (string.IsNullOrEmpty(InitialId))
                {
                    if (ContactsCollection.Count > 0)
                        SelectedContact = ContactsCollection[0];
                    return;
                }

                var initial = ContactsCollection.FirstOrDefault(item => item.Id.Equals(InitialId, StringComparison.CurrentCultureIgnoreCase));
                if (initial != null)
                {
                    SelectedContact = initial;
                    return;
                }

                // CanAdd is called without a message, so a full address book simply leaves the
                // selection empty and no prompt is shown.
                if (!CanAdd(false))
                    return;

                string computerName = null;
                var item = RaConfig.Instance.ClientConfig.ServersList.GetItem(InitialId);
                if (item != null)
                {
                    computerName = item.ComputerName;
                }
                AddContact(InitialId, computerName);
            }
            catch (Exception exc)
            {
                Log.Error($"{ClsName}.SetDefaultSelectedContact", exc);
            }
        }

        /// <summary>
        /// Writes the working list into the stored address book and saves the configuration. Unless
        /// BK.a() forces a rebuild, it first reads the stored book again, applying the same
        /// MaxItems cap. If both sides have the same count and every working Id is found in the
        /// stored list, each working item is copied into its stored counterpart in place. Any
        /// difference in count or Ids rebuilds the stored list from copies of the working items.
        /// The method returns false only if an exception is thrown, and m_saved then stays as it
        /// was.
        /// </summary>
        private bool Apply()
        {
            try
            {
                var items = RaConfig.Instance.ClientConfig.ServersAddressBook;
                bool repopulate = BK.a();
                if (!repopulate)
                {
                    var unsaved = ReadContacts(items);
                    // If the stored book holds more than MaxItems entries, the capped re-read is
                    // shorter, so the count check fails and the stored list is rebuilt.
                    if (ContactsCollection.Count != unsaved.Count)
                    {
                        repopulate = true;
                    }
                    else
                    {
                        foreach (var item in ContactsCollection)
                        {
                            var found = unsaved.FirstOrDefault(i => i.Id.Equals(item.Id, StringComparison.CurrentCultureIgnoreCase));
                            if (found == null)
                            {
                                repopulate = true;
                                break;
                            }
                            item.Copy(items.GetItem(item.Id));
                        }
                    }
                }


                if (repopulate)
                {
                    items.Items.Clear();
                    foreach (var item in ContactsCollection)
                    {
                        var newItem = new RaClientAddressBookItem();
                        item.Copy(newItem);
                        items.Add(newItem, true);
                    }
                }
                // Saves even when the in-place copy path changed nothing, and then marks the
                // dialog as saved.
                RaConfig.Instance.Save(false);
                m_saved = true;

                return true;
            }
            catch (Exception exc)
            {
                Log.Error($"{ClsName}.Apply", exc);
                return false;
            }
        }

        #region Export/Import

        /// <summary>
        /// Exports through the configuration and not through the working list. Apply runs first so
        /// that ServersAddressBook matches the dialog, and its result is ignored. The book is then
        /// serialized as indented UTF-8 XML. The suggested file name is the resource prefix
        /// followed by the computer name, with characters that are not allowed in file names
        /// removed.
        /// </summary>
        private void SaveToFile()
        {
            try
            {
                string initialFilename = $"{Resources.strAddressBookFilePrefix}{RaConfig.Instance.GetComputerName().RemoveWrongFileNameChars()}";
                var parameters = new FileDialog.DialogParameters
                {
                    HWND = Handle,
                    Title = Resources.SaveAddressBookFileDialog_Title,
                    FileName = initialFilename,
                    DefaultExt = "xml",
                    Filter = AddressBookFileFilter,
                    Native = FileDialog.Native(),
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                };

                if (FileDialog.Save(parameters))
                {
                    Apply();
                    var xTw = new System.Xml.XmlTextWriter(parameters.GetFileName(), System.Text.Encoding.UTF8) { Formatting = System.Xml.Formatting.Indented };
                    var xmlSz = new System.Xml.Serialization.XmlSerializer(typeof(RaClientAddressBook));
                    xmlSz.Serialize(xTw, RaConfig.Instance.ClientConfig.ServersAddressBook);
                    xTw.Close();
                }
            }
            catch (Exception exc)
            {
                Log.Error($"{ClsName}.Export", exc);
            }
        }

        /// <summary>
        /// Imports replace the working list only and mark it unsaved; the configuration changes
        /// only when Apply runs later. An import with no items shows a warning and keeps the
        /// current list.
        /// </summary>
        private void ReadFromFile()
        {
            try
            {
                var parameters = new FileDialog.DialogParameters
                {
                    HWND = Handle,
                    Title = Resources.ReadAddressBookFileDialog_Title,
                    Filter = AddressBookFileFilter,
                    Native = FileDialog.NativeForOpen(),
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                };

                if (FileDialog.Open(parameters))
                {
                    var xmlSz = new System.Xml.Serialization.XmlSerializer(typeof(RaClientAddressBook));
                    try
                    {
                        using (var stream = System.IO.File.OpenRead(parameters.GetFileName()))
                        {
                            var items = (RaClientAddressBook)xmlSz.Deserialize(stream);
                            if (items.Items.Count == 0)
                            {
                                ShowMessageBox(new MessageBoxParameters
                                {
                                    OwnerWindow = OwnerWindow,
                                    MessageText = Resources.strEmptyFileOnReadAddressBook,
                                    MessageBoxButton = MessageBoxButton.OK,
                                    MessageBoxImage = MessageBoxImage.Exclamation,
                                });
                            }
                            else
                            {
                                // ReadContacts also resets m_maxItems from the file's MaxItems, so
                                // CanAdd uses the imported limit from now on, and the import
                                // itself is capped by that value.
                                InitContacts(items);
                                if (ContactsCollection.Count > 0)
                                    SelectedContact = ContactsCollection[0];
                                m_saved = false;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        ShowMessageBox(new MessageBoxParameters
                        {
                            OwnerWindow = OwnerWindow,
                            MessageText = Resources.strErrorOnReadAddressBook,
                            MessageBoxButton = MessageBoxButton.OK,
                            MessageBoxImage = MessageBoxImage.Exclamation,
                        });
                        // Rethrowing after the error message lets the outer handler log the
                        // failure. The working list is left as it was before the import.
                        throw;
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Error($"{ClsName}.Import", exc);
            }
        }

        #endregion Export/Import

        #region Common

        /// <summary>
        /// The filter resource is formatted with the same file prefix used for the suggested export
        /// name, so the dialog shows the same filter on save and open.
        /// </summary>
        private string AddressBookFileFilter => string.Format(Resources.AddressBookFileDialog_Filter, Resources.strAddressBookFilePrefix);

        #endregion Common
    }
}
