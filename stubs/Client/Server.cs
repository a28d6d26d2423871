// Stand-in for the server side of the client's remote-desktop engine (GalroLio.Server.CoreServer: the
// partners connected to this machine), driven by the running service over the control channel
// (ServiceChannel): its calls are the service's commands and requests, its events come from the
// service's events and requests. And for the viewer side's record of the other partners of its session
// (GalroLio.Common.ClientEventsHandler, AlienConnection): the partner reports none here, so it stays empty.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalroLio.Common;
using Messages = Resources2.Messages;

namespace GalroLio.Server
{
    /// <summary>Asked before a partner is let in; false refuses it with the message.</summary>
    public delegate bool ConfirmIncomingConnectionHandler(IncomingConnection connection, out string refusalMessage);

    public class CoreServer
    {
        private readonly ServiceChannel m_channel = ServiceChannel.Instance;

        public CoreServer()
        {
            m_channel.Received += OnReceived;
            m_channel.Connect();
        }

        /// <summary>A partner came, went or changed.</summary>
        public event EventHandler IncomingConnectionsChanged;
        /// <summary>Logins are banned after failed attempts.</summary>
        public event EventHandler LoginsBanned;
        /// <summary>The maker's server sent a notice (maintenance or common) for this machine's users.</summary>
        public event Action<ExternalNotification> ExternalNotificationEvent;
        /// <summary>This machine's state or id changed at the service.</summary>
        public event EventHandler ServerStateChanged;
        /// <summary>A partner's chat line and typing notice.</summary>
        public event Action<ChatMessage> ChatMessageReceived;
        public event Action<ChatTypeNotification> ChatTypeNotificationReceived;
        /// <summary>Clipboard text a partner sent.</summary>
        public event Action<string> ClipboardTextReceived;

        public ConfirmIncomingConnectionHandler ConfirmIncomingConnection { get; set; }

        /// <summary>The partners connected to this machine, as the service lists them; none when it can't be reached.</summary>
        public List<IncomingConnection> GetIncomingConnectionsCopy()
        {
            var connections = new List<IncomingConnection>();
            MessageReader reader = m_channel.Request(Messages.ConnectionsRequest());
            for (int count = reader?.ReadInt32() ?? 0; count > 0; count--)
                connections.Add(JsonText.Parse<IncomingConnection>(reader.ReadString(typeof(int))));
            return connections;
        }

        /// <summary>This machine's id at the service; null when it can't be reached.</summary>
        public string GetServerId() => m_channel.GetServerId();

        /// <summary>Toggles whether the partner may control this machine.</summary>
        public void SetClientControlEnabledById(string clientId)
        {
            var writer = new MessageWriter();
            writer.WriteString(clientId, typeof(byte));
            m_channel.Send(Messages.SetClientControlEnabledCommand(), writer);
        }

        public void DisconnectClientById(string clientId, RaClientDisconnectReasonCode reason)
        {
            var writer = new MessageWriter();
            writer.WriteString(clientId, typeof(byte));
            writer.WriteInt32((int)reason);
            m_channel.Send(Messages.DisconnectClientCommand(), writer);
        }

        public void SetClientAudioParameters(string clientId, RaAudioParameters audioParameters)
        {
            var writer = new MessageWriter();
            writer.WriteString(clientId, typeof(byte));
            writer.WriteString(audioParameters.ToString(), typeof(short));
            m_channel.Send(Messages.SetActiveAudioUserCommand(), writer);
        }

        /// <summary>A new session password for this machine, in the configuration the service reads.</summary>
        public void ResetPassword()
        {
            RaConfig.Instance.ServerConfig.GenerateNewSessionPassword();
        }

        /// <summary>A chat line of this machine's user to the partner.</summary>
        public void SendChatText(string clientId, string text)
        {
            var writer = new MessageWriter();
            writer.WriteString(new ChatMessage { ClientId = clientId, Text = text }.ToString(), typeof(int));
            m_channel.Send(Messages.ChatMessageCommand(), writer);
        }

