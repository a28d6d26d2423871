using System.Windows;
using System.Windows.Controls;
using LorvaTia.ViewModel.Options;

namespace LorvaTia.Controls.Options
{
	/// <summary>The Security options page (its view model is SecurityOptionsControlVM).</summary>
	public partial class SecurityOptionsControl : UserControl
	{
		public SecurityOptionsControl()
		{
			InitializeComponent();
		}

		/// <summary>Switching 2FA on sets it up (or checks the backup codes) through the view model.</summary>
		private void chkTwoFa_Checked(object sender, RoutedEventArgs e)
		{
			((SecurityOptionsControlVM)DataContext).On2FaChecked();
		}
	}
}
