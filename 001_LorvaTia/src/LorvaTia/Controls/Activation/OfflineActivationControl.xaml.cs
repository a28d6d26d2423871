using System.Windows.Controls;

namespace LorvaTia.Controls.Activation
{
	/// <summary>The offline activation view of OfflineActivationControlVM: send the request, then activate.</summary>
	public partial class OfflineActivationControl : UserControl
	{
		public OfflineActivationControl()
		{
			InitializeComponent();
		}
	}
}
