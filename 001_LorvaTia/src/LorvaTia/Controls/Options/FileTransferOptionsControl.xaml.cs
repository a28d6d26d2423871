using System.Windows.Controls;

namespace LorvaTia.Controls.Options
{
	/// <summary>The File transfer options page (its view model is FileTransferOptionsControlVM).</summary>
	public partial class FileTransferOptionsControl : UserControl
	{
		public FileTransferOptionsControl()
		{
			InitializeComponent();
		}
	}
}
