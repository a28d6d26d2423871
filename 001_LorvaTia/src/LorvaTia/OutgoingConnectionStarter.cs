/*
 * Drives one outgoing remote-desktop session. Start, run through WpfHelper.InvokeMethod, creates
 * the viewer window and takes its view model. It connects a new CoreClient to the connection, with
 * the view model as display and this object as events handler, then shows the window. Closing the
 * window detaches the display, disconnects, clears the window references and raises
 * TerminateEventHandler with this starter's id, which the owning collection uses to drop it.
 * Core-client callbacks are passed on as events, and clipboard and chat text goes out through the
 * same core client.
 */
using RemoteDesktopWindow = LorvaTia.MainWindow;
using System;
using System.Windows;
using GalroLio.Client;
using GalroLio.Common;
using GalroLio.FileTransfer;
using LorvaTia.ViewModel;
using TorbeRo.Shared;

namespace LorvaTia
{
	/// <summary>
	/// Carries the id of the starter that ended, so a listener can remove that starter from a
	/// collection keyed by the id.
	/// </summary>
	internal class OutgoingConnectionTerminateEventArgs : EventArgs
	{
		public Guid Id { get; private set; }

		public OutgoingConnectionTerminateEventArgs(Guid id) { Id = id; }
	}

	internal class OutgoingConnectionStarter : ICoreClientEventsHandler, IFileTransferEventsHandlerBase
	{
		private const string ClsName = "OutgoingConnectionStarter";

		/// <summary>
		/// Set once per starter. It is the key in OutgoingConnectionStarters and the id reported on
		/// termination.
		/// </summary>
		private readonly Guid m_id = Guid.NewGuid();
		public Guid Id { get { return m_id; } }

		private readonly OutgoingConnection m_outgoingConnection;

		private ICoreClientControl m_coreClient;
		/// <summary>
		/// Set in Start. Closing the window sets the window and view model back to null, while the
		/// core client stays assigned.
		/// </summary>
		private RemoteDesktopWindow m_remoteDesktopWindow;
		private RemoteDesktopWindowVM m_remoteDesktopWindowVm;

		internal event EventHandler StateChangedEventHandler;

		internal event OutgoingConnectionTerminateEventHandler TerminateEventHandler;

		internal event ChatDataEventHandler ChatDataEventHandler;

		internal event ShowChatRequestEventHandler ShowChatRequestEventHandler;

		internal OutgoingConnectionStarter(OutgoingConnection outgoingConnection)
		{
			m_outgoingConnection = outgoingConnection;
		}

		internal void Start()
		{
			try
			{
				WpfHelper.InvokeMethod(() =>
				{
					Logger.Info($"Client started: remoteServerId={m_outgoingConnection.ServerIdentity.ServerId}");

					m_remoteDesktopWindow = new RemoteDesktopWindow();
					// The window supplies its own view model as DataContext, and the cast requires
					// it to be a RemoteDesktopWindowVM.
					m_remoteDesktopWindowVm = (RemoteDesktopWindowVM)m_remoteDesktopWindow.DataContext;

					m_coreClient = new CoreClient();
					// Connection, display and events handler are all set before Connect, so events
					// raised while connecting already reach the view model and this object.
					m_coreClient.SetConnection(m_outgoingConnection);
					m_coreClient.SetDisplayClient(m_remoteDesktopWindowVm);
					m_coreClient.SetEventsHandler(this);
					m_coreClient.Connect();

					// The display is detached before Disconnect, so the core client keeps no
					// reference to the closing window's view model. The references are cleared
					// before termination is reported, so later file-transfer callbacks see no view
					// model.
					m_remoteDesktopWindow.Closed += (sender, args) =>
					{
						m_coreClient.SetDisplayClient(null);
						m_coreClient.Disconnect();

						m_remoteDesktopWindowVm = null;
						m_remoteDesktopWindow = null;
						if(TerminateEventHandler != null)
							TerminateEventHandler(this, new OutgoingConnectionTerminateEventArgs(m_id));
					};

					((RemoteDesktopWindowVM)m_remoteDesktopWindow.DataContext).ShowChatRequestEventHandler += ShowChatRequestEventHandler;
					m_remoteDesktopWindow.Show();
				});
			}
			catch (Exception ex)
			{
				Logger.Error($"{ClsName}.{nameof(Start)}", ex);
			}
		}

		internal void ActivateWindow()
		{
			// Does nothing before Start has built the window or after the window has closed.
			if (m_remoteDesktopWindow != null)
			{
				WpfHelper.InvokeMethod(() =>
				{
					// A minimized window is restored first, so the activated window is visible to
					// the user.
					if(m_remoteDesktopWindow.WindowState == WindowState.Minimized)
						m_remoteDesktopWindow.WindowState = WindowState.Normal;
					m_remoteDesktopWindow.Activate();
				});
			}
		}

		/// <summary>
		/// Closes the window, which runs the Closed handler; without a window (gone, or Start failed)
		/// it reports the termination itself, so the owner drops this starter.
		/// </summary>
		internal void Terminate()
		{
			if (m_remoteDesktopWindow != null)
			{
				WpfHelper.InvokeMethod(() =>
				{
					m_remoteDesktopWindow.Close();
				});
			}
			else if (TerminateEventHandler != null)
				TerminateEventHandler(this, new OutgoingConnectionTerminateEventArgs(m_id));
		}

		internal OutgoingConnection GetOutgoingConnection()
		{
			return m_outgoingConnection;
		}

		#region [  ICoreClientEventsHandler implementation  ]

		/// <summary>
		/// Passes no state along; listeners read the connection's State themselves.
		/// </summary>
		public void OnConnectionStateChanged()
		{
			if(StateChangedEventHandler != null)
				StateChangedEventHandler(this, EventArgs.Empty);
		}

		public void OnChatData(RaChatMessage message)
		{
			if(ChatDataEventHandler != null)
				ChatDataEventHandler(this, new ChatDataEventArgs{ChatMessage = message});
		}

		/// <summary>
		/// These need Start to have run, because m_coreClient stays null until then.
		/// </summary>
		public void SendClipboardText(string clipboardText) { m_coreClient.SendClipboardText(clipboardText); }

		public void SendChatText(string text) { m_coreClient.SendChatText(text); }

		public void SendChatTypeNotification(bool started) { m_coreClient.SendChatTypeNotification(started); }

		#endregion

		#region [  FileTransfer events handlers  ]

		/// <summary>
		/// Both file-transfer handlers need the view model and its file-transfer UI; without them (the
		/// window closed) a request is refused and a reject goes nowhere.
		/// </summary>
		public bool OnFileTransferRequest(string clientId, string remoteUserInfo, Guid taskId, FileTransferEnums.TaskCommand taskCommand)
		{
			// The field is read once into a local, so a close on another thread cannot clear it
			// between the null check and the call.
			var vm = m_remoteDesktopWindowVm;
			return vm != null && vm.FileTransferUi != null && vm.FileTransferUi.OnRequest(clientId, remoteUserInfo, taskId, taskCommand, false);
		}

		public void OnFileTransferReject(string clientId, string remoteUserInfo, Guid taskId, FileTransferEnums.TaskCommand taskCommand)
		{
			var vm = m_remoteDesktopWindowVm;
			if (vm != null && vm.FileTransferUi != null)
				vm.FileTransferUi.OnReject(clientId, remoteUserInfo, taskId, taskCommand);
		}
		#endregion
	}
}
