/*
 * Code-behind for the file transfer print control, whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace LorvaTia.Controls.FileTransfer
{
    /// <summary>
    /// Interaction logic for FileTransferPrintControl.xaml
    /// </summary>
    [System.Reflection.Obfuscation]
    public partial class FileTransferPrintControl
    {
        private const string ClsName = "FileTransferPrintControl";

        public FileTransferPrintControl()
        {
            InitializeComponent();
        }
    }
}
