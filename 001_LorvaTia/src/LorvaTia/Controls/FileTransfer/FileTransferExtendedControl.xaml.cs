/*
 * Code-behind for a transfer view: a left click on either cancel icon runs the cancel command of
 * the local or the remote stats view model held by the data context.
 */
using System.Reflection;
using System.Windows.Input;
using LorvaTia.ViewModel.FileTransfer;

namespace LorvaTia.Controls.FileTransfer
{
    [Obfuscation(Feature = Features.Obfuscation + "," + Features.RenamingForCecil, Exclude = true, ApplyToMembers = true)]
    public partial class FileTransferExtendedControl
    {
        public FileTransferExtendedControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The data context must be a FileTransferExtendedControlVM, or the cast throws. The
        /// command runs with a null parameter.
        /// </summary>
        private void ViewBoxCancelUpload_OnMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            ((FileTransferExtendedControlVM)DataContext).LocalStatsVm.CancelCommand.Execute(null);
        }

        private void ViewBoxCancelDownload_OnMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            ((FileTransferExtendedControlVM)DataContext).RemoteStatsVm.CancelCommand.Execute(null);
        }
    }
}
