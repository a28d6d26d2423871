/*
 * View model for a sign-in dialog that sends the entered user name and password to
 * MsAuthenticator.AuthorizeAtCloud on a background task. AuthInProgress blocks a second attempt
 * from starting. It also switches Cancel between stopping a running attempt and closing the
 * dialog. When an attempt finishes without being cancelled, its message is shown in a message box
 * on the UI thread. After a successful attempt, closing that box closes the dialog too.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using LorvaTia.Properties;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class MsAuthorizeVM : DialogWindowVM
    {
        private string m_userName;
        private string m_password;
        private bool m_authInProgress;
        private bool m_result;
        private string m_message;
        private bool m_cancelled;

        public ICommand ConnectCommand { get; protected set; }

        public string UserName
        {
            get
            {
                return m_userName;
            }
            set
            {
                m_userName = value;
                OnPropertyChanged("UserName");
            }
        }

        public string Password
        {
            get
            {
                return m_password;
            }
            set
            {
                m_password = value;
                OnPropertyChanged("Password");
            }
        }

        public bool AuthInProgress
        {
            get
            {
                return m_authInProgress;
            }
            set
            {
                m_authInProgress = value;
                OnPropertyChanged("AuthInProgress");
            }
        }

        public MsAuthorizeVM()
        {
            OkButtonCommand = new CustomCommand(Authorize);
            CancelButtonCommand = new CustomCommand(Cancel);
        }

        private void Authorize(object unused)
        {
            // A second OK press while an attempt runs is ignored.
            if (AuthInProgress)
            {
                return;
            }

            AuthInProgress = true;
            // Reset for each attempt, so a cancel from an earlier attempt does not hide this
            // attempt's result.
            m_cancelled = false;

            Task.Run(() =>
                     {
                         // Runs off the UI thread. The result and the message returned through the
                         // out parameter are kept in fields so the close action below can read
                         // them.
                         m_result = MsAuthenticator.AuthorizeAtCloud(UserName, Password, out m_message);
                         AuthInProgress = false;
                         // A cancel requested while the call was running suppresses the message
                         // box, and the dialog stays open.
                         if (m_cancelled)
                         {
                             return;
                         }

                        var messageBoxParameters = new MessageBoxParameters()
                                                          {
                                                              MessageBoxImage = m_result ? MessageBoxImage.Information : MessageBoxImage.Error,
                                                              MessageBoxButton = MessageBoxButton.OK,
                                                              MessageText = m_message
                                                          };

                         messageBoxParameters.ActionOnClose += ((Action<object>)(o =>
                                                                                    {
                                                                                        // On success, Cancel runs after AuthInProgress is
                                                                                        // already false, so it takes the close branch.
                                                                                        if (m_result)
                                                                                        {
                                                                                            Cancel(null);
                                                                                        }
                                                                                    }));

                         WpfInterop.InvokeOnUiThread(() =>
                                                       {
                                                           ShowMessageBox(messageBoxParameters);
                                                       });
                     });
        }

        private void Cancel(object unused)
        {
            // During an attempt, Cancel only flags it and calls
            // AuthenticationCancellation.EndListen; the dialog stays open until Cancel is pressed
            // again.
            if (m_authInProgress)
            {
                m_cancelled = true;
                AuthenticationCancellation.EndListen();
            }
            else
            {
                CloseDialog();
            }
        }

        private void CloseDialog()
        {
            // When the dialog is owned by a window view model, it ends by raising OnClosed.
            // Otherwise its owner window is closed, and with neither present nothing happens.
            if (OwnerWindowVM != null)
            {
                OnClosed();
            }
            else if (OwnerWindow != null)
            {
                OwnerWindow.Close();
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

        public override string OkButtonText
        {
            get
            {
                return Resources.btnAuthorize_Text;
            }
        }

        public override bool OkButtonIsDefault
        {
            get
            {
                // The OK button, labelled with the authorize text, is marked as the default
                // button.
                return true;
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
