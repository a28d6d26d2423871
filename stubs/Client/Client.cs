// Stands in for the remote-desktop engine's client (GalroLio.Client: CoreClient, OutgoingConnection
// and the events handler it calls back). Plain: Connect and Disconnect move the connection through
// its states and report each change; chat and clipboard text go to the listeners of this process
// (Relayed), as the engine would send them to the partner. A partner that the unattended-access relay
// knows is reached through it (RelayViewer.cs). No screen, input or sound work.
using System;
using GalroLio.Common;

namespace GalroLio.Client
{
    public interface ICoreClientEventsHandler
    {
        void OnConnectionStateChanged();
        void OnChatData(RaChatMessage message);
    }

    /// <summary>What the engine hands to the window that shows a session (its display client).</summary>
    public interface IDisplayClient
    {
        void Attach(OutgoingConnection connection, IClientEventsHandler eventsHandler);
        void OnConnectionStateChanged();
    }

    /// <summary>Requests the session window sends to the partner through the engine.</summary>
    public interface IClientEventsHandler
    {
        void SendCommandLineMessageToOtherPeer(string command);
        void SendCommandLineCancelOperationMessageToOtherPeer();
        void UnattendedAccessDisconnectModeChanged(RaUnattendedAccessDisconnectConfig config);
        void SelectMonitor(int index);
        void SetMultiMonitorMode(MultiMonitorMode mode);
        void SendMousePosition(int monitorIndex, int x, int y);
        /// <summary>The other partners of this session, as the host reports them.</summary>
        ClientEventsHandler ClientEventsHandler { get; }
    }

    public interface ICoreClientControl
    {
        void SetConnection(OutgoingConnection connection);
        void SetDisplayClient(object displayClient);
        void SetEventsHandler(ICoreClientEventsHandler handler);
        void Connect();
        void Disconnect();
        void SendClipboardText(string text);
        void SendChatText(string text);
        void SendChatTypeNotification(bool started);
    }

    public partial class CoreClient : ICoreClientControl, IClientEventsHandler
    {
        private OutgoingConnection m_connection;
        private ICoreClientEventsHandler m_handler;

        /// <summary>What the client sent to its partner: (server id, kind "chat"/"clipboard", text).</summary>
        public static event Action<string, string, string> Relayed;

        public object DisplayClient { get; private set; }

        public ClientEventsHandler ClientEventsHandler { get; } = new ClientEventsHandler();

        public void SetConnection(OutgoingConnection connection) => m_connection = connection;
        public void SetDisplayClient(object displayClient)
        {
            DisplayClient = displayClient;
            (displayClient as IDisplayClient)?.Attach(m_connection, this);
        }
        public void SetEventsHandler(ICoreClientEventsHandler handler) => m_handler = handler;

        public void Connect()
        {
            SetState(SioState.Connecting);
            if (!ConnectThroughRelay())
                SetState(SioState.Active);
        }

        public void Disconnect()
        {
            m_relay?.Close();
            SetState(SioState.Disconnected);
        }

        public void SendClipboardText(string text) => Relayed?.Invoke(m_connection.ServerIdentity.ServerId, "clipboard", text);

        public void SendChatText(string text) => Relayed?.Invoke(m_connection.ServerIdentity.ServerId, "chat", text);

        /// <summary>The user started (true) or stopped typing in the chat with the partner.</summary>
        public void SendChatTypeNotification(bool started) => Relayed?.Invoke(m_connection.ServerIdentity.ServerId, "typing", started.ToString());

        /// <summary>The partner asks to send or receive files; the events handler asks the user.</summary>
        public bool ReceiveFileTransferRequest(string remoteUserInfo, Guid taskId, GalroLio.FileTransfer.FileTransferEnums.TaskCommand command) =>
            m_handler is GalroLio.FileTransfer.IFileTransferEventsHandlerBase handler && handler.OnFileTransferRequest(m_connection.ClientId, remoteUserInfo, taskId, command);

        /// <summary>The partner refused a transfer this side asked for.</summary>
        public void ReceiveFileTransferReject(string remoteUserInfo, Guid taskId, GalroLio.FileTransfer.FileTransferEnums.TaskCommand command) =>
            (m_handler as GalroLio.FileTransfer.IFileTransferEventsHandlerBase)?.OnFileTransferReject(m_connection.ClientId, remoteUserInfo, taskId, command);

        /// <summary>A chat message from the partner, handed to the events handler.</summary>
        public void ReceiveChat(string text) => m_handler?.OnChatData(new RaChatMessage { ServerId = m_connection.ServerIdentity.ServerId, Text = text });

        public void SendCommandLineMessageToOtherPeer(string command)
        {
            if (m_relay != null)
                m_relay.SendCommand(command);
            else
                Relayed?.Invoke(m_connection.ServerIdentity.ServerId, "command", command);
        }

        public void SendCommandLineCancelOperationMessageToOtherPeer()
        {
            if (m_relay != null)
                m_relay.SendCancel();
            else
                Relayed?.Invoke(m_connection.ServerIdentity.ServerId, "cancel", null);
        }

        public void UnattendedAccessDisconnectModeChanged(RaUnattendedAccessDisconnectConfig config) => Relayed?.Invoke(m_connection.ServerIdentity.ServerId, "disconnect-mode", config.Mode.ToString());

        public void SelectMonitor(int index)
        {
            m_connection.ScreenConfig.SelectMonitor(index);
            (DisplayClient as IDisplayClient)?.OnConnectionStateChanged();
        }

        public void SetMultiMonitorMode(MultiMonitorMode mode)
        {
            m_connection.ScreenConfig.MultiMonitorMode = mode;
            m_connection.ScreenConfig.SelectAllMonitors();
            (DisplayClient as IDisplayClient)?.OnConnectionStateChanged();
        }

        public void SendMousePosition(int monitorIndex, int x, int y) => Relayed?.Invoke(m_connection.ServerIdentity.ServerId, "mouse", string.Format("{0}:{1},{2}", monitorIndex, x, y));

        private void SetState(SioState state)
        {
            m_connection.State = state;
            m_handler?.OnConnectionStateChanged();
            (DisplayClient as IDisplayClient)?.OnConnectionStateChanged();
        }
    }

    public class OutgoingConnection
    {
        public OutgoingServerIdentity ServerIdentity { get; set; } = new OutgoingServerIdentity();
        public string ClientId { get; set; } = Guid.NewGuid().ToString("N");
        public string ComputerName { get; set; }
        public SioState State { get; set; } = SioState.Idle;
        public bool OnSecureDesktop { get; set; }
        /// <summary>The partner's monitors, as the engine reports them.</summary>
        public ScreenConfig ScreenConfig { get; set; } = new ScreenConfig();
        public UnattendedParameters Unattended { get; set; } = new UnattendedParameters();
        public RaUnattendedAccessDisconnectConfig UnattendedAccessDisconnectConfig { get; set; } = new RaUnattendedAccessDisconnectConfig();

        public string DisplayComputerName() => string.IsNullOrEmpty(ComputerName) ? ServerIdentity.ServerId : ComputerName;
    }

    public class UnattendedParameters
    {
        public bool IsSet { get; set; }
        public UnattendedJoinSessionMode JoinSessionMode { get; set; } = new UnattendedJoinSessionMode();
        public UnattendedCommandLineMode CommandLineMode { get; set; } = new UnattendedCommandLineMode();
    }

    public class UnattendedJoinSessionMode
    {
        public bool IsSet { get; set; }
    }
}

namespace GalroLio.Client
{
    public class OutgoingServerIdentity
    {
        public string ServerId { get; set; }
    }
}

