/*
 * View models for confirming an invitation from a remote computer. The base takes the caller's
 * system information, copies its computer name and builds the window title from it, and maps OK
 * and Cancel to a true or false DialogResult on the owner window. The derived model adds the bound
 * ConnectToRemoteComputer and IsFullControl options; the first starts on, and the second takes its
 * start value from the server configuration.
 */
using System.Windows;
using TorbeRo.Shared.WPF;
using GalroLio.Common;

namespace LorvaTia.ViewModel.Invitations
{
    [System.Reflection.Obfuscation]
    public class ConfirmInvitationVMBase : DialogWindowVM
    {
        private RaSystemInfo m_systemInfo;
        private string m_computerName;
        private string m_title;

        public RaSystemInfo SystemInfo
        {
            get { return m_systemInfo; }
            set
            {
                m_systemInfo = value;
                // Setting SystemInfo goes through ComputerName, so the title is rebuilt too.
                ComputerName = m_systemInfo.ComputerName;
            }
        }

        public string ComputerName
        {
            get { return m_computerName; }
            set
            {
                m_computerName = value;
                // Title returns this cached text, so both ComputerName and Title change
                // notifications are raised.
                m_title = string.Format(Wpf.Properties.Resources.strInvitationFrom, m_computerName);
                OnPropertyChanged("ComputerName");
                OnPropertyChanged("Title");
            }
        }

        #region DialogWindowVM - overridable members
        public override string Title { get { return m_title; } }
        public override Visibility BottomPanelVisibility { get { return Visibility.Visible; } }
        public override Visibility OkButtonVisibility { get { return Visibility.Visible; } }
        public override bool OkButtonIsDefault { get { return true;  } }
        public override Visibility CancelButtonVisibility { get { return Visibility.Visible; } }
        #endregion

        public ConfirmInvitationVMBase()
        {
            // Setting DialogResult on a window shown with ShowDialog closes it and returns that
            // value to the caller.
            OkButtonCommand = new CustomCommand(parameter => OwnerWindow.DialogResult = true);
            CancelButtonCommand = new CustomCommand(parameter => OwnerWindow.DialogResult = false);
        }
    }

    [System.Reflection.Obfuscation]
    public class ConfirmInvitationVM : ConfirmInvitationVMBase
    {
        public bool ConnectToRemoteComputer
        {
            get { return m_connectToRemoteComputer; }
            set
            {
                m_connectToRemoteComputer = value;
                OnPropertyChanged("ConnectToRemoteComputer");
            }
        }

        public bool IsFullControl
        {
            get { return m_isFullControl; }
            set
            {
                m_isFullControl = value;
                OnPropertyChanged("IsFullControl");
            }
        }

        private bool m_connectToRemoteComputer = true;
        private bool m_isFullControl = true;

        /// <summary>
        /// Full control starts from the server configuration's default, replacing the field's
        /// initial true; ConnectToRemoteComputer stays true.
        /// </summary>
        public ConfirmInvitationVM()
        {
            IsFullControl = RaConfig.Instance.ServerConfig.DefaultClientControlEnabled;
        }
    }
}
