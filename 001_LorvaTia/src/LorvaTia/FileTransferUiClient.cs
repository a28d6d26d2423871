/*
 * Connects a file transfer control and its owner connection to a WPF dialog and its view model. A
 * command opens the extended dialog only under full control or at design time. The dialog is
 * seeded with the last-used remote and local directories from config, and those are written back
 * when it closes. Item events from the control are queued and drained by a single worker thread,
 * which applies each one on the UI thread and waits for it before taking the next. UI requests
 * (listings, cancels, uploads, downloads) go the other way, to the control or the owner, and
 * incoming print items are started with the shell's print verb.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;

using TorbeRo.Shared.WPF;

using GalroLio.Common;
using LorvaTia.Controls;
using LorvaTia.Controls.FileTransfer;
using LorvaTia.ViewModel;
using GalroLio.FileTransfer;
using LorvaTia.ViewModel.FileTransfer;

namespace LorvaTia
{
    #region FileTransferClientUi

    [Obfuscation(Exclude = true)]
    public class FileTransferUiClient: FileTransferUiBase, IFileTransferUi2, INotifyPropertyChanged
    {
        #region Private constants

        /// <summary>
        /// Prefix written into log messages so each logged exception names the method it came from.
        /// </summary>
        private const string ClsName = "FileTransferClientUi";

        #endregion

        #region Private fields

        /// <summary>
        /// Set by SetFileTransferControl. Most members dereference it without a null check, so it
        /// must be set before item events or UI requests arrive.
        /// </summary>
        private FileTransferControl _fileTransferControl;

        private readonly IFileTransferOwner2 _owner;

        /// <summary>
        /// Passed by ref to the base class dialog helpers. It is checked for null after opening and
        /// before every use.
        /// </summary>
        private BaseDialog m_extendedDialog;

        /// <summary>
        /// Backing field for IsInProgress. The setter compares against it so notifications and the
        /// completed flag change only on a real transition.
        /// </summary>
        private bool m_isInProgress;

        /// <summary>
        /// Backing field of IsFileTransferCompleted. It stays null until IsInProgress first
        /// changes, and writing it directly raises no PropertyChanged.
        /// </summary>
        public bool? m_IsFileTransferCompleted;

        #endregion

        #region Public properties

        public ICommand FileTransferCommand { get; protected set; }

        public TransferFileItemCollection FileTransferItems { get; private set; }

        #endregion

        /// <summary>
        /// The command runs OpenFileTransferDialog. The item collection is created once here and
        /// handed to the dialog's view model on every open, so the list survives closing and
        /// reopening the dialog.
        /// </summary>
        public FileTransferUiClient(IFileTransferOwner2 owner)
        {
            _owner = owner;

            FileTransferCommand = new CustomCommand(OpenFileTransferDialog);
            FileTransferItems = new TransferFileItemCollection();
        }

        protected override IFileTransferOwner GetOwner()
        {
            return _owner;
        }

        /// <summary>
        /// Stores the control and registers this object as its parent through the interface. Call
        /// this before any member that touches the control.
        /// </summary>
        public void SetFileTransferControl(FileTransferControl fileTransferControl)
        {
            _fileTransferControl = fileTransferControl;
            ((IFileTransferControl)_fileTransferControl).SetParent(this);
        }

        protected override IFileTransferControl GetFileTransferControl()
        {
            return _fileTransferControl;
        }

        /// <summary>
        /// True when the owner reports a two-way session, or when the debug config switch or design
        /// time is active. The null argument is passed as it stands.
        /// </summary>
        public bool IsRemotePrintSupported
        {
            get 
            {
                return _owner.IsTwoWay(null) ||
                       RaConfig.Instance.DebugOpenManagedFunctions ||
                       RaConfigStatic.IsDesignTime();
            }               
        }

        public bool IsRemoteCreateDeleteItemsSupported
        {
            get
            {
                return true;
            }
        }

        #region SupportedByOtherSide

        /// <summary>
        /// Raises notifications for both support flags so that bindings re-read them after an
        /// outgoing connection starts. Neither property notifies on its own.
        /// </summary>
        public void OnOutgoingConnectionStarted()
        {
            OnPropertyChanged("SupportedByOtherSide");
            OnPropertyChanged("NotSupportedByOtherSide");
        }

        /// <summary>
        /// Computed on every read from the remote version the owner reports for this ClientId. With
        /// no backing field, change notifications come only from OnOutgoingConnectionStarted.
        /// </summary>
        public bool SupportedByOtherSide
        {
            get
            {
                return _owner.GetRemoteVersion(ClientId).Supports(VersionFeatures.FileTransfer_V2);
            }
        }

        public bool NotSupportedByOtherSide
        {
            get
            {
                return !SupportedByOtherSide;
            }
        }

        #endregion

        #region Open/Close dialogs

        /// <summary>
        /// Command handler whose argument is ignored. Without full control, an informational
        /// message box is shown instead of the dialog.
        /// </summary>
        private void OpenFileTransferDialog(object emptyObject)
        {
            if (_owner.IsFullControl() || RaConfigStatic.IsDesignTime())
            {
                OpenExtendedDialog();
                return;
            }

            DialogWindowVM.ShowMessageBoxAsDialog(new MessageBoxParameters
                                                     {
                                                         MessageText = Properties.Resources.strFileTransferRequiresFullControl, 
                                                         MessageBoxImage = MessageBoxImage.Asterisk
                                                     });
        }

        #region ...Extended dialog

        /// <summary>
        /// Shows the extended dialog with OnExtendedDialogClosed as its close handler. It then
        /// seeds the view model with the viewer window, the shared item collection, this object as
        /// callback target, and the saved remote and local directories.
        /// </summary>
        private void OpenExtendedDialog()
        {
            ShowSpecificDialog(
                ref m_extendedDialog, 
                new FileTransferExtendedControl(), 
                true, 
                OnExtendedDialogClosed);

            if (m_extendedDialog != null)
            {
                // Remote directories are keyed by the owner's display name and the local one by
                // the literal "Local". OnExtendedDialogClosed saves under the same keys, so each
                // display name keeps its own last folder.
                var lastDirectoryForRemote = RaConfig.Instance.FileTransferConfig.LastDirectories
                    .GetDirectory(_owner.Displayname(null));
                var lastDirectoryForLocal = RaConfig.Instance.FileTransferConfig.LastDirectories
                    .GetDirectory("Local");
                GetExtendedControlVm().Init(_owner.ViewerWindowWrapper(null), FileTransferItems, 
                    this, lastDirectoryForRemote, lastDirectoryForLocal);
            }
        }

        /// <summary>
        /// Reads both directories back from the view model, updates them under the keys used when
        /// opening, then saves the whole config. If the view model is null, nothing is saved.
        /// </summary>
        private void OnExtendedDialogClosed(object sender, EventArgs e)
        {
            if (m_extendedDialog != null)
            {
                var vm = GetExtendedControlVm();

                if (vm != null)
                {
                    string lastDirectoryForRemote;
                    string lastDirectoryForLocal;
                    vm.GetLastDirectories(out lastDirectoryForRemote, out lastDirectoryForLocal);

                    RaConfig.Instance.FileTransferConfig.LastDirectories.Update(
                        new RaFileTransferDirectory(_owner.Displayname(null), lastDirectoryForRemote));
                    RaConfig.Instance.FileTransferConfig.LastDirectories.Update(
                        new RaFileTransferDirectory("Local", lastDirectoryForLocal));
                    RaConfig.Instance.Save();
                }
            }
        }

        /// <summary>
        /// Casts the dialog's user control DataContext. It throws if m_extendedDialog is null or
        /// the DataContext is another type, which is why callers check the field first.
        /// </summary>
        private FileTransferExtendedControlVM GetExtendedControlVm()
        {
            return (FileTransferExtendedControlVM)m_extendedDialog.UserControl.DataContext;
        }

        #endregion

        /// <summary>
        /// The progress dialog is closed before the extended dialog.
        /// </summary>
        protected override void CloseDialogs()
        {
            CloseProgressDialog();

            CloseSpecificDialog(ref m_extendedDialog);
        }

        /// <summary>
        /// Static, so it can run without an instance. It cancels every item through the application
        /// host only if a host is set, then deletes the transfer directories in every case.
        /// </summary>
        public static void OnCloseApplication()
        {
            if (ApplicationHost.IsSet())
            {
                ApplicationHost.GetInstance().CancelAllItems();
            }

            TransferDirectories.FullDelete();
        }

        #endregion

        /// <summary>
        /// Listings that arrive while the dialog is absent or its window is not yet loaded are
        /// dropped. Otherwise they are forwarded on the UI thread with isRemote true, which tells
        /// them apart from the local listings ListDirectory delivers.
        /// </summary>
        public override void OnDirectoryList(
            string directoryName,
            Guid knownFolderId,
            FileTransferEnums.ErrorCode errorCode,
            string errorDescription,
            List<FileSystemItem> fileSystemItems)
        {
            if (m_extendedDialog == null)
            {
                return;
            }

            if (!m_extendedDialog.IsWindowLoaded)
            {
                return;
            }

            WpfInterop.InvokeOnUiThread(new Action(delegate
                                                  {
                                                      var vm = GetExtendedControlVm();

                                                      if (vm != null)
                                                      {
                                                          vm.OnDirectoryList(
                                                              true, 
                                                              directoryName, 
                                                              knownFolderId, 
                                                              errorCode, 
                                                              errorDescription, 
                                                              fileSystemItems);
                                                      }
                                                  }));
        }

        #region OnFileItemEvent

        /// <summary>
        /// Guards m_itemsQueue, which OnFileItemEvent callers fill and the worker thread drains.
        /// </summary>
        private readonly object m_itemsQueueLocker = new object();

        private readonly Queue<TransferFileItem> m_itemsQueue = new Queue<TransferFileItem>();

        /// <summary>
        /// Makes the is-alive check and the thread start one step, so two concurrent events cannot
        /// both start a worker.
        /// </summary>
        private readonly object m_itemsProcessingThreadLocker = new object();
        private Thread m_itemsProcessingThread;

        /// <summary>
        /// Handshake between the worker and the UI thread. It is reset before each dispatch, set at
        /// the end of the UI delegate and waited on after, so items reach the UI one at a time in
        /// queue order.
        /// </summary>
        private readonly ManualResetEvent m_itemProcessedEvent = new ManualResetEvent(false);

        /// <summary>
        /// Worker loop: dequeue under the lock, exit as soon as the queue is empty, otherwise apply
        /// the item on the UI thread and block until that finishes. Exceptions end the loop after
        /// logging, and the next event starts a new worker.
        /// </summary>
        private void ItemsProcessingThreadProc()
        {
            try
            {
                while (true)
                {
                    TransferFileItem itemToProcess = null;
                    lock (m_itemsQueueLocker)
                    {
                        if (m_itemsQueue.Count > 0)
                        {
                            itemToProcess = m_itemsQueue.Dequeue();
                        }
                    }

                    if (itemToProcess == null)
                    {
                        break;
                    }

                    // Resetting before the dispatch keeps WaitOne below from returning on the
                    // previous item's signal.
                    m_itemProcessedEvent.Reset();

                    // The six progress values are read from the control at the moment each item is
                    // handled, so they reflect the control's current totals rather than this item.
                    // These auto-properties raise no PropertyChanged.
                    WpfInterop.InvokeOnUiThread(new Action(delegate
                    {
                        SendIsInProgress = _fileTransferControl.IsSendInProgress();
                        SendProgress = _fileTransferControl.GetSendProgress();
                        ActiveSendDataLength = _fileTransferControl.GetActiveSendDataLength();

                        ReceiveIsInProgress = _fileTransferControl.IsReceiveInProgress();
                        ReceiveProgress = _fileTransferControl.GetReceiveProgress();
                        ActiveReceiveDataLength = _fileTransferControl.GetActiveReceiveDataLength();

                        // Goes through the setter, which also flips IsFileTransferCompleted when
                        // the value changes.
                        IsInProgress = _fileTransferControl.IsInProgress();

                        bool skipUpdate = false;

                        // Example: item X arrives InProgress, is not in the list by Id, and is
                        // added. Later X arrives Created and not in progress: the view model is
                        // told first, then X is removed. Any further Created event for X finds no
                        // match and is only forwarded.
                        if (itemToProcess.InProgress || itemToProcess.State == FileTransferEnums.ItemState.Send)
                        {
                            if (FileTransferItems.All(b => b.Id != itemToProcess.Id))
                            {
                                FileTransferItems.Add(itemToProcess);
                            }
                        }
                        else if (itemToProcess.State == FileTransferEnums.ItemState.Created)
                        {
                            // нужно удалить из списка на UI, чтобы не скапливались элементы, завершенные без ошибок
                            var itemInList = FileTransferItems.FirstOrDefault(b => b.Id == itemToProcess.Id);

                            if (itemInList != null)
                            {
                                OnFileTransferItemsChange(itemToProcess);

                                // The item was already reported before its removal, so the general
                                // notification below is skipped to avoid reporting it twice.
                                skipUpdate = true;

                                FileTransferItems.Remove(itemInList);
                            }
                        }

                        if (!skipUpdate)
                        {
                            OnFileTransferItemsChange(itemToProcess);
                        }

                        m_itemProcessedEvent.Set();
                    }));

                    // Blocks the worker until the UI delegate signals, so the next item is not
                    // dequeued while this one is still being applied.
                    m_itemProcessedEvent.WaitOne();
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(String.Format("{0}.ItemsProcessingThreadProc", ClsName), ex);
            }
        }

        /// <summary>
        /// Incoming items first get print handling on the caller's thread. The item is then queued
        /// unless the queue already holds an equal one, and a worker is started if none is alive.
        /// </summary>
        public override void OnFileItemEvent(TransferFileItem transferFileItem)
        {
            if (transferFileItem.IsIncoming)
            {
                ProcessIncomingItemEvent(transferFileItem);
            }

            lock (m_itemsQueueLocker)
            {
                // Contains uses the item's equality, so an event for an item still waiting in the
                // queue adds nothing.
                if (!m_itemsQueue.Contains(transferFileItem))
                {
                    m_itemsQueue.Enqueue(transferFileItem);
                }
            }

            lock (m_itemsProcessingThreadLocker)
            {
                if (m_itemsProcessingThread == null || !m_itemsProcessingThread.IsAlive)
                {
                    m_itemsProcessingThread = new Thread(ItemsProcessingThreadProc);
                    m_itemsProcessingThread.Start();
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs the base handling first, then dispatches print requests. Exceptions from either are
        /// logged and swallowed so that OnFileItemEvent still queues the item.
        /// </summary>
        protected override void ProcessIncomingItemEvent(TransferFileItem transferFileItem)
        {
            try
            {
                base.ProcessIncomingItemEvent(transferFileItem);

                switch (transferFileItem.RequestType)
                {
                    case FileSystemItemsRequest.RequestType.Print:
                        ProcessPrintItemEvent(transferFileItem);
                        break;
                }                
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(String.Format("{0}.ProcessIncomingItemEvent", ClsName), ex);
            }
        }

        /// <summary>
        /// Printing happens only once the item reaches Created, the same state the worker treats as
        /// finished and removes from the list.
        /// </summary>
        private void ProcessPrintItemEvent(TransferFileItem transferFileItem)
        {
            if (transferFileItem.State == FileTransferEnums.ItemState.Created)
            {
                PrintFile(transferFileItem);
            }
        }

        #region Public properties

        public bool SendIsInProgress
        {
            get;
            private set;
        }

        public int SendProgress
        {
            get;
            private set;
        }

        public ulong ActiveSendDataLength
        {
            get;
            private set;
        }

        public bool ReceiveIsInProgress
        {
            get;
            private set;
        }

        public int ReceiveProgress
        {
            get;
            private set;
        }

        public ulong ActiveReceiveDataLength
        {
            get;
            private set;
        }

        /// <summary>
        /// A change from true to false sets IsFileTransferCompleted to true, and false to true sets
        /// it to false. Assigning the current value does nothing.
        /// </summary>
        public bool IsInProgress
        {
            get { return m_isInProgress; }
            private set
            {
                if (m_isInProgress != value)
                {
                    m_isInProgress = value;
                    OnPropertyChanged("IsInProgress");

                    IsFileTransferCompleted = !m_isInProgress;
                }
            }
        }

        public bool? IsFileTransferCompleted
        {
            get { return m_IsFileTransferCompleted; }
            set
            { 
                m_IsFileTransferCompleted = value;
                OnPropertyChanged("IsFileTransferCompleted");
            }
        }

        #endregion

        /// <summary>
        /// HideInactive calls this with no argument, so the view model receives null when no single
        /// item changed. The call is silently dropped while the dialog is absent or not loaded.
        /// </summary>
        private void OnFileTransferItemsChange(TransferFileItem changedTransferFileItem = null)
        {
            if (m_extendedDialog == null)
            {
                return;
            }

            if (!m_extendedDialog.IsWindowLoaded)
            {
                return;
            }

            var vm = GetExtendedControlVm();

            if (vm != null)
            {
                vm.OnItemsChange(changedTransferFileItem);
            }
        }

        #region UI -> Control layer

        /// <summary>
        /// Remote listings are requested from the control and come back later through
        /// OnDirectoryList. Local ones are read synchronously here, with the first argument 0 as
        /// given, and delivered to the view model with isRemote false.
        /// </summary>
        public void ListDirectory(bool isRemote, DirectoryRequest request)
        {
            if (isRemote)
            {
                _fileTransferControl.RequestRemoteDirectoryListing(request);
            }
            else
            {
                List<FileSystemItem> resultFileSystemItems = null;
                string error;

                var errorCode = DirectoryListing.GetDirectoryListing(
                    0,
                    request,
                    out resultFileSystemItems,
                    out error);

                var vm = GetExtendedControlVm();

                if (vm != null)
                {
                    vm.OnDirectoryList(
                        false,
                        request.DirectoryName, 
                        request.KnownFolderId, 
                        errorCode, 
                        error, 
                        resultFileSystemItems);
                }
            }
        }

        /// <summary>
        /// Cancels a single item by wrapping its Id in a one-element list. The null first argument
        /// is passed as it stands, and failures are only logged.
        /// </summary>
        public void CancelItem(Guid itemId)
        {
            try
            {
                ((IFileTransferControl)_fileTransferControl).CancelFileOrJob(null, new List<Guid>{itemId});
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(String.Format("{0}.CancelItem", ClsName), ex);
            }
        }

        /// <summary>
        /// Inactive items are copied into a separate list first, because removing from the
        /// collection while its Where query is being enumerated would break that enumeration. The
        /// view model is then notified once.
        /// </summary>
        public void HideInactive()
        {
            try
            {
                var itemsToRemove = new List<TransferFileItem>();

                itemsToRemove.AddRange(FileTransferItems.Where(_item => !_item.InProgress));

                foreach (var transferFileItem in itemsToRemove)
                {
                    FileTransferItems.Remove(transferFileItem);
                }

                OnFileTransferItemsChange();
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(String.Format("{0}.HideInactive", ClsName), ex);
            }           
        }

        /// <summary>
        /// Print requests always target the download directory, whatever DstDirectory held before.
        /// Downloads go to the owner and report no error synchronously, while uploads are sent
        /// through SendByRequest.
        /// </summary>
        public void ProcessFileTransferRequest(bool isDownload, FileSystemItemsRequest request, out string error)
        {
            if (request.Type == FileSystemItemsRequest.RequestType.Print)
            {
                request.DstDirectory = TransferDirectories.GetDownloadDirectory(true);
            }

            if (isDownload)
            {
                _owner.RequestRemoteFiles(request);
                error = null;
            }
            else
            {
                // With this flag set, SendByRequest does not also show the error through the
                // owner; the error comes back through the out parameter instead.
                request.IsGeneratedLocally = true;
                SendByRequest(request, out error);
            }
        }

        /// <summary>
        /// Sends through the control. A non-empty error is shown through the owner only for
        /// requests not generated locally, and in every case it is returned to the caller.
        /// </summary>
        public void SendByRequest(FileSystemItemsRequest request, out string error)
        {
            error = null;
            _fileTransferControl.SendFileSystemItems(request, out error);

            if (!String.IsNullOrEmpty(error))
            {
                if (!request.IsGeneratedLocally)
                {
                    _owner.ShowOperationResult(error);
                }
            }
        }

        #endregion

        #region Control -> UI layer

        /// <summary>
        /// Errors for other clients are ignored, comparing ids case-insensitively under the current
        /// culture. On the UI thread, the error is shown over the extended dialog if it is open,
        /// after resetting the cursor to the arrow; otherwise it appears as a standalone dialog.
        /// </summary>
        public override void OnFileTransferSendRequestError(string clientId, string error)
        {
            if (!clientId.Equals(ClientId, StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }

            WpfInterop.InvokeOnUiThread(new Action(delegate
            {
                DialogWindowVM parentDialog = null;

                // A failed view model lookup is swallowed, so the error still reaches the user as
                // a standalone message box.
                try
                {
                    if (m_extendedDialog != null)
                    {
                        parentDialog = GetExtendedControlVm();
                    }
                }
                catch
                {
                }

                var messageBoxParameters = new MessageBoxParameters
                {
                    MessageText = error,
                    MessageBoxImage = MessageBoxImage.Error,
                };

                if (parentDialog != null)
                {
                    parentDialog.OwnerWindow.Cursor = Cursors.Arrow;

                    parentDialog.ShowMessageBox(messageBoxParameters);
                }
                else
                {
                    DialogWindowVM.ShowMessageBoxAsDialog(messageBoxParameters);
                }
            }));
        }

        /// <summary>
        /// Looks up the file association by name on the UI thread and skips files that cannot be
        /// printed. Others are started through the shell with a verb. InvalidOperationException is
        /// ignored; other exceptions are logged and shown over the owner's window.
        /// </summary>
        private void PrintFile(TransferFileItem transferFileItem)
        {
            WpfInterop.InvokeOnUiThread(new Action(delegate
            {
                try
                {
                    var ext = ShellContext.GetInstance().GetFileAssociation(transferFileItem.Name);

                    if (!ext.CanBePrinted)
                    {
                        return;
                    }

                    // Because of the early return above, CanBePrinted is always true here, so the
                    // print verb is the one chosen.
                    var psi = new ProcessStartInfo(transferFileItem.FullName)
                    {
                        Verb = ext.CanBePrinted ? Localization.ActivationMessages.PrintVerb() : Localization.ActivationMessages.OpenVerb()
                    };

                    Process.Start(psi);
                }
                catch (InvalidOperationException) {  }
                catch (Exception ex)
                {
                    LogHelper.LogInfo(
                        String.Format(Localization.ActivationMessages.CannotOpenFileFormat(), Localization.ActivationMessages.CannotOpenFileArgument()), ex);

                    ShowError(
                        _owner.GetOwnerWindowVm(), 
                        ex.Message);
                }
            }));
        }

        #endregion

        #region UI layer helpers

        private void ShowWarning(DialogWindowVM dialogWindowVm, string text)
        {
            ShowMessage(dialogWindowVm, text, MessageBoxImage.Warning);
        }

        private void ShowError(DialogWindowVM dialogWindowVm, string text)
        {
            ShowMessage(dialogWindowVm, text, MessageBoxImage.Error);
        }

        /// <summary>
        /// Does nothing for empty text or a null view model, so callers can pass the owner's view
        /// model without checking it.
        /// </summary>
        private void ShowMessage(
            DialogWindowVM dialogWindowVm, 
            string text,
            MessageBoxImage messageBoxImage)
        {
            if (String.IsNullOrEmpty(text))
            {
                return;
            }

            if (dialogWindowVm == null)
            {
                return;
            }

            var messageBoxParameters = new MessageBoxParameters
            {
                MessageText = text,
                MessageBoxButton = MessageBoxButton.OK,
                MessageBoxImage = messageBoxImage,
                OwnerWindow = dialogWindowVm.OwnerWindow
            };

            dialogWindowVm.ShowMessageBox(messageBoxParameters);
        }

        #endregion

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local before the null check, so a subscriber removed on
        /// another thread between the check and the call cannot cause a null dereference.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

    #endregion
}
