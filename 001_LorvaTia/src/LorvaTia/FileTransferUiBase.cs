/*
 * Shared UI layer for file transfers tied to one client session. It answers partner requests and
 * rejections, shows a single progress dialog while incoming clipboard items arrive, and once they
 * finish selects the new top-level items on the desktop or in Explorer. Subclasses supply the
 * owner window, the transfer control and how dialogs are closed. Item events come in through
 * OnFileItemEvent or OnFileItemEventLite and pass to ProcessIncomingItemEvent, which keeps only
 * clipboard sends. ProcessClipboardItemEvent then runs on the UI thread and opens, updates or
 * closes the progress dialog. Switching to a different client id cancels all transfers and closes
 * the dialogs first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using GalroLio.FileTransfer;
using LorvaTia.Controls;
using LorvaTia.Controls.FileTransfer;
using LorvaTia.ViewModel.FileTransfer;
using GalroLio.WinApi;
using System.Windows;
using System.Windows.Controls;

namespace LorvaTia
{
    [Obfuscation]
    public abstract class FileTransferUiBase : IFileTransferUi, IFileTransferCallback, IFileTransferEvents
    {
        #region Constants

        private const string ClsName = "FileTransferUiBase";

        #endregion

        #region Fields

        /// <summary>
        /// Session this UI answers for. OnRequest and OnReject compare incoming client ids against
        /// it without regard to case.
        /// </summary>
        protected string ClientId;
        
        /// <summary>
        /// Created on demand by OpenProgressDialog and set back to null by CloseSpecificDialog. A
        /// non-null value marks a clipboard transfer whose completion has not yet been handled.
        /// </summary>
        private BaseDialog _progressDialog;

        #endregion

        #region Methods

        protected abstract IFileTransferOwner GetOwner();

        protected abstract IFileTransferControl GetFileTransferControl();

        protected abstract void CloseDialogs();

        public void SetClientId(string clientId)
        {
            // Comparison ignores case, so "abc" followed by "ABC" keeps running transfers. A first
            // assignment, while ClientId is still empty, never triggers a close.
            if (!string.IsNullOrEmpty(ClientId) && !ClientId.Equals(clientId, StringComparison.CurrentCultureIgnoreCase))
            {
                OnCloseConnection(); // Previous file transfer has the old clientId!
            }

            ClientId = clientId;
        }

        protected void OpenProgressDialog(TransferTask transferTaskInfo)
        {
            // The dialog is created without topmost handling (processTopmost is false).
            if (_progressDialog == null)
            {
                ShowSpecificDialog(ref _progressDialog, new FileTransferProgressControl(), false);
            }

            // Checked again because ShowSpecificDialog logs and swallows exceptions, so a failed
            // creation can leave the field null.
            if (_progressDialog != null)
            {
                FileTransferProgressControlVM vm = GetProgressControlVm();

                // The first event initializes the view model and wires its CancelTransfer event to
                // CancelAll. Later events for an open dialog only push the new task state.
                if (!vm.Initialized)
                {
                    vm.Init(transferTaskInfo);
                    vm.CancelTransfer += CancelAll;
                }
                else
                {
                    vm.Update(transferTaskInfo);
                }
            }
        }

        private FileTransferProgressControlVM GetProgressControlVm()
        {
            // Callers must ensure _progressDialog is not null. The cast throws if the dialog's
            // control is not bound to a FileTransferProgressControlVM.
            return (FileTransferProgressControlVM)_progressDialog.UserControl.DataContext;
        }

        protected void ShowSpecificDialog(ref BaseDialog dialog, UserControl userControl, bool processTopmost = true, EventHandler closedEventHandler = null)
        {
            try
            {
                // An existing dialog is reused only while its window is still loaded. On reuse,
                // the userControl and closedEventHandler arguments are ignored.
                if (dialog == null || !dialog.IsWindowLoaded)
                {
                    dialog = new BaseDialog
                    {
                        UserControl = userControl,
                        ShowInTaskbar = true
                    };

                    dialog.UserControl.Margin = new Thickness(15);
                    dialog.UserControl.MaxWidth = double.PositiveInfinity;
                    dialog.DialogWindowVM.Closed += closedEventHandler;
                    dialog.Show();
                }

                if (!dialog.IsVisible)
                {
                    // A freshly created dialog is already visible here, so this branch only
                    // reshows a hidden dialog that was reused.
                    dialog.Show();
                }
                else if (dialog.WindowState == WindowState.Minimized)
                {
                    dialog.WindowState = WindowState.Normal;
                }

                dialog.Activate();

                if (processTopmost)
                {
                    bool ownerTopmost = false;

                    Window owner = GetOwner().GetOwnerWindowVm().OwnerWindow;
                    if (owner != null)
                    {
                        ownerTopmost = owner.Topmost;
                    }

                    // The dialog stays on top when the owner window is topmost or the owner is in
                    // full screen, so it is not hidden behind either.
                    dialog.Topmost = ownerTopmost || GetOwner().IsFullScreenWindow;
                }
            }
            catch (Exception ex)
            {
                // Any failure while showing is logged as info and not rethrown, so callers
                // continue with whatever dialog reference resulted.
                LogHelper.LogInfo($"{ClsName}.ShowSpecificDialog", ex);
            }
        }

        public void CancelAll()
        {
            CancelAll(null);
        }

        public void CancelAll(object sendButReceive)
        {
            try
            {
                // Cancels through the subclass's transfer control. If that control is null, the
                // resulting exception is caught and logged like any other failure.
                GetFileTransferControl().CancelAll(sendButReceive, null);
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo($"{ClsName}.CancelAll", ex);
            }
        }

        public void OnCloseConnection()
        {
            // Does nothing until a subclass supplies a transfer control. Transfers are cancelled
            // before the dialogs close.
            if (GetFileTransferControl() != null)
            {
                CancelAll();
                CloseDialogs();
            }
        }
        
        protected virtual void CloseProgressDialog()
        {
            CloseSpecificDialog(ref _progressDialog);
        }

        protected void CloseSpecificDialog(ref BaseDialog dialog)
        {
            try
            {
                if (dialog != null)
                {
                    if (dialog.IsWindowLoaded)
                    {
                        dialog.Close();
                    }
                    // Cleared even when the window had already unloaded, so the next
                    // ShowSpecificDialog builds a fresh dialog.
                    dialog = null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo($"{ClsName}.CloseSpecificDialog", ex);
            }
        }

        #endregion

        #region IFileTransferUi

        /// <summary>
        /// Base does nothing; subclasses may override.
        /// </summary>
        public virtual void OnDirectoryList(string directoryName, Guid knownFolderId, FileTransferEnums.ErrorCode errorCode, string errorDescription, List<FileSystemItem> fileSystemItems)
        {
        }

        public virtual void OnFileItemEvent(TransferFileItem transferFileItem)
        {
            // Outgoing items are ignored here; only incoming ones are processed.
            if (transferFileItem.IsIncoming)
            {
                ProcessIncomingItemEvent(transferFileItem);
            }
        }

        public virtual void OnFileItemEventLite(TransferTask transferTask, TransferFileItemInfo transferFileItem)
        {
            if (transferFileItem.IsIncoming)
            {
                ProcessIncomingItemEvent(transferTask, transferFileItem);
            }
        }

        protected virtual void ProcessIncomingItemEvent(TransferFileItem transferFileItem)
        {
            try
            {
                // Only items from a SendClipboardItems request are handled; the full item reaches
                // its task through Task.TransferTask.
                if (transferFileItem.RequestType == FileSystemItemsRequest.RequestType.SendClipboardItems)
                {
                    ProcessClipboardItemEvent(transferFileItem.Task.TransferTask, transferFileItem);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo($"{ClsName}.ProcessIncomingItemEvent", ex);
            }
        }

        protected virtual void ProcessIncomingItemEvent(TransferTask transferTask, TransferFileItemInfo transferFileItem)
        {
            try
            {
                if (transferFileItem.RequestType == FileSystemItemsRequest.RequestType.SendClipboardItems)
                {
                    ProcessClipboardItemEvent(transferTask, transferFileItem);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo($"{ClsName}.ProcessIncomingItemEvent", ex);
            }
        }

        protected void ProcessClipboardItemEvent(TransferTask transferTask, TransferFileItemInfo transferFileItem)
        {
            // Runs on the UI thread because it opens and closes WPF windows.
            WpfInterop.InvokeOnUiThread(new Action(() =>
            {
                if (transferFileItem.InProgress)
                {
                    OpenProgressDialog(transferTask);
                }
                else
                {
                    // Cancelled transfers and repeated completion events after the dialog was
                    // closed skip the selection step, because the field is null by then.
                    if (!transferTask.Cancelled && _progressDialog != null)
                    {
                        CloseSpecificDialog(ref _progressDialog);

                        // The desktop is recognized by a case-insensitive path match with the
                        // user's desktop folder. Every other destination is treated as an Explorer
                        // folder.
                        if (transferFileItem.DstDirectoryName.Equals(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), StringComparison.CurrentCultureIgnoreCase))
                        {
                            ProcessClipboardItemDesktopParameters(transferTask);
                        }
                        else
                        {
                            ProcessClipboardItemExplorerParameters(transferTask);
                        }

                        DesktopIconState.OpenSysTray();
                    }
                }
            }));
        }

        /// <summary>
        /// Selects the received top-level items on the desktop and, when icons are not
        /// auto-arranged, lays them out in a row starting near the first free icon position.
        /// </summary>
        private void ProcessClipboardItemDesktopParameters(TransferTask transferTask)
        {
            ShellRefresher.Refresh();
            // Pauses 250 ms after the shell refresh before icon positions are read.
            Thread.Sleep(250);

            IconLayoutManager iconLayoutManager = new IconLayoutManager();

            DesktopIconTypes.IconPosition iconFirstPosition = default(DesktopIconTypes.IconPosition);
            // Positions are set only when desktop auto-arrange is off and a first icon position
            // was obtained; otherwise items are only selected.
            bool processIconsAutoArrange = !WinApiExplorer.DesktopIconsAutoArrangeIsSet() && DesktopIconState.GetIconFirstPosition(out iconFirstPosition);

            // Initializations
            if (processIconsAutoArrange)
            {
                DesktopIconTypes.IconBounds desktopBounds = iconLayoutManager.GetBounds(0);
                // The start point moves left by half the width and up by the full height of the
                // bounds returned for index 0. Example: bounds 0..80 wide and 0..100 high with a
                // first position of (500, 300) gives (460, 200).
                iconFirstPosition.X = iconFirstPosition.X - (desktopBounds.Right - desktopBounds.Left) / 2;
                iconFirstPosition.Y = iconFirstPosition.Y - (desktopBounds.Bottom - desktopBounds.Top);
            }

            List<string> desktopTopLevelItemNames = new List<string>();
            foreach (TransferFileItemInfo item in transferTask.TransferFileItems)
            {
                // Items inside subfolders count under their first folder segment, so a
                // SubdirectoryName of "Photos\Trip" yields "Photos". Each name is kept once.
                string itemName = string.IsNullOrEmpty(item.SubdirectoryName) ? item.Name : item.SubdirectoryName.Split(Path.DirectorySeparatorChar)[0];
                if (!desktopTopLevelItemNames.Contains(itemName))
                {
                    desktopTopLevelItemNames.Add(itemName);
                    if (processIconsAutoArrange)
                    {
                        iconLayoutManager.SetItemPosition(itemName, iconFirstPosition);
                        // Each new icon is placed at the current point, and X then advances to
                        // that icon's right edge, so icons line up left to right at the same Y.
                        iconFirstPosition.X = iconLayoutManager.GetBounds(itemName).Right;
                    }
                }
            }

            iconLayoutManager.SelectItems(desktopTopLevelItemNames, true);
        }

        /// <summary>
        /// Selects the received top-level items in Explorer by their full paths.
        /// </summary>
        private void ProcessClipboardItemExplorerParameters(TransferTask transferTask)
        {
            List<string> explorerTopLevelItems = new List<string>();
            foreach (TransferFileItemInfo item in transferTask.TransferFileItems)
            {
                // Unlike the desktop case, the whole subdirectory path is joined to the
                // destination. A DstDirectoryName of "D:\Inbox" with SubdirectoryName "Photos"
                // gives "D:\Inbox\Photos".
                string itemFullName = string.IsNullOrEmpty(item.SubdirectoryName) ? item.FullName : Path.Combine(item.DstDirectoryName, item.SubdirectoryName);
                if (!explorerTopLevelItems.Contains(itemFullName))
                {
                    explorerTopLevelItems.Add(itemFullName);
                }
            }

            // Waits one second before asking Explorer to select the items.
            Thread.Sleep(1000);
            WinApiExplorer.SetExplorerSelectedItems(explorerTopLevelItems);
        }

        public virtual void OnFileTransferSendRequestError(string clientId, string error)
        {
        }

        /// <summary>
        /// The partner asks to send or receive files: only this UI's session is answered, a silent
        /// request is granted, any other is put to the user.
        /// </summary>
        public bool OnRequest(string clientId, string remoteUserInfo, Guid taskId, FileTransferEnums.TaskCommand taskCommand, bool silent)
        {
            // Requests for any other session get false without asking the user.
            if (!string.Equals(clientId, ClientId, StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (silent)
            {
                return true;
            }

            // The answer defaults to No and is read right after InvokeOnUiThread returns. Yes
            // counts only when the message box has set it by then.
            MessageBoxResult result = MessageBoxResult.No;
            WpfInterop.InvokeOnUiThread(new Action(() =>
            {
                result = ViewModel.DialogWindowVM.ShowMessageBoxAsDialog(new MessageBoxParameters
                {
                    MessageText = string.Format(Properties.Resources.strFileTransferRequest, remoteUserInfo, taskCommand),
                    MessageBoxButton = MessageBoxButton.YesNo,
                    MessageBoxImage = MessageBoxImage.Question
                });
            }));
            return result == MessageBoxResult.Yes;
        }

        /// <summary>The partner refused a transfer this side asked for.</summary>
        public void OnReject(string clientId, string remoteUserInfo, Guid taskId, FileTransferEnums.TaskCommand taskCommand)
        {
            // Rejections for another session are ignored.
            if (!string.Equals(clientId, ClientId, StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }

            WpfInterop.InvokeOnUiThread(new Action(() => ViewModel.DialogWindowVM.ShowMessageBoxAsDialog(new MessageBoxParameters
            {
                MessageText = string.Format(Properties.Resources.strFileTransferRejected, remoteUserInfo, taskCommand),
                MessageBoxImage = MessageBoxImage.Information
            })));
        }

        #endregion
    }
}
