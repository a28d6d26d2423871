/*
 * Mirrors the proxy part of the shared network configuration as a bindable object. Load copies
 * each value from RaConfig.Instance.NetworkConfig, and Save writes them back. Validation rules sit
 * in attributes: host and port are required only in manual mode, and the user name only when basic
 * auth is on. The stored password is never loaded. A placeholder marks that one exists, and Save
 * keeps the stored password while the placeholder is unchanged.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using GalroLio.Common;
using TorbeRo.Shared;
using LorvaTia.ViewModel.Attributes;
using Resource = LorvaTia.Properties.Resources;

namespace LorvaTia.ViewModel.Options
{

[System.Reflection.Obfuscation]
	public class ProxySettingsVM : INotifyPropertyChanged, IProxySettings
	{
		#region Event handling

		/// <summary>
		/// Starts as an empty delegate, so OnPropertyChanged can invoke it without a null check
		/// when nobody has subscribed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };
		
		/// <summary>
		/// Shown in place of a stored password; Save compares against it to tell whether the field
		/// was changed.
		/// </summary>
		private const string PseudoPassword = "::::::::";

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
		#region Private fields

		private ProxyServerConfigMode m_ProxyServerConfigMode;
		private string m_ProxyServerHost;
		private string m_ProxyServerPort;
		private bool m_proxyServerUseBasicAuth;
		private string m_proxyServerUserName;
		private string m_proxyServerPassword;
		#endregion

		#region Public properties

		public ProxyServerConfigMode ProxyServerConfigMode
		{
			get { return m_ProxyServerConfigMode; }
			set
			{
				m_ProxyServerConfigMode = value;
				OnPropertyChanged("ProxyServerConfigMode");
			}
		}

		/// <summary>
		/// Host is required only while the config mode is ConfiguredManually; in other modes an empty host
		/// passes validation.
		/// </summary>
		[RequiredDepend("ProxyServerConfigMode", ProxyServerConfigMode.ConfiguredManually,
			AllowEmptyStrings = false,
			ErrorMessageResourceType = typeof(Resource),
			ErrorMessageResourceName = "strAddressCannotBeEmpty")]
		public string ProxyServerHost
		{
			get { return m_ProxyServerHost; }
			set
			{
				m_ProxyServerHost = value;
				OnPropertyChanged("ProxyServerHost");
			}
		}

		/// <summary>
		/// Port is held as text. IntegerRange bounds it to 0 to 65535, and RequiredDepend demands a
		/// value only in ConfiguredManually mode.
		/// </summary>
		[IntegerRange(0, 65535, ErrorMessageResourceType = typeof(Resource), ErrorMessageResourceName = "strErrorPortRange")]
		[RequiredDepend("ProxyServerConfigMode", ProxyServerConfigMode.ConfiguredManually,
			AllowEmptyStrings = false,
			ErrorMessageResourceType = typeof(Resource),
			ErrorMessageResourceName = "strPortCannotBeEmpty")]
		public string ProxyServerPort
		{
			get { return m_ProxyServerPort; }
			set
			{
				m_ProxyServerPort = value;
				OnPropertyChanged("ProxyServerPort");
			}
		}

		public bool ProxyServerUseBasicAuth
		{
			get { return m_proxyServerUseBasicAuth; }
			set
			{
				m_proxyServerUseBasicAuth = value;
				OnPropertyChanged("ProxyServerUseBasicAuth");
			}
		}

		[RequiredDepend("ProxyServerUseBasicAuth", "True",
			AllowEmptyStrings = false,
			ErrorMessageResourceType = typeof(Resource),
			ErrorMessageResourceName = "strUserNameCannotBeEmpty")]
		public string ProxyServerUserName
		{
			get { return m_proxyServerUserName; }
			set
			{
				m_proxyServerUserName = value;
				OnPropertyChanged("ProxyServerUserName");
			}
		}

		/// <summary>
		/// Carries no validation attribute, so an empty password passes even with basic auth on.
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

		#region Public methods

		public void Load()
		{
			var networkConfig = RaConfig.Instance.NetworkConfig;

			ProxyServerConfigMode = networkConfig.ProxyServerConfigMode;
			ProxyServerHost = networkConfig.ProxyServerHost;
			ProxyServerPort = networkConfig.ProxyServerPort;
			ProxyServerUseBasicAuth = networkConfig.ProxyServerUseBasicAuth;
			ProxyServerUserName = networkConfig.ProxyServerUserName;
			// A stored password of any length appears as the placeholder, and a null or empty one
			// appears as empty.
			ProxyServerPassword = String.IsNullOrEmpty(networkConfig.ProxyServerPassword) ? String.Empty : PseudoPassword;
		}

		public void Save()
		{
			// Save only assigns the values and checks nothing itself; the OK command validates
			// before calling it.
			var networkConfig = RaConfig.Instance.NetworkConfig;

			networkConfig.ProxyServerConfigMode = ProxyServerConfigMode;
			networkConfig.ProxyServerHost = ProxyServerHost;
			networkConfig.ProxyServerPort = ProxyServerPort;
			networkConfig.ProxyServerUseBasicAuth = ProxyServerUseBasicAuth;
			networkConfig.ProxyServerUserName = ProxyServerUserName;

			// If the field still holds the placeholder, the stored password is kept. Any other
			// value, including empty, replaces it, so clearing the field removes the stored
			// password.
			if (ProxyServerPassword != PseudoPassword)
			{
				networkConfig.ProxyServerPassword = ProxyServerPassword;
			}
		}

		#endregion

		#region Construction

		public ProxySettingsVM()
		{
		}

		#endregion
	}
}
