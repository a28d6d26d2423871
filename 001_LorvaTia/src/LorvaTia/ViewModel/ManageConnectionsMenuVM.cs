/*
 * Builds the item list for the manage-connections popup menu from the outgoing connections. Init
 * clears and refills one ObservableCollection in place and copies this view model's three delegate
 * fields into the items it creates. The delegates must therefore be assigned before Init is
 * called; reassigning them later does not reach existing items. Items appear in a fixed order:
 * start new connection, switch roles, then a separator and one entry per connection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalroLio.Client;
using GalroLio.Common;
using LorvaTia.Properties;

namespace LorvaTia.ViewModel
{
    /// <summary>
    /// Manage connections popup menu view model
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
    public class ManageConnectionsMenuVM : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Start new connection delegate
        /// </summary>
        public ManageConnectionsMenuItem.StartNewConnectionHandler StartNewConnection;

        /// <summary>
        /// Switch roles delegate
        /// </summary>
        public ManageConnectionsMenuItem.SwitchRolesHandler SwitchRoles;

        /// <summary>
        /// Activate connection window delegate
        /// </summary>
        public ManageConnectionsMenuItem.ActivateConnectionHandler ActivateConnectionWindow;

        /// <summary>
        /// Init reuses this instance, so bindings to it see Clear and Add as collection changes;
        /// the setter replaces the instance and notifies.
        /// </summary>
        private ObservableCollection<ManageConnectionsMenuItem> m_menuItemsSource = new ObservableCollection<ManageConnectionsMenuItem>();

        /// <summary>
        /// Menu items
        /// </summary>
        public ObservableCollection<ManageConnectionsMenuItem> MenuItemsSource
        {
            get
            {
                return m_menuItemsSource;
            }
            set
            {
                m_menuItemsSource = value;
                OnPropertyChanged("MenuItemsSource");
            }
        }

        /// <summary>
        /// Initialize menu items
        /// </summary>
        /// <param name="connections"></param>
        /// <param name="thisClientId"></param>
        /// <param name="newOutConnEnabled"></param>
        /// <param name="switchRolesEnabled"></param>
        public void Init(List<OutgoingConnection> connections, string thisClientId,
            bool newOutConnEnabled,
            bool switchRolesEnabled)
        {
            m_menuItemsSource.Clear();

            if (newOutConnEnabled)
            {
                m_menuItemsSource.Add(new ManageConnectionsMenuItem
                {
                    Header = Resources.strStartNewOutConnection,
                    IsStartNewConnection = true,
                    StartNewConnection = StartNewConnection
                });
            }

            // With no connection list, only the start-new entry remains, if it is enabled, and no
            // MenuItemsSource notification is raised.
            if (connections == null)
            {
                return;
            }

            if (switchRolesEnabled)
            {
                m_menuItemsSource.Add(new ManageConnectionsMenuItem
                {
                    Header = Resources.mnuSwitchRoles,
                    IsSwitchRoles = true,
                    SwitchRoles = SwitchRoles
                });
            }

            // With zero or one connection, the separator and connection entries are left out. For
            // example, one connection with both options enabled yields two items: start new and
            // switch roles.
            if (connections.Count <= 1)
            {
                // No need to display separator and active connections only
                OnPropertyChanged("MenuItemsSource");
                return;
            }

            m_menuItemsSource.Add(new ManageConnectionsMenuItem
            {
                IsSeparator = true
            });

            // Each connection adds one activate entry. With three connections and both options
            // enabled, the menu holds six items: start new, switch roles, the separator and three
            // connections.
            foreach (var connection in connections)
            {
                var header = connection.DisplayComputerName();
                // An empty or null thisClientId never matches, so no entry is marked. Otherwise,
                // the matching entry's header becomes the display name followed by the strThis
                // text in parentheses.
                if (!string.IsNullOrEmpty(thisClientId) && thisClientId == connection.ClientId)
                {
                    header = string.Format("{0} ({1})", header, Resources.strThis);
                }

                m_menuItemsSource.Add(new ManageConnectionsMenuItem
                {
                    Header = header,
                    IsActivateConnectionWindow = true,
                    ConnectionClientId = connection.ClientId,
                    ActivateConnectionWindow = ActivateConnectionWindow
                });
            }

            OnPropertyChanged("MenuItemsSource");
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Property changed handler
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify, that some property was updated
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged Members
    }
}
