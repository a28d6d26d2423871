/*
 * File transfer UI for the server side of one client session. It takes its owner window from a
 * FileTransferHost, gets a transfer control through SetFileTransferControl and registers itself
 * with that control. Closing a connection closes only the progress dialog. A static hook cancels
 * all transfers of the application's file transfer manager when the application closes.
 */
using System.Reflection;
using GalroLio.FileTransfer;

namespace LorvaTia
{
    [Obfuscation]
    public class FileTransferUiServer : FileTransferUiBase
    {
        #region Constants

        private const string ClsName = "FileTransferUiServer";

        #endregion

        #region Fields

        private readonly FileTransferHost _owner;
        private IFileTransferControl _fileTransferControl;

        #endregion

        #region Constructors

        public FileTransferUiServer(string clientId, FileTransferHost owner)
        {
            _owner = owner;
            // At construction ClientId is still empty, so this only stores the id and never closes
            // anything.
            SetClientId(clientId);
        }

        #endregion

        #region FileTransferUiBase

        protected override IFileTransferOwner GetOwner()
        {
            return _owner;
        }

        #endregion

        #region Methods

        public void SetFileTransferControl(IFileTransferControl fileTransferControl)
        {
            _fileTransferControl = fileTransferControl;
            // Registers this object as the control's UI. Until this is called,
            // GetFileTransferControl returns null and OnCloseConnection does nothing.
            _fileTransferControl.SetFileTransferUi(this);
        }

        protected override IFileTransferControl GetFileTransferControl()
        {
            return _fileTransferControl;
        }

        protected override void CloseDialogs()
        {
            CloseProgressDialog();
        }

        public static void OnCloseApplication()
        {
            // Transfers are cancelled only when ApplicationHost.NotifyServer() returns true.
            if (ApplicationHost.NotifyServer())
            {
                ApplicationHost.GetFileTransferManager().CancelAll();
            }
        }

        #endregion
    }
}
