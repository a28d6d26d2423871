/*
 * Holds the proxy settings as bindable properties, and each setter raises PropertyChanged with its
 * own name. Load copies the values from RaConfig.Instance.NetworkConfig and Save writes them back,
 * without persisting the configuration itself. The stored password is never copied in: Load shows
 * PseudoPassword when one exists, and Save keeps the stored password unless the field was changed.
 */
using GalroLio.Common;
using LorvaTia.Properties;
using LorvaTia.ViewModel.Attributes;
using System;
using System.ComponentModel;

namespace LorvaTia.ViewModel
{
    using Obfuscation = System.Reflection.ObfuscationAttribute;

    [Obfuscation(Feature = "properties renaming")]
    public class ProxySettingsVM : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Save treats this exact value as unchanged, so a password typed as these same eight
        /// characters is not written.
        /// </summary>
        private const string PseudoPassword = "::::::::";

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion


        #region ProxyServerHost
        private string m_ProxyServerHost;
        [RequiredDepend("ProxyServerConfigMode", "Manual", AllowEmptyStrings = false, ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "strAddressCannotBeEmpty")]
        public string ProxyServerHost
        {
            get { return m_ProxyServerHost; }
            set
            {
                m_ProxyServerHost = value;
                OnPropertyChanged("ProxyServerHost");
            }
        }
        #endregion

        #region ProxyServerPort
        private string m_ProxyServerPort;

        /// <summary>
        /// Stored as text and copied to and from the configuration unchanged; the Range attribute
        /// gives 0 and 65535 as its bounds, with strErrorPortRange as its message.
        /// </summary>
        [RequiredDepend("ProxyServerConfigMode", "Manual", AllowEmptyStrings = false, ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "strPortCannotBeEmpty")]
        [Range(0,65535,ErrorMessageResourceType = typeof(Resources),ErrorMessageResourceName = "strErrorPortRange")]
        public string ProxyServerPort
        {
            get
            {
                return m_ProxyServerPort;
            }
            set
            {
                m_ProxyServerPort = value;
                OnPropertyChanged("ProxyServerPort");
            }
        }
        #endregion

        #region proxyServerUseBasicAuth
        private bool m_proxyServerUseBasicAuth;

        public bool ProxyServerUseBasicAuth
        {
            get { return m_proxyServerUseBasicAuth; }
            set
            {
                m_proxyServerUseBasicAuth = value;
                OnPropertyChanged("ProxyServerUseBasicAuth");
            }
        }
        #endregion

        #region proxyServerUserName
        private string m_proxyServerUserName;
        [RequiredDepend("ProxyServerUseBasicAuth", "True",AllowEmptyStrings = false, ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "strUserNameCannotBeEmpty")]
        public string ProxyServerUserName
        {
            get { return m_proxyServerUserName; }
            set
            {
                m_proxyServerUserName = value;
                OnPropertyChanged("ProxyServerUserName");
            }
        }
        #endregion

        #region proxyServerPassword
        private string m_proxyServerPassword;
        /// <summary>
        /// Has no validation attribute; Save writes it to the configuration only when it differs
        /// from PseudoPassword.
        /// </summary>
        public string ProxyServerPassword
        {
            get { return m_proxyServerPassword; }
            set
            {
                 m_proxyServerPassword = value;
                OnPropertyChanged("ProxyServerPassword");
            }
        }
        #endregion

        #region ProxyServerConfigMode
        private ProxyServerConfigMode m_ProxyServerConfigMode;
        public ProxyServerConfigMode ProxyServerConfigMode
        {
            get { return m_ProxyServerConfigMode; }
            set
            {
                m_ProxyServerConfigMode = value;
                OnPropertyChanged("ProxyServerConfigMode");
            }
        }
        #endregion

        public void Load()
        {
            // Each setter raises PropertyChanged, so bound views refresh as the values arrive.
            RaNetworkConfig netRaConfig = RaConfig.Instance.NetworkConfig;
            ProxyServerConfigMode = netRaConfig.ProxyServerConfigMode;
            ProxyServerHost = netRaConfig.ProxyServerHost;
            ProxyServerPort = netRaConfig.ProxyServerPort;
            ProxyServerUseBasicAuth = netRaConfig.ProxyServerUseBasicAuth;
            ProxyServerUserName = netRaConfig.ProxyServerUserName;
            // A null or empty stored password gives an empty field, and any other password gives
            // PseudoPassword; for example, a stored "abc" shows as "::::::::".
            ProxyServerPassword = string.IsNullOrEmpty(netRaConfig.ProxyServerPassword) ? string.Empty : PseudoPassword;
           
        }

        public void Save()
        {
            // Writes only into the shared NetworkConfig object; no RaConfig.Instance.Save call is
            // made here.
            RaNetworkConfig netRaConfig = RaConfig.Instance.NetworkConfig;
            netRaConfig.ProxyServerConfigMode = ProxyServerConfigMode;
            netRaConfig.ProxyServerHost = ProxyServerHost;
            netRaConfig.ProxyServerPort = ProxyServerPort;
            netRaConfig.ProxyServerUseBasicAuth = ProxyServerUseBasicAuth;
            netRaConfig.ProxyServerUserName = ProxyServerUserName;
            // An untouched field leaves the stored password as it is, while a field cleared from
            // "::::::::" to "" writes an empty string and removes the stored password.
            if (ProxyServerPassword != PseudoPassword)
                netRaConfig.ProxyServerPassword = ProxyServerPassword;
        }
    }
}
