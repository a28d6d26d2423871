/*
 * Dialog for choosing a custom password, either typed with a confirmation or regenerated. OK runs
 * its checks in order, shows a warning for the first one that fails and leaves the dialog open.
 * CloseControl records the result and then closes through the owner view model or the owner
 * window.
 */
using GalroLio.Common;
using LorvaTia.Properties;
using TorbeRo.Shared.WPF;
using System;
using System.Windows;
using System.Windows.Input;

namespace LorvaTia.ViewModel.Options
{
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public sealed class EnterCustomPasswordVM : DialogWindowVM
    {
        /// <summary>
        /// Stored at construction and never changed. OK compares it with CurrentPassword only while
        /// ShowCurrentPassword is true.
        /// </summary>
        private readonly String m_savedCurrentPassword;
        private String m_currentPassword;

        public ICommand RegeneratePasswordCommand { get; set; }

        public EnterCustomPasswordVM(String currentPassword)
        {
            m_savedCurrentPassword = currentPassword;
            // Both fields start as empty strings, so Password.Equals in the OK handler has an
            // object to call before anything is typed.
            Password = String.Empty;
            ConfirmPassword = String.Empty;
            RegeneratePasswordCommand = new CustomCommand(RegeneratePassword);

            // String.Equals is ordinal and case-sensitive, so "Abc" and "abc" are a mismatch. With
            // Password "abc" and ConfirmPassword "", the mismatch message shows, not the empty
            // one. Two fields of "  " pass the equality check and then fail the whitespace check.
            OkButtonCommand = new CustomCommand(parameter => 
            {
                if (ShowCurrentPassword && !m_savedCurrentPassword.Equals(CurrentPassword))
                {
                    ShowMessageBox(new MessageBoxParameters()
                                       {
                                           OwnerWindow = OwnerWindow, 
                                           MessageText = Resources.strCurrentPasswordDoNotMatch, 
                                           MessageBoxButton = MessageBoxButton.OK,
                                           MessageBoxImage = MessageBoxImage.Warning
                                       });
                }
                else if (!Password.Equals(ConfirmPassword))
                {
                    ShowMessageBox(new MessageBoxParameters()
                                       {
                                           OwnerWindow = OwnerWindow, 
                                           MessageText = Resources.strPasswordAndConfirmDoNotMatch, 
                                           MessageBoxButton = MessageBoxButton.OK, 
                                           MessageBoxImage = MessageBoxImage.Warning
                                       });
                }
                else if (String.IsNullOrWhiteSpace(Password) || String.IsNullOrWhiteSpace(ConfirmPassword))
                {
                    ShowMessageBox(new MessageBoxParameters()
                                       {
                                           OwnerWindow = OwnerWindow, 
                                           MessageText = Resources.strPasswordCannotBeEmpty, 
                                           MessageBoxButton = MessageBoxButton.OK, 
                                           MessageBoxImage = MessageBoxImage.Warning
                                       });
                }
                else
                {
                    CloseControl(true);
                }
            });

            // Cancel skips every check and closes with a false result.
            CancelButtonCommand = new CustomCommand(
                parameter => CloseControl(false));
        }

        /// <summary>
        /// DialogResult is set first, so it is already in place when OnClosed runs or the window
        /// closes. A non-null OwnerWindowVM takes precedence over OwnerWindow. With neither set,
        /// only DialogResult changes.
        /// </summary>
        private void CloseControl(bool result)
        {
            DialogResult = result;
            if (OwnerWindowVM != null) // modal version
            {
                OnClosed();
            }
            else if (OwnerWindow != null)
            {
                OwnerWindow.Close();
            }
        }

        /// <summary>
        /// Always returns false, so the OK handler does not compare CurrentPassword.
        /// </summary>
        public bool ShowCurrentPassword { get { return false; } }

        public String CurrentPassword
        {
            get { return m_currentPassword; }
            set
            {
                m_currentPassword = value;
                OnPropertyChanged("CurrentPassword");
            }
        }

        private String m_password;

        public String Password
        {
            get { return m_password; }
            set
            {
                // The name passed to OnPropertyChanged must match the property name exactly, here
                // and in every setter below, or bindings will not see the change.
                m_password = value;
                OnPropertyChanged("Password");
            }
        }

        private String m_confirmPassword;

        public String ConfirmPassword
        {
            get { return m_confirmPassword; }
            set
            {
                m_confirmPassword = value;
                OnPropertyChanged("ConfirmPassword");
            }
        }

        private Boolean m_passwordIsVisible;

        public Boolean PasswordIsVisible
        {
            get { return m_passwordIsVisible; }
            set
            {
                m_passwordIsVisible = value;
                OnPropertyChanged("PasswordIsVisible");
            }
        }

        private Boolean m_confirmPasswordIsVisible;

        public Boolean ConfirmPasswordIsVisible
        {
            get { return m_confirmPasswordIsVisible; }
            set
            {
                m_confirmPasswordIsVisible = value;
                OnPropertyChanged("ConfirmPasswordIsVisible");
            }
        }
        
        /// <summary>
        /// The parameter is ignored. Both fields receive one generated value, so OK's mismatch
        /// check passes, and both visibility flags are set to true.
        /// </summary>
        private void RegeneratePassword(Object emptyObject)
        {
            Password = RaCustomPassword.GenerateNew().Password;
            // Reads Password back instead of calling the generator again, so both fields hold the
            // same value.
            ConfirmPassword = Password;
            PasswordIsVisible = true;
            ConfirmPasswordIsVisible = true;
        }
        public override string Title
        {
            get
            {
                return Resources.EnterCustomPasswordDialog_Title;
            }
        }

        public override Visibility BottomPanelVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }

        public override Visibility OkButtonVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }

        public override Visibility CancelButtonVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }
    }
}
