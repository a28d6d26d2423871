// Stands in for the remote-desktop engine's client (GalroLio.Client: CoreClient, OutgoingConnection
// and the events handler it calls back). Connect reaches the partner's entry on this machine
// (PartnerLink, found by the partner's id) and logs in with the password the session window asks for
// (none when an invitation between the two was accepted); the partner's answers move the connection
// through its states; chat goes over the link both ways, typing and clipboard text to the partner only.
// A partner that the unattended-access relay knows is reached through it
// instead (RelayViewer.cs). No screen, input or sound work.
using System;
using System.Collections.Generic;
using GalroLio.Common;
using GalroLio.Server;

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
        private PartnerLink m_link;

        public object DisplayClient { get; private set; }

        public ClientEventsHandler ClientEventsHandler { get; } = new ClientEventsHandler();

        public void SetConnection(OutgoingConnection connection) => m_connection = connection;
        public void SetDisplayClient(object displayClient)
        {
            DisplayClient = displayClient;
            (displayClient as IDisplayClient)?.Attach(m_connection, this);
        }
        public void SetEventsHandler(ICoreClientEventsHandler handler) => m_handler = handler;

        /// <summary>
        /// Connects to the partner's entry and logs in with this machine's id and name and the password;
        /// the partner's answer sets the state (Active when accepted, else Disconnected with the refusal).
        /// </summary>
        public void Connect()
        {
            SetState(SioState.Connecting);
            if (!ConnectThroughRelay())
                LoginToEntry();
        }

        /// <summary>
        /// Logs in at the partner's entry with the password given; without one, the session window asks for it first,
        /// unless an accepted invitation between this machine and the partner lets it in without.
        /// </summary>
        private void LoginToEntry()
        {
            var display = DisplayClient as IUnattendedDisplayClient;
            if (string.IsNullOrEmpty(m_connection.Password) && display != null
                && !PartnerDirectory.IsInvitationBetween(RaConfig.Instance.ServerConfig.Id, m_connection.ServerIdentity.ServerId))
            {
                display.OnLoginRequest(UnattendedLoginStep.Password, new List<string>(), -1);
                return;
            }
            PartnerLink link = m_link = PartnerLink.Connect(m_connection.ServerIdentity.ServerId);
            if (link == null)
            {
                m_connection.LoginError = RaUaErrorCode.ServerTimeout;
                SetState(SioState.Disconnected);
                return;
            }
            link.Received += OnPartnerMessage;
            link.Closed += () => { if (m_link == link) SetState(SioState.Disconnected); };
            link.Start();
            var writer = new MessageWriter();
            writer.WriteString(RaConfig.Instance.ServerConfig.Id, typeof(byte));
            writer.WriteString(Environment.MachineName, typeof(byte));
            writer.WriteString(m_connection.Password, typeof(byte));
            link.Send(PartnerLink.Login, writer);
        }

        public void Disconnect()
        {
            m_relay?.Close();
            m_link?.Dispose();
            SetState(SioState.Disconnected);
        }

        public void SendClipboardText(string text) => Send(PartnerLink.Clipboard, w => w.WriteString(text, typeof(int)));

        public void SendChatText(string text) => Send(PartnerLink.Chat, w => w.WriteString(text, typeof(int)));

        /// <summary>The user started (true) or stopped typing in the chat with the partner.</summary>
        public void SendChatTypeNotification(bool started) => Send(PartnerLink.Typing, w => w.WriteBoolean(started));

        public void SendCommandLineMessageToOtherPeer(string command) => m_relay?.SendCommand(command);
        public void SendCommandLineCancelOperationMessageToOtherPeer() => m_relay?.SendCancel();
        public void UnattendedAccessDisconnectModeChanged(RaUnattendedAccessDisconnectConfig config) => m_connection.UnattendedAccessDisconnectConfig = config;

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

        public void SendMousePosition(int monitorIndex, int x, int y) { }

        private void Send(string text, Action<MessageWriter> fill)
        {
            var writer = new MessageWriter();
            fill(writer);
            m_link?.Send(text, writer);
        }

        private void OnPartnerMessage(string text, MessageReader reader)
        {
            if (text == PartnerLink.LoginResult)
            {
                m_connection.LoginError = (RaUaErrorCode)reader.ReadInt32();
                if (m_connection.LoginError == RaUaErrorCode.NoError)
                    SetState(SioState.Active);
                else if (m_connection.LoginError == RaUaErrorCode.ServerPasswordMismatch && DisplayClient is IUnattendedDisplayClient)
                {
                    // The partner closes this link; the session window asks for the password again.
                    m_link = null;
                    m_connection.Password = null;
                    LoginToEntry();
                }
            }
            else if (text == PartnerLink.Chat)
                m_handler?.OnChatData(new RaChatMessage { ServerId = m_connection.ServerIdentity.ServerId, Text = reader.ReadString(typeof(int)) });
            else if (text == PartnerLink.Control)
                ServiceLog.DebugArgs("{0}: control {1}", reader.ReadString(typeof(byte)), reader.ReadBoolean());
        }

        private void SetState(SioState state)
        {
            if (m_connection.State == state)
                return;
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
        /// <summary>The partner's password the user gave.</summary>
        public string Password { get; set; }
        /// <summary>Why the partner refused the login (NoError when it did not).</summary>
        public RaUaErrorCode LoginError { get; set; }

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

