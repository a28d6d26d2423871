using System;
using System.Windows;
using System.Windows.Input;
using GalroLio.Client;
using GalroLio.Common;
using LorvaTia.Controls;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	/// <summary>
	/// The home panel (MainControlQS in the home window): this computer's id and password from the
	/// configuration, the partner id box, Connect (a session through OutgoingConnectionStarters), the
	/// tile menu and the window's modal controls. Other files call the same class Hq and ShesClientWindowVM.
	/// </summary>
	public partial class ConnectionControlVM : DialogWindowVM, IModalControls, IOutConnectionEventsHandler
	{
		private const string ClsName = "ConnectionControlVM";

		private readonly OutgoingConnectionStarters m_starters;
		private bool m_isMenuOpen;

		/// <summary>The home panel of this process (the session windows reach the starters through it).</summary>
		public static ConnectionControlVM Instance { get; private set; }

		public ConnectionControlVM(OutgoingConnectionStarters starters)
		{
			Instance = this;
			m_starters = starters;
			ModalControls = new ModalControls(this);
			OutConnectionControlVM = new OutConnectionControlVM();
			OutConnectionControlVM.SetEventsHandler(this);
			ConnectCommand = new CustomCommand(parameter => ConnectToRemoteServer());
			OutgoingCommandLine = new OutgoingCommandLineControlVM { SysCmdApplication = SysCmdApplication.PwrShl };

			var serverConfig = RaConfig.Instance.ServerConfig;
			if (string.IsNullOrEmpty(serverConfig.Id) || string.IsNullOrEmpty(serverConfig.SessionPassword))
			{
				if (string.IsNullOrEmpty(serverConfig.Id))
					serverConfig.GenerateNewId();
				if (string.IsNullOrEmpty(serverConfig.SessionPassword))
					serverConfig.GenerateNewSessionPassword();
				RaConfig.Instance.Save();
			}
			// The id and password shown follow the configuration (renewed after banned logins, options saved, reloaded).
			RaConfig.Changed += (configSender, configChanges) => { OnPropertyChanged("ServerId"); OnPropertyChanged("ServerPassword"); };
			InvitationClient.Instance.StartAsInvitationClient += OnStartAsInvitationClient;
		}

		public override string Title { get { return RaConfigStatic.ProductDisplayName; } }

		public override ResizeMode ResizeMode { get { return ResizeMode.CanMinimize; } }

		public ModalControls ModalControls { get; private set; }

		public OutgoingConnectionStarters Starters { get { return m_starters; } }

		/// <summary>This computer's id as the partner types it: the service's, while it is reached.</summary>
		public string ServerId { get { return RaServerConfig.FormatId(m_serviceServerId ?? RaConfig.Instance.ServerConfig.Id); } }

		/// <summary>The password a partner needs to connect to this computer.</summary>
		public string ServerPassword { get { return RaConfig.Instance.ServerConfig.SessionPassword; } }

		public bool IsMenuOpen
		{
			get { return m_isMenuOpen; }
			set { m_isMenuOpen = value; OnPropertyChanged("IsMenuOpen"); }
		}

		public OutConnectionControlVM OutConnectionControlVM { get; private set; }

		public ICommand ConnectCommand { get; private set; }

		/// <summary>Connect to the partner's command line instead of the screen (and which one).</summary>
		public OutgoingCommandLineControlVM OutgoingCommandLine { get; private set; }

		/// <summary>Raised (on the UI thread) when an outgoing session started, changed state or ended.</summary>
		public event EventHandler OutgoingConnectionsChanged;

		public void OnOutgoingConnectionsChanged()
		{
			WpfInterop.InvokeOnUiThread(() =>
			{
				var handler = OutgoingConnectionsChanged;
				if (handler != null)
					handler(this, EventArgs.Empty);
			});
		}

		/// <summary>Connects to the id in the partner box; false when the id is not valid.</summary>
		public bool ConnectToRemoteServer()
		{
			return ConnectTo(RaServerConfig.ExtractIdFromFormattedString(OutConnectionControlVM.RemoteServerId), OwnerWindow);
		}

		/// <summary>Starts a session with the partner id after checking it; the id goes first in the recent partners.</summary>
		public bool ConnectTo(string remoteServerId, Window ownerWindow)
		{
			try
			{
				if (!ValidateRemoteServerId(remoteServerId, ownerWindow))
					return false;
				OutConnectionControlVM.AddRecentRemoteServer(remoteServerId);
				var connection = new OutgoingConnection();
				connection.ServerIdentity.ServerId = remoteServerId;
				connection.Unattended.CommandLineMode = OutgoingCommandLine.CommandLineMode;
				m_starters.StartNew(connection);
				return true;
			}
			catch (Exception ex)
			{
				LogHelper.LogInfo(string.Format("{0}.ConnectTo", ClsName), ex);
				return false;
			}
		}

		/// <summary>A partner id is nine digits and not this computer's own; otherwise the user is told.</summary>
		public bool ValidateRemoteServerId(string remoteServerId, Window ownerWindow)
		{
			var id = RaServerConfig.ExtractIdFromFormattedString(remoteServerId);
			if (RaConfig.Instance.ServerConfig.IsValidRemoteId(id))
				return true;
			var text = id == RaConfig.Instance.ServerConfig.Id ? Properties.Resources.strCantConnectToYourself : Properties.Resources.strInvalidRemoteServerId;
			if (ownerWindow != null)
				MessageBox.Show(ownerWindow, text, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
			else
				MessageBox.Show(text, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
			return false;
		}

		/// <summary>The "connect to remote computer" dialog (manage-connections menu of a session window).</summary>
		public void StartNewConnection(Window ownerWindow)
		{
			var vm = new NewOutConnectionVM { ValidateRemoteServerId = ValidateRemoteServerId };
			new BaseDialog { UserControl = new OutConnectionControl { DataContext = vm }, Owner = ownerWindow }.ShowDialog();
			if (vm.Confirmed && !vm.IsMeeting)
				ConnectTo(RaServerConfig.ExtractIdFromFormattedString(vm.OutConnectionControlVM.RemoteServerId), ownerWindow);
		}

		#region IOutConnectionEventsHandler

		public void Connect()
		{
			ConnectToRemoteServer();
		}

		public IModalControls GetModalControls()
		{
			return this;
		}

		public Window GetOwnerWindow()
		{
			return OwnerWindow;
		}

		#endregion
	}
}
