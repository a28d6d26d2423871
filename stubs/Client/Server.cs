// Stand-in for the server side of the client's remote-desktop engine (GalroLio.Server.CoreServer: the
// partners connected to this machine) and for the viewer side's per-partner requests
// (GalroLio.Common.ClientEventsHandler, AlienConnection). No network: the engine's transport would
// call the On* entry points; here a test or a driver calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using GalroLio.Common;

namespace GalroLio.Server
{
    /// <summary>Asked before a partner is let in; false refuses it with the message.</summary>
    public delegate bool ConfirmIncomingConnectionHandler(IncomingConnection connection, out string refusalMessage);

    public class CoreServer
    {
        private readonly List<IncomingConnection> m_connections = new List<IncomingConnection>();

        /// <summary>A partner came, went or changed.</summary>
        public event EventHandler IncomingConnectionsChanged;
        /// <summary>Logins are banned after failed attempts.</summary>
        public event EventHandler LoginsBanned;
        /// <summary>The maker's server sent a notice (maintenance or common) for this machine's users.</summary>
        public event Action<ExternalNotification> ExternalNotificationEvent;

        public ConfirmIncomingConnectionHandler ConfirmIncomingConnection { get; set; }

        public List<IncomingConnection> GetIncomingConnectionsCopy()
        {
            lock (m_connections) return m_connections.ToList();
        }

        /// <summary>Toggles whether the partner may control this machine.</summary>
        public void SetClientControlEnabledById(string clientId)
        {
            Update(clientId, c =>
            {
                c.ControlEnabled = !c.ControlEnabled;
                c.ControlState = c.ControlEnabled ? ClientControlState.FullControl : ClientControlState.ViewOnly;
            });
        }

        public void DisconnectClientById(string clientId, RaClientDisconnectReasonCode reason)
        {
            lock (m_connections) m_connections.RemoveAll(c => c.ClientId == clientId);
            IncomingConnectionsChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetClientAudioParameters(string clientId, RaAudioParameters audioParameters)
        {
            Update(clientId, c => c.Audio = audioParameters);
        }

        /// <summary>A new session password for this machine (the engine keeps it).</summary>
        public void ResetPassword()
        {
        }

        /// <summary>Transport entry: a partner asks to come in; it joins unless the confirmation refuses it.</summary>
        public bool OnPartnerConnecting(IncomingConnection connection, out string refusalMessage)
        {
            refusalMessage = null;
            var confirm = ConfirmIncomingConnection;
            if (confirm != null && !confirm(connection, out refusalMessage))
                return false;
            connection.State = SioState.Run;
            lock (m_connections) m_connections.Add(connection);
            IncomingConnectionsChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>Transport entry: too many failed logins.</summary>
        public void OnLoginsBanned()
        {
            LoginsBanned?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Transport entry: a notice from the server.</summary>
        public void OnExternalNotification(ExternalNotification notification)
        {
            ExternalNotificationEvent?.Invoke(notification);
        }

        private void Update(string clientId, Action<IncomingConnection> change)
        {
            lock (m_connections)
                foreach (var c in m_connections.Where(c => c.ClientId == clientId))
                    change(c);
            IncomingConnectionsChanged?.Invoke(this, EventArgs.Empty);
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

        /// <summary>Transport entry: the host reports a partner beside this viewer.</summary>
        public void OnAlienConnected(AlienConnection connection)
        {
            lock (m_connections) m_connections.Add(connection);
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
