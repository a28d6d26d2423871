/*
 * Decides whether the remote desktop window may offer a change of the unattended-access disconnect
 * mode, and on closing may ask the user to confirm that mode in a modal dialog.
 * EvalChangeModeEnabled recomputes ChangeModeEnabled from the outgoing connection and raises
 * PropertyChanged so bindings refresh. ModeConfirmationEnabled reads that cached flag, so it
 * reflects the last evaluation, not the live state. SetModeDialog shows the dialog, and only an
 * accepted result sends the edited config to the events handler and stores it on the outgoing
 * connection.
 */
using RemoteDesktopWindowViewModel = LorvaTia.ViewModel.RemoteDesktopWindowVM;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using GalroLio.Client;
using GalroLio.Common;
using LorvaTia.Controls;
using LorvaTia.ViewModel;

namespace LorvaTia
{
    [Obfuscation]
    public class UnattendedAccessDisconnectUi : INotifyPropertyChanged
    {
        /// <summary>
        /// Prefix for log messages, giving "UnattendedAccessDisconnectUi.SetModeDialog".
        /// </summary>
        private const string ClsName = "UnattendedAccessDisconnectUi";
        private readonly RemoteDesktopWindowViewModel m_remoteDesktopWindowVm;
        /// <summary>
        /// Result of the last EvalChangeModeEnabled call; false until that first runs.
        /// </summary>
        private bool m_changeModeEnabled;

        public UnattendedAccessDisconnectUi(RemoteDesktopWindowViewModel remoteDesktopWindowVm)
        {
            m_remoteDesktopWindowVm = remoteDesktopWindowVm;
        }

        public bool ChangeModeEnabled
        {
            get { return m_changeModeEnabled; }
            // Raises PropertyChanged on every assignment, even when the value is unchanged.
            set
            {
                m_changeModeEnabled = value;
                OnPropertyChanged();
            }
        }

        public void EvalChangeModeEnabled()
        {
            OutgoingConnection outgoingconnection = m_remoteDesktopWindowVm.GetOutgoingConnection();
            
            // All five conditions must hold; for example, a single alien connection makes the flag
            // false even when the connection is cloud-connected and unattended.
            ChangeModeEnabled = outgoingconnection.State == SioState.OutgoingCloudConnected &&
                                outgoingconnection.Unattended.IsSet &&
                                !outgoingconnection.OnSecureDesktop &&
                                !outgoingconnection.Unattended.JoinSessionMode.IsSet &&
                                m_remoteDesktopWindowVm.GetAlienConnectionsCount() == 0;
        }

        /// <summary>
        /// Call EvalChangeModeEnabled first, since this reads the cached flag; it also needs the
        /// sidebar offline and a config that asks for confirmation.
        /// </summary>
        public bool ModeConfirmationEnabled()
        {
            return ChangeModeEnabled && !AppRuntime.GetInstance().Utilities.SidebarData.IsOnLine() &&
                   m_remoteDesktopWindowVm.GetOutgoingConnection().UnattendedAccessDisconnectConfig.WithConfirmation;
        }

        public void OnClosing()
        {
            // Opens the dialog in confirmation context, so accepting keeps WithConfirmation as the
            // dialog set it.
            if (ModeConfirmationEnabled())
            {
                SetModeDialog(true);
            }
        }

        public void SetModeDialog(bool confirmButConfigContext)
        {
            try
            {
                UnattendedAccessDisconnectDialogContent uc = new UnattendedAccessDisconnectDialogContent();
                UnattendedAccessDisconnectConfirmationVM 
                    vm = (UnattendedAccessDisconnectConfirmationVM) uc.DataContext;
                vm.ConfirmButConfigContext = confirmButConfigContext;
                vm.SetConfig(m_remoteDesktopWindowVm.GetOutgoingConnection().UnattendedAccessDisconnectConfig);
                BaseDialog dialog = new BaseDialog
                {
                    UserControl = uc,
                    Owner = m_remoteDesktopWindowVm.GetOwnerWindow(),
                    ShowInTaskbar = true
                };
                dialog.ShowDialog();
                // A null or false result leaves the stored config unchanged.
                if (vm.DialogResult.HasValue)
                {
                    if (vm.DialogResult.Value)
                    {
                        // apply values!
                        m_remoteDesktopWindowVm.GetEventsHandler().
                            UnattendedAccessDisconnectModeChanged(vm.GetConfig());

                        m_remoteDesktopWindowVm.GetOutgoingConnection().UnattendedAccessDisconnectConfig =
                            vm.GetConfig();

                        // Outside confirmation context, accepting clears WithConfirmation, so
                        // ModeConfirmationEnabled turns false and OnClosing no longer opens the
                        // dialog.
                        if (!confirmButConfigContext)
                        {
                            m_remoteDesktopWindowVm.GetOutgoingConnection().
                                UnattendedAccessDisconnectConfig.WithConfirmation = false;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors from building, showing or applying the dialog are logged and swallowed,
                // so the caller goes on.
                ExceptionLogger.Error(string.Format("{0}.SetModeDialog", ClsName), exception);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The local copy keeps the handler from turning null between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
