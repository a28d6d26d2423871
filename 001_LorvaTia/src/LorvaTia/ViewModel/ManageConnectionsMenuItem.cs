/*
 * Bindable view model for one entry of the manage-connections popup menu. Boolean flags choose
 * what the entry is: start a new connection, switch roles, a separator, or activate the window of
 * a connection. The single ActionCommand runs ExecuteAction, which calls the delegate that matches
 * the first set flag. The delegates and flags are assigned by whoever builds the menu, as
 * ManageConnectionsMenuVM.Init does. Every property setter raises PropertyChanged, even when the
 * value does not change.
 */
using System.ComponentModel;
using System.Windows.Input;
using GalroLio.Client;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
    /// <summary>
    /// Manage connections popup menu item view model
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
    public class ManageConnectionsMenuItem: INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the bindable properties; ExecuteAction reads the flags directly
        /// rather than through the properties.
        /// </summary>
        private string m_header;
        private bool m_isStartNewConnection;
        private bool m_isSwitchRoles;
        private bool m_isSeparator;
        private bool m_isActivateConnectionWindow;
        private string m_connectionClientId;

        /// <summary>
        /// These delegate types are also used by ManageConnectionsMenuVM, which copies its own
        /// delegate fields into each item it creates.
        /// </summary>
        public delegate void StartNewConnectionHandler();
        /// <summary>
        /// Start new connection delegate
        /// </summary>
        public StartNewConnectionHandler StartNewConnection;

        public delegate void SwitchRolesHandler();
        /// <summary>
        /// Switch roles delegate
        /// </summary>
        public SwitchRolesHandler SwitchRoles;

        /// <summary>
        /// Receives the client id stored in ConnectionClientId, so one handler can serve every
        /// connection entry.
        /// </summary>
        public delegate void ActivateConnectionHandler(string clientId);
        /// <summary>
        /// Activate connection window delegate
        /// </summary>
        public ActivateConnectionHandler ActivateConnectionWindow;

        /// <summary>
        /// Menu item caption
        /// </summary>
        public string Header
        {
            get
            {
                return m_header;
            }
            set
            {
                m_header = value;
                OnPropertyChanged("Header");
            }
        }

        /// <summary>
        /// Start new connection indicator
        /// </summary>
        public bool IsStartNewConnection
        {
            get
            {
                return m_isStartNewConnection;
            }
            set
            {
                m_isStartNewConnection = value;
                OnPropertyChanged("IsStartNewConnection");
            }
        }

        /// <summary>
        /// Switch roles indicator
        /// </summary>
        public bool IsSwitchRoles
        {
            get
            {
                return m_isSwitchRoles;
            }
            set
            {
                m_isSwitchRoles = value;
                OnPropertyChanged("IsSwitchRoles");
            }
        }

        /// <summary>
        /// Separator indicator
        /// </summary>
        public bool IsSeparator
        {
            get
            {
                return m_isSeparator;
            }
            set
            {
                m_isSeparator = value;
                OnPropertyChanged("IsSeparator");
            }
        }

        /// <summary>
        /// Activate connection window indicator
        /// </summary>
        public bool IsActivateConnectionWindow
        {
            get
            {
                return m_isActivateConnectionWindow;
            }
            set
            {
                m_isActivateConnectionWindow = value;
                OnPropertyChanged("IsActivateConnectionWindow");
            }
        }

        /// <summary>
        /// Connection client id
        /// </summary>
        public string ConnectionClientId
        {
            get
            {
                return m_connectionClientId;
            }
            set
            {
                m_connectionClientId = value;
                OnPropertyChanged("ConnectionClientId");
            }
        }

        /// <summary>
        /// Action command
        /// </summary>
        public ICommand ActionCommand { get; protected set; }

        /// <summary>
        /// Main constructor
        /// </summary>
        public ManageConnectionsMenuItem()
        {
            // The command is created once per item; ExecuteAction does not read the parameter it
            // is given.
            ActionCommand = new CustomCommand(ExecuteAction);
        }

        /// <summary>
        /// Execute action command
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteAction(object parameter)
        {
            // Flags are checked in a fixed order, so only one action runs even if several are set.
            // For example, an item with both IsSwitchRoles and IsActivateConnectionWindow true
            // only calls SwitchRoles. A separator, or an item with no flag set, does nothing.
            if (m_isStartNewConnection)
            {
                // A missing delegate makes the click a no-op rather than throwing.
                if (StartNewConnection != null)
                {
                    StartNewConnection();
                }
            }
            else if (m_isSwitchRoles)
            {
                if (SwitchRoles != null)
                {
                    SwitchRoles();
                }
            }
            else if (m_isActivateConnectionWindow)
            {
                if (ActivateConnectionWindow != null)
                {
                    // Passes the id as stored; if ConnectionClientId was never set, the handler
                    // receives null.
                    ActivateConnectionWindow(m_connectionClientId);
                }
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Property changed handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify, that some property was updated
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, such as before the item is bound, the notification is skipped.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged Members
    }
}
