using GalroLio.Client;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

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
            m_dataContext.PropertyChanged += dataContext_OnPropertyChanged;
            rsaKeyTextBox.KeyDown += loginScreen_OnKeyDown;
            txtPassword.KeyDown += loginScreen_OnKeyDown;
            pinTextBox.KeyDown += loginScreen_OnKeyDown;
            ShowLoginScreen();
        }

        // The partner asked for a login step, or the answer went
        private void dataContext_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == "LoginStep")
                {
                    ShowLoginScreen();
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.LoginStepChanged", ClsName), ex);
            }
        }

        // Enter in a login screen: the key, the session with its password or the 2FA code goes to the partner
        private void loginScreen_OnKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key != Key.Enter)
                {
                    return;
                }

                if (sender == txtPassword)
                {
                    m_dataContext.SendLoginAnswer(cmbSession.SelectedIndex, txtPassword.Password);
                }
                else
                {
                    m_dataContext.SendLoginAnswer(-1, ((TextBox)sender).Text);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.LoginKeyDown", ClsName), ex);
            }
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
            {
                rsaKeyTextBox.Focus();
            }
            else if (step == UnattendedLoginStep.Pin)
            {
                pinTextBox.Focus();
            }
            else if (step != UnattendedLoginStep.None)
            {
                txtPassword.Focus();
            }
        }
    }
}
