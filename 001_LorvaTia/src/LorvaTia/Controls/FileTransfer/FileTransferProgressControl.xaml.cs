namespace LorvaTia.Controls.FileTransfer
{
    /// <summary>Progress of files a partner pastes here (FileTransferProgressControlVM).</summary>
    public partial class FileTransferProgressControl
    {
        public FileTransferProgressControl()
        {
            InitializeComponent();
        }
    }
}
