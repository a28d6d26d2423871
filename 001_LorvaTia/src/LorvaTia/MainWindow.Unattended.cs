using System.Windows;
using System.Windows.Input;
using GalroLio.Client;

namespace LorvaTia
{
	/// <summary>
	/// The unattended partner's login screens: the one the partner asks for is shown (rsaKeyScreen: its public
	/// key, sessionScreen: which session and the password, pinScreen: the 2FA code); Enter sends what was typed.
	/// </summary>
	public partial class MainWindow
	{
		private void AttachLoginScreens()
		{
			m_dataContext.PropertyChanged += (sender, e) => { if (e.PropertyName == "LoginStep") ShowLoginScreen(); };
			rsaKeyTextBox.KeyDown += (sender, e) => { if (e.Key == Key.Enter) m_dataContext.SendLoginAnswer(-1, rsaKeyTextBox.Text); };
			txtPassword.KeyDown += (sender, e) => { if (e.Key == Key.Enter) m_dataContext.SendLoginAnswer(cmbSession.SelectedIndex, txtPassword.Password); };
			pinTextBox.KeyDown += (sender, e) => { if (e.Key == Key.Enter) m_dataContext.SendLoginAnswer(-1, pinTextBox.Text); };
			ShowLoginScreen();
		}

		private void ShowLoginScreen()
		{
			var step = m_dataContext.LoginStep;
			rsaKeyScreen.Visibility = step == UnattendedLoginStep.RsaKey ? Visibility.Visible : Visibility.Collapsed;
			sessionScreen.Visibility = step == UnattendedLoginStep.Session || step == UnattendedLoginStep.Password ? Visibility.Visible : Visibility.Collapsed;
			pinScreen.Visibility = step == UnattendedLoginStep.Pin ? Visibility.Visible : Visibility.Collapsed;
			cmbSession.ItemsSource = m_dataContext.LoginSessions;
			cmbSession.SelectedIndex = m_dataContext.LoginSessionIndex;
			cmbSession.IsEnabled = step == UnattendedLoginStep.Session && cmbSession.Items.Count > 0;
			txtPassword.Clear();
			pinTextBox.Clear();
			if (step == UnattendedLoginStep.RsaKey)
				rsaKeyTextBox.Focus();
			else if (step == UnattendedLoginStep.Pin)
				pinTextBox.Focus();
			else if (step != UnattendedLoginStep.None)
				txtPassword.Focus();
		}
	}
}
