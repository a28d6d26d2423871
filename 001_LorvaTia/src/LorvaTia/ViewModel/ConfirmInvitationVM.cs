/*
 * View model for confirming an invitation that adds three bindable values to the shared base: a
 * remote-connection flag, an access-level item and a full-control flag. Each setter stores its
 * value and raises a change notification.
 */
namespace LorvaTia.ViewModel
{
    using GalroLio.Common;
    using LorvaTia.ViewModel.Options;
    using System.Reflection;
    using LorvaTia.Properties;

    [Obfuscation]
    public class ConfirmInvitationVM : ConfirmInvitationVMBase
    {
        /// <summary>
        /// Starts true, so connecting is on unless the view clears it.
        /// </summary>
        private bool m_connectToRemoteComputer = true;

        public bool ConnectToRemoteComputer
        {
            get { return m_connectToRemoteComputer; }
            set
            {
                m_connectToRemoteComputer = value;
                OnPropertyChanged("ConnectToRemoteComputer");
            }
        }

        private AccessLevelItem m_accessLevel;
        private bool m_isFullControl = true;

        public AccessLevelItem AccessLevel
        {
            get { return m_accessLevel; }
            set
            {
                m_accessLevel = value;
                OnPropertyChanged("AccessLevel");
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

        public ConfirmInvitationVM()
        {
            // Set through the property, so a notification is raised, and the field's initial true
            // is replaced by the server configuration's default.
            IsFullControl = RaConfig.Instance.ServerConfig.DefaultClientControlEnabled;
        }
    }
}
