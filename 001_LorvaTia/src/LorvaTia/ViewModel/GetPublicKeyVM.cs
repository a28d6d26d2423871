/*
 * Backs the dialog for incoming-connection security settings, where the user sets the encryption
 * and unattended-access options, manages the server RSA key and can connect. The constructor
 * builds the commands and then copies three flags from RaConfig.Instance.ServerConfig into
 * bindable properties. Edits stay in memory until Closing writes all three back and saves the
 * config. The clipboard, key regeneration and connect commands all act through
 * ConnectionControlVM, so it must be assigned before any of them runs.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using TorbeRo.Shared.WPF;
using GalroLio.Common;
using LorvaTia.Properties;
using GalroLio.WinApi;

namespace LorvaTia.ViewModel
{
    [Obfuscation]
    public class GetPublicKeyVM : DialogWindowVM
    {
        #region Fields

        /// <summary>
        /// Dereferenced with no null check by the clipboard, regenerate and connect commands. Only
        /// the clipboard command catches what that throws, and it logs it.
        /// </summary>
        private ConnectionControlVM m_connectionControlVM;
        /// <summary>
        /// Together with the next two flags, this mirrors a RaConfig server setting. It is loaded
        /// in the constructor and persisted only in Closing.
        /// </summary>
        private bool m_isEncryptionRequired;
        private bool m_unattendedAccessEnabled;
        private bool m_unattendedAccessConfirmation;

        #endregion

        #region Public Properties

        public ConnectionControlVM ConnectionControlVM
        {
            get
            {
                return m_connectionControlVM;
            }
            set
            {
                m_connectionControlVM = value;
                OnPropertyChanged("ConnectionControlVM");
            }
        }

        public bool IsEncryptionRequired
        {
            get
            {
                return m_isEncryptionRequired;
            }
            set
            {
                m_isEncryptionRequired = value;
                OnPropertyChanged("IsEncryptionRequired");
            }
        }

        public bool UnattendedAccessEnabled
        {
            get
            {
                return m_unattendedAccessEnabled;
            }
            set
            {
                m_unattendedAccessEnabled = value;
                OnPropertyChanged("UnattendedAccessEnabled");
            }
        }

        public bool UnattendedAccessConfirmation
        {
            get
            {
                return m_unattendedAccessConfirmation;
            }
            set
            {
                m_unattendedAccessConfirmation = value;
                OnPropertyChanged("UnattendedAccessConfirmation");
            }
        }

        public override string Title
        {
            get { return Resources.strIncomingConnectionsSecurityConfigurationDialog_Title; }
        }

        public override Visibility BottomPanelVisibility
        {
            get { return Visibility.Visible; }
        }

        public override Visibility CancelButtonVisibility
        {
            get { return Visibility.Visible; }
        }

        public override string CancelButtonText
        {
            get
            {
                return Resources.btnClose_Text;
            }
        }

        #endregion

        #region Commands

        public ICommand ConnectAndCloseDialogCommand { get; protected set; }
        public ICommand ReadMoreEncryptionCommand { get; protected set; }
        public ICommand CopyToClipboardCommand { get; protected set; }
        public ICommand GetPublicKeyCommand { get; protected set; }

        #endregion

        public GetPublicKeyVM()
        {
            // Opens a fixed web page about encryption and ignores the command parameter.
            ReadMoreEncryptionCommand = new CustomCommand(parameter =>
            {
                BrowserSupport.Open("https://www.vendor.example/blog/remote-assistant-encryption", true);
            });
            // Any exception from reading the key or from the clipboard is logged and swallowed, so
            // a failed copy leaves the dialog running.
            CopyToClipboardCommand = new CustomCommand(new CustomCommandParameters
            {
                ExecuteMethod = parameter =>
                {
                    try
                    {
                        ClipboardManager.Copy(ConnectionControlVM.ServerRsaPublicKeyBase64);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("CopyToClipboardCommand", ex);
                    }
                },
                CanExecuteMethod = parameter =>
                {
                    // Copying the public key is offered only while encryption is required.
                    return IsEncryptionRequired;
                },
            });

            GetPublicKeyCommand = new CustomCommand(parameter =>
            {
                // The default answer is No, so dismissing the box or pressing Enter keeps the
                // current key pair. Any result other than Yes returns without changes.
                var result = MessageBox.Show(OwnerWindow, Resources.strGenerateNewKeypairWarningMessage,
                    Resources.strGenerateNewKeypairDialog_Title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation,
                    MessageBoxResult.No);
                if (result != MessageBoxResult.Yes)
                {
                    return;
                }

                // Uses the backing field directly. It is the same object the ConnectionControlVM
                // property returns.
                m_connectionControlVM.GenerateServerRsaParameters();
            });

            ConnectAndCloseDialogCommand = new CustomCommand(parameter =>
                {
                    // When the connection attempt reports failure, the dialog stays open so the
                    // user can adjust settings and retry.
                    if (!ConnectionControlVM.ConnectToRemoteServer())
                    {
                        return;
                    }
                    // DialogResult is set before Close so the caller sees success. Closing then
                    // runs and saves the settings.
                    OwnerWindow.DialogResult = true;
                    OwnerWindow.Close();
                });

            // Assigning through the property setters raises change notifications for each loaded
            // value.
            IsEncryptionRequired = RaConfig.Instance.ServerConfig.IsEncryptionRequired;
            UnattendedAccessEnabled = RaConfig.Instance.ServerConfig.UnattendedAccessEnabled;
            UnattendedAccessConfirmation = RaConfig.Instance.ServerConfig.UnattendedAccessConfirmation;
        }

        #region Base Class Overrides

        public override void Closing(object sender, CancelEventArgs e)
        {
            // The base handler runs first. The three flags are then written back and saved on
            // every Closing call, whether the dialog closes through the Close button or after a
            // successful connect.
            base.Closing(sender, e);

            // save incoming security settings
            RaConfig.Instance.ServerConfig.IsEncryptionRequired = IsEncryptionRequired;
            RaConfig.Instance.ServerConfig.UnattendedAccessEnabled = UnattendedAccessEnabled;
            RaConfig.Instance.ServerConfig.UnattendedAccessConfirmation = UnattendedAccessConfirmation;
            RaConfig.Instance.Save(true);
        }

        #endregion
    }
}
