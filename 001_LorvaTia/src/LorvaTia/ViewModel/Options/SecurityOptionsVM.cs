using System.ComponentModel;
using System.Linq;
using GalroLio.Common;
using LorvaTia.Controls.Options;

namespace LorvaTia.ViewModel.Options
{
	/// <summary>
	/// Data of the Security options page (incoming connections, unattended and command-line access,
	/// custom password, 2FA, join-session mode, disconnect when inactive); property names are the
	/// RaConfig.OptionName_* names the page reacts to.
	/// </summary>
	public class SecurityOptionsVM : INotifyPropertyChanged, IProxySettings
	{
		private bool m_preventInConnection, m_unattendedAccessEnabled, m_commandLineAccessEnabled;
		private bool m_customPasswordsEnabled, m_customPasswordActsAsPin, m_twoFaEnabled;
		private bool m_loadedPreventInConnection;
		private string m_firstCustomPassword, m_changeCustomPasswordCommandText;
		private JoinSessionModeItem m_joinSessionModeItem;

		public event PropertyChangedEventHandler PropertyChanged;

		private void Set<T>(ref T field, T value, string name)
		{
			field = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		public bool PreventInConnection { get { return m_preventInConnection; } set { Set(ref m_preventInConnection, value, "PreventInConnection"); } }
		public bool UnattendedAccessEnabled { get { return m_unattendedAccessEnabled; } set { Set(ref m_unattendedAccessEnabled, value, "UnattendedAccessEnabled"); } }
		public bool CommandLineAccessEnabled { get { return m_commandLineAccessEnabled; } set { Set(ref m_commandLineAccessEnabled, value, "CommandLineAccessEnabled"); } }
		public bool CustomPasswordsEnabled { get { return m_customPasswordsEnabled; } set { Set(ref m_customPasswordsEnabled, value, "CustomPasswordsEnabled"); } }
		public bool CustomPasswordActsAsPin { get { return m_customPasswordActsAsPin; } set { Set(ref m_customPasswordActsAsPin, value, "CustomPasswordActsAsPin"); } }
		public bool TwoFaEnabled { get { return m_twoFaEnabled; } set { Set(ref m_twoFaEnabled, value, "TwoFaEnabled"); } }

		/// <summary>A newly set custom password (null: keep the stored one).</summary>
		public string FirstCustomPassword { get { return m_firstCustomPassword; } set { Set(ref m_firstCustomPassword, value, "FirstCustomPassword"); } }
		public string ChangeCustomPasswordCommandText { get { return m_changeCustomPasswordCommandText; } set { Set(ref m_changeCustomPasswordCommandText, value, "ChangeCustomPasswordCommandText"); } }
		public JoinSessionModeItem JoinSessionModeItem { get { return m_joinSessionModeItem; } set { Set(ref m_joinSessionModeItem, value, "JoinSessionModeItem"); } }
		public JoinSessionModeItem[] JoinSessionModes { get; } =
		{
			new JoinSessionModeItem("Ask", JoinSessionMode.Ask),
			new JoinSessionModeItem("Join with the custom password", JoinSessionMode.Join),
			new JoinSessionModeItem("View only", JoinSessionMode.View)
		};

		private readonly InactivityOptionsVM m_inactivityOptions = new InactivityOptionsVM();
		private object m_disconnectIfInactiveControl;

		/// <summary>The inactivity part of the page: its own control over this page's inactivity options, made when first read.</summary>
		public object DisconnectIfInactiveControl
		{
			get { return m_disconnectIfInactiveControl ?? (m_disconnectIfInactiveControl = new InactivityOptionsControl { DataContext = m_inactivityOptions }); }
		}

		public void Load()
		{
			var server = RaConfig.Instance.ServerConfig;
			PreventInConnection = m_loadedPreventInConnection = server.PreventIncomingConnection;
			UnattendedAccessEnabled = server.UnattendedAccessEnabled;
			CommandLineAccessEnabled = server.CommandLineAccessEnabled;
			CustomPasswordsEnabled = server.CustomPasswords.IsSet;
			CustomPasswordActsAsPin = server.CustomPasswordActsAsPin;
			TwoFaEnabled = server.TwoFa.Enabled;
			JoinSessionModeItem = JoinSessionModes.First(m => m.Mode == server.JoinSessionMode);
			ChangeCustomPasswordCommandText = CustomPasswordsEnabled ? "Change password" : "Set password";
			m_inactivityOptions.Load();
			m_inactivityOptions.ControlEnabled = UnattendedAccessEnabled;
		}

		public void Save()
		{
			var server = RaConfig.Instance.ServerConfig;
			// Written only when changed here: the General page, saved before this one, shows the same option.
			if (PreventInConnection != m_loadedPreventInConnection)
				server.PreventIncomingConnection = PreventInConnection;
			server.UnattendedAccessEnabled = UnattendedAccessEnabled;
			server.CommandLineAccessEnabled = CommandLineAccessEnabled;
			if (!CustomPasswordsEnabled)
				server.CustomPasswords.Hashes.Clear();
			else if (!string.IsNullOrEmpty(FirstCustomPassword))
				server.CustomPasswords.Hashes = new System.Collections.Generic.List<string> { RaCustomPasswords.Hash(FirstCustomPassword) };
			server.CustomPasswordActsAsPin = CustomPasswordActsAsPin;
			server.TwoFa.Enabled = TwoFaEnabled;
			server.JoinSessionMode = JoinSessionModeItem.Mode;
			m_inactivityOptions.Save();
		}
	}
}
