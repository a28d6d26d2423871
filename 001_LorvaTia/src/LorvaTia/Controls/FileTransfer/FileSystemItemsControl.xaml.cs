namespace LorvaTia.Controls.FileTransfer
{
    /// <summary>One pane of the transfer dialog: a folder (local or the partner's) and its items (FileSystemPaneVM).</summary>
    public partial class FileSystemItemsControl
    {
        public FileSystemItemsControl()
        {
            InitializeComponent();
        }
    }
}
