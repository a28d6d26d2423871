using System.Windows.Controls;

namespace LorvaTia.Controls
{
	/// <summary>What happens to the partner's session when this unattended session ends (UnattendedAccessDisconnectConfirmationVM, set in the XAML).</summary>
	public partial class UnattendedAccessDisconnectDialogContent : UserControl
	{
		public UnattendedAccessDisconnectDialogContent()
		{
			InitializeComponent();
		}
	}
}
