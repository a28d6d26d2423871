/*
 * View model for a dialog where the user enters and confirms a new password or has one generated.
 * The OK command validates the entries in a fixed order, shows a warning for the first failure and
 * keeps the dialog open; it closes with a true result only when all checks pass. Cancel closes
 * with false. Both go through CloseControl, which sets DialogResult first and then notifies the
 * owning view model or closes the window.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GalroLio.Common;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel.Options
{
    [Obfuscation(Feature = "-rename")]
    public sealed class CreatePasswordVM : DialogWindowVM
    {
        /// <summary>
        /// Current password supplied by the caller; it is compared with CurrentPassword only when
        /// ShowCurrentPassword is true.
        /// </summary>
        private readonly string m_savedCurrentPassword;
        
        #region Public Properties & Commands

        public ICommand RegeneratePasswordCommand { get; set; }

        #endregion

        #region Readers & Writers
        
        /// <summary>
        /// Creates the vm
        /// </summary>
        public CreatePasswordVM(string currentPassword, int passwordMaxLength)
        {
            m_savedCurrentPassword = currentPassword;

            // Starting empty rather than null keeps Password.Equals in the OK handler from
            // throwing before the user has typed anything.
            Password = string.Empty;
            ConfirmPassword = string.Empty;
            PasswordMaxLength = passwordMaxLength;

            RegeneratePasswordCommand = new CustomCommand(RegeneratePassword);
            OkButtonCommand = new CustomCommand((parameter) =>
                                            {
                                                // Checks run in order: current password, then match,
                                                // then non-empty. ShowCurrentPassword is false in
                                                // this class, so the && short-circuits and the saved
                                                // password is not compared.
                                                if (ShowCurrentPassword && !m_savedCurrentPassword.Equals(CurrentPassword))
                                                {
                                                    ShowMessageBox(new MessageBoxParameters()
                                                    {
                                                        OwnerWindow = OwnerWindow,
                                                        MessageText = Wpf.Properties.Resources.strCurrentPasswordDoNotMatch,
                                                        MessageBoxButton = MessageBoxButton.OK,
                                                        MessageBoxImage = MessageBoxImage.Warning
                                                    });
                                                }
                                                else if (!Password.Equals(ConfirmPassword))
                                                {
                                                    ShowMessageBox(new MessageBoxParameters()
                                                    {
                                                        OwnerWindow = OwnerWindow,
                                                        MessageText = Wpf.Properties.Resources.strPasswordAndConfirmDoNotMatch,
                                                        MessageBoxButton = MessageBoxButton.OK,
                                                        MessageBoxImage = MessageBoxImage.Warning
                                                    });
                                                }
                                                else if (String.IsNullOrWhiteSpace(Password) || String.IsNullOrWhiteSpace(ConfirmPassword))
                                                {
													ShowMessageBox(new MessageBoxParameters()
													{
														OwnerWindow = OwnerWindow,
														MessageText = Wpf.Properties.Resources.strPasswordCannotBeEmpty,
														MessageBoxButton = MessageBoxButton.OK,
														MessageBoxImage = MessageBoxImage.Warning
													});
                                                }
                                                else
                                                {
                                                    // The only path that closes with a true result.
                                                    CloseControl(true);
                                                }                                                
                                            });

            // Cancel closes with a false DialogResult, using the same path as OK.
            CancelButtonCommand = new CustomCommand((parameter) => CloseControl(false));
        }

        /// <summary>
        /// DialogResult is set before closing so whoever opened the dialog can read it afterwards.
        /// A hosting view model is notified through OnClosed; otherwise the window itself is
        /// closed; with neither, only DialogResult changes.
        /// </summary>
        private void CloseControl(bool result)
        {
            DialogResult = result;

            if (OwnerWindowVM != null)
            {
                OnClosed();
            }
            else if (OwnerWindow != null)
            {
                OwnerWindow.Close();
            }
        }

        /// <summary>
        /// Fixed at false, so the current-password check in the OK handler is skipped.
        /// </summary>
        public bool ShowCurrentPassword { get { return false; } }

        private string m_currentPassword;
        public string CurrentPassword
        {
            get { return m_currentPassword; }
            set
            {
                m_currentPassword = value;
                OnPropertyChanged("CurrentPassword");
            }
        }

        private string m_password;
        public string Password
        {
            get { return m_password; }
            set
            {
                m_password = value;
                OnPropertyChanged("Password");
            }
        }

        private string m_confirmPassword;
        public string ConfirmPassword
        {
            get { return m_confirmPassword; }
            set
            {
                m_confirmPassword = value;
                OnPropertyChanged("ConfirmPassword");
            }
        }

        private bool m_passwordIsVisible;
        public bool PasswordIsVisible
        {
            get { return m_passwordIsVisible; }
            set
            {
                m_passwordIsVisible = value;
                OnPropertyChanged("PasswordIsVisible");
            }
        }

        private bool m_confirmPasswordIsVisible;
        public bool ConfirmPasswordIsVisible
        {
            get { return m_confirmPasswordIsVisible; }
            set
            {
                m_confirmPasswordIsVisible = value;
                OnPropertyChanged("ConfirmPasswordIsVisible");
            }
        }
        
        /// <summary>
        /// Set from the constructor argument; the OK handler itself does not check password length
        /// against it.
        /// </summary>
        private int m_passwordMaxLength;
	    public int PasswordMaxLength
	    {
			get { return m_passwordMaxLength; }
			set
	        {
				m_passwordMaxLength = value;
				OnPropertyChanged("PasswordMaxLength");
	        }
	    }

        #endregion

        #region Private Methods

        /// <summary>
        /// Writes the same generated value to both fields so the match check passes, and makes both
        /// visible so the user can read what was generated. The command parameter is ignored.
        /// </summary>
        private void RegeneratePassword(object emptyObject)
        {
            Password = RaCustomPassword.GenerateNew().Password;
            ConfirmPassword = Password;
            PasswordIsVisible = true;
            ConfirmPasswordIsVisible = true;
        }

        public override string Title { get { return Wpf.Properties.Resources.EnterPasswordDialog_Title; } }

        /// <summary>
        /// Shows the bottom panel with both OK and Cancel buttons.
        /// </summary>
        public override Visibility BottomPanelVisibility { get { return Visibility.Visible; } }

        public override Visibility OkButtonVisibility { get { return Visibility.Visible; } }

        public override Visibility CancelButtonVisibility { get { return Visibility.Visible; } }

        #endregion
    }
}
