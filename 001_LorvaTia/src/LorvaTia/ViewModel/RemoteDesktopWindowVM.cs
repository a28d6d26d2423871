using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalroLio.Client;
using GalroLio.Common;
using GalroLio.FileTransfer;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	/// <summary>One picture of the partner's screen (one per monitor shown in the window).</summary>
	public class RemoteImage
	{
		public int MonitorIndex { get; set; }
		public double ImageWidth { get; set; }
		public double ImageHeight { get; set; }
		public ImageSource ImageSource { get; set; }
	}

	/// <summary>
	/// The view model of the session window (MainWindow, which OutgoingConnectionStarter creates under
	/// the name RemoteDesktopWindow). The engine attaches its connection as display client. Other files
	/// call this one class RemoteDesktopWindowViewModel, RemoteDesktopWindowVMBase and MainWindowVM.
	/// </summary>
	public class RemoteDesktopWindowVM : DialogWindowVM, IDisplayClient, IUnattendedDisplayClient, IModalControls
	{
		private const string ClsName = "RemoteDesktopWindowVM";

		private OutgoingConnection m_connection;
		/// <summary>The engine's requests to the partner (command line, disconnect mode, monitors).</summary>
		public IClientEventsHandler m_eventsHandler;
		private readonly List<RemoteDesktopSubWindowItem> m_subWindows = new List<RemoteDesktopSubWindowItem>();
		private string m_monitorsMenuTitle;

		public event ShowChatRequestEventHandler ShowChatRequestEventHandler;

		public RemoteDesktopWindowVM()
		{
			ModalControls = new ModalControls(this);
			Images = new ObservableCollection<RemoteImage>();
			Monitors = new ObservableCollection<MonitorParameters>();
			Participants = new AlienConnectionInfoVMCollection();
			ImageIndexWithMouse = -1;
			AudioDevices = new AudioDevicesVM();
			ManageConnectionsMenu = new ManageConnectionsMenuVM
			{
				StartNewConnection = () => ConnectionControlVM.Instance.StartNewConnection(OwnerWindow),
				ActivateConnectionWindow = clientId => ConnectionControlVM.Instance.Starters.ActivateWindow(clientId)
			};
			CommandLine = new OutgoingCommandLineVM(this);
			SelectMonitorCommand = new CustomCommand(parameter => SelectMonitor(parameter as MonitorParameters));
			ShowChatCommand = new CustomCommand(parameter => { var handler = ShowChatRequestEventHandler; if (handler != null) handler(this, EventArgs.Empty); });
			DisconnectCommand = new CustomCommand(parameter => { if (OwnerWindow != null) OwnerWindow.Close(); });
			UnattendedAccessDisconnect = new UnattendedAccessDisconnectUi(this);
			UnattendedAccessDisconnectModeCommand = new CustomCommand(parameter => UnattendedAccessDisconnect.SetModeDialog(false));
		}

		public override string Title
		{
			get
			{
				return m_connection == null ? RaConfigStatic.ProductDisplayName
					: string.Format("{0} - {1} ({2})", RaServerConfig.FormatId(m_connection.ServerIdentity.ServerId), RaConfigStatic.ProductDisplayName, m_connection.State);
			}
		}

		public override ResizeMode ResizeMode { get { return ResizeMode.CanResize; } }
		public override SizeToContent SizeToContent { get { return SizeToContent.Manual; } }

		public ModalControls ModalControls { get; private set; }

		/// <summary>The file-transfer UI of this session (set by the file-transfer part; null answers every request with no).</summary>
		public IFileTransferUi FileTransferUi { get; set; }

		public ObservableCollection<RemoteImage> Images { get; private set; }
		public int ImageIndexWithMouse { get; set; }

		public ObservableCollection<MonitorParameters> Monitors { get; private set; }
		public string MonitorsMenuTitle { get { return m_monitorsMenuTitle; } private set { m_monitorsMenuTitle = value; OnPropertyChanged("MonitorsMenuTitle"); } }
		public ICommand SelectMonitorCommand { get; private set; }

		/// <summary>The other viewers of the partner's screen.</summary>
		public AlienConnectionInfoVMCollection Participants { get; private set; }

		public AudioDevicesVM AudioDevices { get; private set; }

		/// <summary>Volume of the partner's sound (0 to 100).</summary>
		public int Volume
		{
			get { return RaAudio.Instance.Volume; }
			set { RaAudio.Instance.Volume = value; OnPropertyChanged("Volume"); }
		}

		public bool Muted
		{
			get { return RaAudio.Instance.Muted; }
			set { RaAudio.Instance.Muted = value; OnPropertyChanged("Muted"); }
		}

		public ManageConnectionsMenuVM ManageConnectionsMenu { get; private set; }

		public OutgoingCommandLineVM CommandLine { get; private set; }

		/// <summary>The command line is shown instead of the screen in a command-line session.</summary>
		public Visibility CommandLineVisibility
		{
			get { return m_connection != null && m_connection.Unattended.CommandLineMode.IsSet ? Visibility.Visible : Visibility.Collapsed; }
		}

		public ICommand ShowChatCommand { get; private set; }
		public ICommand DisconnectCommand { get; private set; }

		/// <summary>The mode for the partner's session when this unattended session ends (main menu).</summary>
		public UnattendedAccessDisconnectUi UnattendedAccessDisconnect { get; private set; }
		public ICommand UnattendedAccessDisconnectModeCommand { get; private set; }

		public OutgoingConnection GetOutgoingConnection() { return m_connection; }
		public IClientEventsHandler GetEventsHandler() { return m_eventsHandler; }
		public Window GetOwnerWindow() { return OwnerWindow; }
		public int GetAlienConnectionsCount() { return Participants.Count; }

		#region IDisplayClient

		public void Attach(OutgoingConnection connection, IClientEventsHandler eventsHandler)
		{
			m_connection = connection;
			m_eventsHandler = eventsHandler;
			m_clientEventsHandler = eventsHandler.ClientEventsHandler;
			m_clientEventsHandler.AlienConnectionsChanged += OnAlienConnectionsChanged;
			FileTransferUi = SessionFileTransferOwner.CreateUi(this, connection);
			if (ConnectionControlVM.Instance != null)
				ConnectionControlVM.Instance.OutgoingConnectionsChanged += OnOutgoingConnectionsChanged;
			OnConnectionStateChanged();
		}

		public void OnConnectionStateChanged()
		{
			WpfInterop.InvokeOnUiThread(() =>
			{
				try
				{
					OnPropertyChanged("Title");
					OnPropertyChanged("CommandLineVisibility");
					CommandLine.SetLayout();
					UpdateMonitors();
					UnattendedAccessDisconnect.EvalChangeModeEnabled();
				}
				catch (Exception ex)
				{
					LogHelper.LogInfo(string.Format("{0}.OnConnectionStateChanged", ClsName), ex);
				}
			});
		}

		#endregion

		#region IUnattendedDisplayClient

		/// <summary>What the unattended partner asks for now; the window shows that step's screen.</summary>
		public UnattendedLoginStep LoginStep { get; private set; }
		/// <summary>The partner's sessions to choose from (session screen) and the one preselected.</summary>
		public IList<string> LoginSessions { get; private set; }
		public int LoginSessionIndex { get; private set; }

		public void OnLoginRequest(UnattendedLoginStep step, IList<string> sessions, int selectedIndex)
		{
			WpfInterop.InvokeOnUiThread(() =>
			{
				LoginSessions = sessions.ToList();
				LoginSessionIndex = selectedIndex;
				LoginStep = step;
				OnPropertyChanged("LoginStep");
			});
		}

		public void OnCommandLineResponse(string response)
		{
			CommandLine.SetCommandLineResponse(response);
		}

		/// <summary>The user answered the step shown: the chosen session and the text typed go to the partner.</summary>
		public void SendLoginAnswer(int sessionIndex, string text)
		{
			LoginStep = UnattendedLoginStep.None;
			OnPropertyChanged("LoginStep");
			var handler = m_eventsHandler as IUnattendedLoginHandler;
			if (handler != null)
				handler.SendLoginAnswer(sessionIndex, text);
		}

		#endregion

		private void OnOutgoingConnectionsChanged(object sender, EventArgs e)
		{
			var connections = ConnectionControlVM.Instance.Starters.GetOutgoingConnections(false);
			ManageConnectionsMenu.Init(connections, m_connection == null ? null : m_connection.ClientId, true, false);
		}

		#region Monitors

		private void UpdateMonitors()
		{
			var screenConfig = m_connection == null ? null : m_connection.ScreenConfig;
			string title;
			var monitors = MonitorsList.Create(screenConfig, false, true, false, null, out title);
			Monitors.Clear();
			foreach (var monitor in monitors)
				Monitors.Add(monitor);
			MonitorsMenuTitle = title;
			UpdateImages(screenConfig);
		}

		/// <summary>One picture per monitor shown here; in the separate-windows mode the other monitors go to extra windows.</summary>
		private void UpdateImages(ScreenConfig screenConfig)
		{
			var active = screenConfig == null || screenConfig.ActiveMonitors.Count == 0 ? new List<int> { 0 } : screenConfig.GetActiveMonitorIndexes();
			var separate = screenConfig != null && screenConfig.MultiMonitorMode == MultiMonitorMode.ShowEveryMonitorInSeparateWindow && active.Count > 1;
			var here = separate ? active.Take(1).ToList() : active;
			if (!Images.Select(image => image.MonitorIndex).SequenceEqual(here))
			{
				Images.Clear();
				foreach (var index in here)
					Images.Add(new RemoteImage { MonitorIndex = index });
			}

			CloseSubWindows();
			if (separate)
			{
				foreach (var index in active.Skip(1))
				{
					var item = new RemoteDesktopSubWindowItem();
					item.Show(index, this);
					m_subWindows.Add(item);
				}
			}
		}

		/// <summary>
		/// The mouse moved over the window: find the picture under it, map the point onto that
		/// monitor of the partner (MousePositionCorrector) and send it.
		/// </summary>
		public void OnMouseMove(Point screenPoint, Point windowPoint, double scaleFactorX, double scaleFactorY)
		{
			if (m_eventsHandler == null || OwnerWindow == null)
				return;
			new MousePositionCorrector(this, scaleFactorX, scaleFactorY).ResolveImageIndex(screenPoint);
			if (ImageIndexWithMouse < 0)
				return;
			var corrector = new MousePositionCorrector(this, scaleFactorX, scaleFactorY);
			var x = (int)((windowPoint.X * scaleFactorX - corrector.XDelta) * corrector.XCoeff);
			var y = (int)((windowPoint.Y * scaleFactorY - corrector.YDelta) * corrector.YCoeff);
			m_eventsHandler.SendMousePosition(Images[ImageIndexWithMouse].MonitorIndex, x, y);
		}

		private void SelectMonitor(MonitorParameters monitor)
		{
			if (monitor == null || m_eventsHandler == null)
				return;
			if (monitor.MultiMonitorMode.HasValue)
				m_eventsHandler.SetMultiMonitorMode(monitor.MultiMonitorMode.Value);
			else if (!monitor.IsVddCommand)
				m_eventsHandler.SelectMonitor(monitor.Index);
		}

		private void CloseSubWindows()
		{
			foreach (var item in m_subWindows)
				item.Close();
			m_subWindows.Clear();
		}

		#endregion

		private ClientEventsHandler m_clientEventsHandler;

		/// <summary>The host reported its other partners: one row each (control, hear/speak, disconnect).</summary>
		private void OnAlienConnectionsChanged(object sender, EventArgs e)
		{
			WpfInterop.InvokeOnUiThread(() =>
			{
				Participants.Clear();
				Participants.AddRange(m_clientEventsHandler.GetAlienConnectionsCopy().Select(c => new AlienConnectionInfoVM(c, m_clientEventsHandler)));
				UnattendedAccessDisconnect.EvalChangeModeEnabled();
			});
		}

		#region Window events

		/// <summary>The window is closing: an unattended session may first ask what happens to the partner's session.</summary>
		public override void Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (m_connection != null)
				UnattendedAccessDisconnect.OnClosing();
			base.Closing(sender, e);
		}

		/// <summary>The window closed: its extra windows and device subscriptions end with it.</summary>
		public new void Closed(object sender, EventArgs e)
		{
			CloseSubWindows();
			AudioDevices.Terminate();
			if (m_clientEventsHandler != null)
				m_clientEventsHandler.AlienConnectionsChanged -= OnAlienConnectionsChanged;
			if (FileTransferUi is FileTransferUiBase)
				((FileTransferUiBase)FileTransferUi).OnCloseConnection();
			if (ConnectionControlVM.Instance != null)
				ConnectionControlVM.Instance.OutgoingConnectionsChanged -= OnOutgoingConnectionsChanged;
			OnClosed();
		}

		#endregion
	}
}
