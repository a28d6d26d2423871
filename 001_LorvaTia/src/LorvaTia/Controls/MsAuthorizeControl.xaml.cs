using System.Windows;
using System.Windows.Controls;
using LorvaTia.ViewModel;

namespace LorvaTia.Controls
{
	/// <summary>Managed-system sign-in (MsAuthorizeVM, set in the XAML); the password box hands its text to the view model.</summary>
	public partial class MsAuthorizeControl : UserControl
	{
		public MsAuthorizeControl()
		{
			InitializeComponent();
		}

		private void pswPassword_OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			((MsAuthorizeVM)DataContext).Password = pswPassword.Password;
		}
	}
}
