using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalroLio.Common;
using GalroLio.Server;
using LorvaTia.Controls;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	/// <summary>
	/// The incoming side of the home view model: the engine's server side (CoreServer) asks it to
	/// confirm partners and reports partners and banned logins; it opens the matching windows. Also the incoming-security dialog (public key).
	/// </summary>
	public partial class ConnectionControlVM
	{
		private CoreServer m_coreServer;
		private string m_serviceServerId;
		private IncomingConnectionWindow m_incomingConnectionWindow;
		private ICommand m_getPublicKeyCommand;
		private bool m_shutdownAppOnDisconnect;

		/// <summary>The chat panel of the incoming toolbar is open.</summary>
		public bool IsMeetingChatPanelExpanded { get; set; }

		/// <summary>The host's chat (App's), shown in the Chat panel of the incoming toolbar.</summary>
		public ChatControlVM IncomingChat { get; set; }

		/// <summary>Opens the incoming-security dialog (the lock picture of the home panel).</summary>
		public ICommand GetPublicKeyCommand
		{
			get { return m_getPublicKeyCommand ?? (m_getPublicKeyCommand = new CustomCommand(parameter => ShowGetPublicKeyDialog())); }
		}

		/// <summary>This machine's RSA public key for encrypted incoming sessions.</summary>
		public string ServerRsaPublicKeyBase64
		{
			get { return RaConfig.Instance.ServerConfig.RsaPublicKeyBase64; }
		}

		/// <summary>A new RSA key pair in the configuration.</summary>
		public void GenerateServerRsaParameters()
		{
			RaConfig.Instance.ServerConfig.GenerateRsaKeyPair();
			RaConfig.Instance.Save(true);
			OnPropertyChanged("ServerRsaPublicKeyBase64");
		}

		/// <summary>The name the security options page uses for the same job.</summary>
		public void GenerateServerStandaloneRsaParameters()
		{
			GenerateServerRsaParameters();
		}

		private void ShowGetPublicKeyDialog()
		{
			if (string.IsNullOrEmpty(ServerRsaPublicKeyBase64))
				GenerateServerRsaParameters();
			var dialog = new BaseDialog { UserControl = new GetPublicKeyControl { DataContext = new GetPublicKeyVM { ConnectionControlVM = this } } };
			dialog.Owner = Application.Current.MainWindow;
			dialog.ShowDialog();
		}

		/// <summary>Joins the engine's server side; its events open the incoming windows.</summary>
		public void AttachCoreServer(CoreServer coreServer)
		{
			m_coreServer = coreServer;
			coreServer.ConfirmIncomingConnection = ConfirmIncomingConnection;
			coreServer.IncomingConnectionsChanged += (s, e) => WpfInterop.InvokeOnUiThread(OnIncomingConnectionsChanged);
			coreServer.LoginsBanned += (s, e) => WpfInterop.InvokeOnUiThread(ShowLoginAttemptsInfo);
			coreServer.ExternalNotificationEvent += notification => new ExternalNotificationsVM().OnNotification(notification);
			coreServer.ClipboardTextReceived += text => WpfInterop.InvokeOnUiThread(() => ClipboardHelper.SetText(text));
			coreServer.ServerStateChanged += (s, e) => OnServerStateChanged();
			Task.Run(() => OnServerStateChanged());
		}

		/// <summary>The service reported this machine's state: the id shown is the service's.</summary>
		private void OnServerStateChanged()
		{
			m_serviceServerId = m_coreServer.GetServerId();
			OnPropertyChanged("ServerId");
		}

		/// <summary>Refuses while incoming connections are prevented; asks only when the options say to prompt.</summary>
		private bool ConfirmIncomingConnection(IncomingConnection connection, out string refusalMessage)
		{
			refusalMessage = null;
			var serverConfig = RaConfig.Instance.ServerConfig;
			if (serverConfig.PreventIncomingConnection || !serverConfig.ConfirmIncomingConnection)
				return !serverConfig.PreventIncomingConnection;
			InConnectionConfirmationVM vm = null;
			WpfInterop.InvokeOnUiThread(() =>
			{
				vm = new InConnectionConfirmationVM(connection);
				new BaseDialog { UserControl = new InConnectionConfirmationControl { DataContext = vm }, Topmost = true }.ShowDialog();
			});
			if (vm.DialogResult == true)
			{
				m_shutdownAppOnDisconnect |= vm.ShutdownAppOnDisconnect;
				refusalMessage = null;
				return true;
			}
			refusalMessage = vm.RefusalMessage;
			return false;
		}

		/// <summary>The toolbar window shows while partners are connected, one row each.</summary>
		private void OnIncomingConnectionsChanged()
		{
			var active = m_coreServer.GetIncomingConnectionsCopy().Any();
			RaPowerSaveBlockControl.OnIncomingConnectionsChange(active, !active);
			UpdateIncomingFileTransfers();
			if (m_incomingConnectionWindow == null)
			{
				if (!m_coreServer.GetIncomingConnectionsCopy().Any())
					return;
				m_incomingConnectionWindow = new IncomingConnectionWindow();
				m_incomingConnectionWindow.connectionsControl.ChatControl = new ChatControl { DataContext = IncomingChat };
				m_incomingConnectionWindow.Closed += (s, e) => { m_incomingConnectionWindow = null; IsMeetingChatPanelExpanded = false; };
				((IncomingConnectionWindowVM)m_incomingConnectionWindow.DataContext).ConnectionControlVM = this;
				m_incomingConnectionWindow.Show();
			}
			if (!((IncomingConnectionWindowVM)m_incomingConnectionWindow.DataContext).Refresh(m_coreServer))
			{
				m_incomingConnectionWindow.Close();
				if (m_shutdownAppOnDisconnect)
					Application.Current.Shutdown();
			}
		}

		/// <summary>Logins are banned: the dialog can lift the ban and renew the ID or the password.</summary>
		private void ShowLoginAttemptsInfo()
		{
			var vm = new LoginAttemptsInfoControlVM();
			new BaseDialog { UserControl = new LoginAttemptsInfoControl { DataContext = vm }, Owner = Application.Current.MainWindow }.ShowDialog();
			if (vm.DialogResult != true)
				return;
			var serverConfig = RaConfig.Instance.ServerConfig;
			serverConfig.Password.LoginAttempts.Unblock();
			if (vm.ResetId)
				serverConfig.GenerateNewId();
			if (vm.ResetPin)
				m_coreServer.ResetPassword();
			RaConfig.Instance.Save(true);
		}
	}
}
