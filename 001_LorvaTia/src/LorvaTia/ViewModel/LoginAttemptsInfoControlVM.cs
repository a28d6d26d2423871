/*
 * View model for a dialog that stays open while login attempts are banned and closes itself once
 * the ban lifts. The constructor subscribes to the shared LoginAttempts update event, and every
 * close path goes through CloseCommand. CloseCommand removes that subscription, sets the
 * view-model DialogResult, and then closes. OK reports true, while Cancel and an automatic unlock
 * report false. ResetPin and ResetId are bindable flags that raise change notification on every
 * set.
 */
using System.Reflection;
using System.Windows;
using GalroLio.Common;
using LorvaTia.Properties;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class LoginAttemptsInfoControlVM : DialogWindowVM
    {
        private const string ClsName = "LoginAttemptsInfoControlVM";

        private bool m_resetPin;
        private bool m_resetId;


        public LoginAttemptsInfoControlVM()
        {
            OkButtonCommand = new CustomCommand(OkCommand);
            CancelButtonCommand = new CustomCommand(CancelCommand);
            // The handler is attached to a long-lived singleton, so it must be detached in
            // CloseCommand, or the config would keep calling into this dialog after it is gone.
            RaConfig.Instance.ServerConfig.Password.LoginAttempts.OnUpdateEventHandler += OnLoginAttemptsUpdate;
        }

        public string UnlockTime
        {
            get
            {
                // Reads the formatted unlock time from the config on every get; nothing in this
                // class stores it.
                return RaConfig.Instance.ServerConfig.Password.LoginAttempts.GetUnlockTimeFormatted();
            }
        }

        public bool ResetPin
        {
            get
            {
                return m_resetPin;
            }
            set
            {
                m_resetPin = value;
                OnPropertyChanged("ResetPin");
            }
        }

        public bool ResetId
        {
            get
            {
                return m_resetId;
            }
            set
            {
                m_resetId = value;
                OnPropertyChanged("ResetId");
            }
        }

        private void OnLoginAttemptsUpdate(object sender, System.EventArgs e)
        {
            // Only the change to not banned matters; updates that arrive while still banned leave
            // the dialog open.
            if (RaConfig.Instance.ServerConfig.Password.LoginAttempts.AreBanned() == false) // Unlocked
            {
                // Close dialog
                WpfInterop.InvokeOnUiThread(() =>
                {
                    // Closing touches the window, so it is posted to the UI thread rather than run
                    // on the thread that raised the update.
                    CloseCommand(false);
                });
            }
        }

        private void OkCommand(object emptyObject)
        {
            CloseCommand(true);
        }

        private void CancelCommand(object emptyObject)
        {
            CloseCommand(false);
        }

        /// <summary>
        /// Close dialog command
        /// </summary>
        /// <param name="dialogResult"></param>
        private void CloseCommand(bool dialogResult)
        {
            RaConfig.Instance.ServerConfig.Password.LoginAttempts.OnUpdateEventHandler -= OnLoginAttemptsUpdate;

            DialogResult = dialogResult;
            // Without an owner window there is no window to close, so OnClosed is raised instead
            // to signal the end of the dialog.
            if (OwnerWindow == null)
            {
                OnClosed();
            }
            else
            {
                OwnerWindow.Close();
            }
        }


        public override string Title
        {
            get
            {
                return Resources.LoginAttemptsInfoDialog_Title;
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
                return Resources.btnUnblockConnections_Text;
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