        public void SendChatTypeNotification(string clientId, bool started)
        {
            var writer = new MessageWriter();
            writer.WriteString(new ChatTypeNotification { ClientId = clientId, IsTyping = started }.ToString(), typeof(int));
            m_channel.Send(Messages.ChatTypeCommand(), writer);
        }

        private void OnReceived(string text, byte[] data)
        {
            var reader = new MessageReader(data);
            if (text == Messages.ConnectionsChangedEvent())
                IncomingConnectionsChanged?.Invoke(this, EventArgs.Empty);
            else if (text == Messages.ServerStateChangedEvent())
                ServerStateChanged?.Invoke(this, EventArgs.Empty);
            else if (text == Messages.ConfirmConnectionRequest() || text == Messages.ConfirmPinModeRequest())
                Task.Run(() => Confirm(reader));
            else if (text == Messages.ShowMessageEvent() && reader.ReadString(typeof(int)) == RaUaErrorCode.BannedAfterFailedLogin.ToString())
                LoginsBanned?.Invoke(this, EventArgs.Empty);
            else if (text == Messages.ExternalNotificationEvent())
                ExternalNotificationEvent?.Invoke(JsonText.Parse<ExternalNotification>(reader.ReadString(typeof(int))));
            else if (text == Messages.ChatMessageEvent())
                ChatMessageReceived?.Invoke(JsonText.Parse<ChatMessage>(reader.ReadString(typeof(int))));
            else if (text == Messages.ChatTypeEvent())
                ChatTypeNotificationReceived?.Invoke(JsonText.Parse<ChatTypeNotification>(reader.ReadString(typeof(int))));
            else if (text == Messages.ClipboardEvent())
                ClipboardTextReceived?.Invoke(Encoding.UTF8.GetString(data));
        }

        /// <summary>The service asks whether a partner may come in; the answer is the user's (accepted when nobody is asked).</summary>
        private void Confirm(MessageReader reader)
        {
            string requestId = reader.ReadString(typeof(byte));
            IncomingConnection connection = JsonText.Parse<IncomingConnection>(reader.ReadString(typeof(int)));
            string refusalMessage = null;
            ConfirmIncomingConnectionHandler confirm = ConfirmIncomingConnection;
            bool accepted = confirm == null || confirm(connection, out refusalMessage);
            var writer = new MessageWriter();
            writer.WriteBoolean(accepted);
            writer.WriteInt32((int)(accepted ? RaConnectionErrorCode.Accepted : RaConnectionErrorCode.Rejected));
            writer.WriteString(refusalMessage, typeof(int));
            writer.WriteBoolean(connection.ControlEnabled);
            m_channel.Reply(requestId, writer);
        }
    }
}

namespace GalroLio.Common
{
    /// <summary>Another partner in a session this machine views (a participant beside this viewer).</summary>
    public class AlienConnection : RaConnection
    {
    }

    /// <summary>The viewer side's requests about the other partners of its session, sent to the host.</summary>
    public class ClientEventsHandler
    {
        private readonly List<AlienConnection> m_connections = new List<AlienConnection>();

        /// <summary>The host reported a change of its partners.</summary>
        public event EventHandler AlienConnectionsChanged;

        public List<AlienConnection> GetAlienConnectionsCopy()
        {
            lock (m_connections) return m_connections.ToList();
        }

        public void OnSetClientControlEnabled(string clientId, bool controlEnabled)
        {
            Update(clientId, c => c.ControlEnabled = controlEnabled);
        }

        public void OnSetClientAudioParameters(string clientId, RaAudioParameters audioParameters)
        {
            Update(clientId, c => c.Audio = audioParameters);
        }

        public void OnDisconnectClient(string clientId)
        {
            lock (m_connections) m_connections.RemoveAll(c => c.ClientId == clientId);
            AlienConnectionsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Update(string clientId, Action<AlienConnection> change)
        {
            lock (m_connections)
                foreach (var c in m_connections.Where(c => c.ClientId == clientId))
                    change(c);
            AlienConnectionsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
