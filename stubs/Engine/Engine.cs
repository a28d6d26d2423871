// Stands in for the remote-desktop engine (GalroLio.Server: SessionCore / ISessionService and the
// IServiceDelegate callbacks it makes). Plain: it keeps the state it is told and reports it through the
// delegate; partners arrive at its entry on 127.0.0.1 (Partners.cs) and exchange logins, chat, control
// and invitations with it, and send it typing and clipboard text; the notices posted for this machine go
// to the client. No screen, input or sound work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GalroLio.Common;
using GalroLio.DirectConnection;
using GalroLio.FileTransfer;

namespace GalroLio.Server
{
    /// <summary>What the service host offers to its owner (declared empty: the owner calls the class).</summary>
    public interface IMainService
    {
    }

    public interface IServiceDelegate
    {
        void ScreenStateUpdated(ScreenState state);
        void SetVisibleConnectionSoundState(string clientId, RaSoundState soundState);
        void SioServerStateChanged(SioState state, string instanceId, string testing);
        void OnClientLogin(string clientId);
        void IncomingConnectionsListChanged(bool autorun);
        void OnShowMessageRequest(string message);
        bool OnControlRequest(IncomingConnection incomingConnection, bool isCompleted);
        bool OnSwitchRolesGeneralRequest(IncomingConnection incomingConnection, string password, string identity);
        void OnSwitchRolesGeneralResponse(IncomingConnection incomingConnection, bool result, string password, string identity);
        string GetSwitchRolesPassword();
        void ResetClientToHostRolesSwitch();
        bool ConfirmIncomingConnection(IncomingConnection incomingConnection, out RaConnectionErrorCode result, out string errorParameters);
        bool ConfirmJoinSessionPinMode(IncomingConnection incomingConnection, out RaConnectionErrorCode result, out string errorParameters);
        void OnChatMessage(ChatMessage message);
        void OnChatTypeNotification(ChatTypeNotification notification);
        void OnGenerateInvitationResponse(bool result, Invitation invitation, string errorParameters);
        void OnResolveInvitationResponse(bool result, InvitationDirection direction, InvitationType type, string invitationUri, RaSystemInfo systemInfo, DateTime? beginTime, DateTime? finishedTime, SioErrorCode errorCode, string errorParameters);
        void OnStartAsInvitationClient(Invitation invitation);
        void OnInvitationRefusal(string emailAddress, string invitationUri);
        void OnClientVideoRecorderState(IncomingConnection connection, bool isActive);
        void OnExternalNotification(ExternalNotification notification);
        void OnAppUpdateRequest();
        void OpenManagedBackup(string lServiceLoginAndPassword);
        void OnFileTransferDropData(string clientId, FileDrop.DropInfo dropInfo, string dropDataInfo);
        void OnClipboardData(ServiceData.ClipboardData data);
        void SetStopScreenOperationsParameters(StopScreenOperationsArgs stopScreenOperationsArgs);
        void EnsureFileTransferEventsHandler(string clientId, ITransferService adminToken);
        ISoundOut GetAudioEventsHandler();
        void OnRestartAppRequest(int restartCode);
    }

    public interface ISessionService : IDisposable
    {
        void SetDelegate(IServiceDelegate serviceDelegate);
        void StartServer(int processId);
        void CloseServer(int processId);
        void Attach(int processId);
        SioState GetState();
        SioState GetServerState(out string testing, out string errorCode);
        SioServerIdentity GetServerIdentity();
        object GetServerInfo();
        int GetConnectionCount();
        IEnumerable<IncomingConnection> GetIncomingConnections();
        string GetWindowsAccounts();
        bool GetLogonData();
        void SetLocalMode();
        void SwitchToStandardMode();
        void SetPublicPortMapping(PublicPortMapping mapping);
        void AddClientApplication(ServiceData.ApplicationKind kind, string application);
        void UpdateClientApplication(string application);
        void SetClientEnabled(bool enabled);
        void StartViewer(ScreenConfig config, bool fullScreen);
        void ResetViewerIdleTime();
        void StartViewerForLogon(string user, string password);
        void StopViewerForLogon();
        void CreateInvitation(InvitationType type, InvitationDirection direction, InvitationSettings settings);
        void AcceptInvitation(Invitation invitation);
        void ResolveInvitation(string invitationUri);
        void StartAsInvitationClient(Invitation invitation);
        void StopClient();
        void DisconnectAll(RaClientDisconnectReasonCode reason);
        void DisconnectClient(string clientId, RaClientDisconnectReasonCode reason);
        void CloseServerAndViewer();
        void DisconnectConnection(string clientId);
        void SetActiveAudioUser(string clientId, RaAudioParameters parameters);
        void SetMessageResponse(string response);
        void StartChat(string clientId, bool start);
        void SendChatMessage(ChatMessage message);
        void SendChatTypeNotification(ChatTypeNotification notification);
        void SetClientControlEnabled(string clientId);
        void OpenTicket(string clientId, int ticket);
        void ResolveExternalRequest(string requestId, string response);
    }

    public class SessionCore : ISessionService
    {
        private IServiceDelegate serviceDelegate;
        private SioState state = SioState.Idle;
        private readonly List<IncomingConnection> connections = new List<IncomingConnection>();
        /// <summary>The link of each connected partner, by client id.</summary>
        private readonly Dictionary<string, PartnerLink> links = new Dictionary<string, PartnerLink>();
        private TcpListener entry;
        /// <summary>The id partners find the entry under.</summary>
        private string entryId;
        private Timer notices;

        public void SetDelegate(IServiceDelegate serviceDelegate) => this.serviceDelegate = serviceDelegate;

        private void SetState(SioState newState)
        {
            state = newState;
            serviceDelegate?.SioServerStateChanged(newState, RaConfig.Instance.ServerConfig.Id, string.Empty);
        }

        /// <summary>
        /// Partners reach this machine at the entry port of the configuration, found by this machine's id;
        /// the notices the maker's network posts for this machine reach the client.
        /// </summary>
        public void StartServer(int processId)
        {
            if (entry == null)
            {
                entry = new TcpListener(IPAddress.Loopback, RaConfig.Instance.AppConfig.EntryConfig.Port);
                entry.Start();
                RegisterEntry();
                RaConfig.Changed += OnConfigChanged;
                notices = new Timer(delegate { HandOnNotifications(); }, null, 0, 1000);
                new Thread(AcceptPartners) { IsBackground = true, Name = "Entry" }.Start();
            }
            SetState(SioState.OnSioServerConnected);
        }

        private void RegisterEntry()
        {
            entryId = RaConfig.Instance.ServerConfig.Id;
            PartnerDirectory.Register(entryId, ((IPEndPoint)entry.LocalEndpoint).Port);
        }

        /// <summary>A new id of this machine (Reset ID): partners find the entry under it and no more under the old one; the client is told to ask for it.</summary>
        private void OnConfigChanged(object sender, ConfigChangedArgs args)
        {
            if (entry == null || entryId == RaConfig.Instance.ServerConfig.Id)
                return;
            PartnerDirectory.Unregister(entryId);
            RegisterEntry();
            SetState(state);
        }

        private void HandOnNotifications()
        {
            try
            {
                foreach (ExternalNotification notification in PartnerDirectory.TakeNotifications(entryId))
                    serviceDelegate?.OnExternalNotification(notification);
            }
            catch (Exception ex)
            {
                ServiceLog.InfoException("Notifications", ex);
            }
        }

        public void CloseServer(int processId)
        {
            Dispose();
            SetState(SioState.Idle);
        }

        public void Attach(int processId) { }

        public void Dispose()
        {
            if (entry != null)
            {
                RaConfig.Changed -= OnConfigChanged;
                notices.Dispose();
                PartnerDirectory.Unregister(entryId);
                entry.Stop();
                entry = null;
            }
            DisconnectAll(RaClientDisconnectReasonCode.None);
            state = SioState.Idle;
        }

        public SioState GetState() => state;
        public SioState GetServerState(out string testing, out string errorCode) { testing = string.Empty; errorCode = string.Empty; return state; }
        public SioServerIdentity GetServerIdentity() => new SioServerIdentity { Id = RaConfig.Instance.ServerConfig.Id };
        public object GetServerInfo() => GetServerIdentity();
        public int GetConnectionCount() { lock (connections) return connections.Count; }
        public IEnumerable<IncomingConnection> GetIncomingConnections() { lock (connections) return connections.ToList(); }
        public string GetWindowsAccounts() => Environment.UserName;
        public bool GetLogonData() => false;
        public void SetLocalMode() { }
        public void SwitchToStandardMode() { }
        public void SetPublicPortMapping(PublicPortMapping mapping) { }
        public void AddClientApplication(ServiceData.ApplicationKind kind, string application) { }
        public void UpdateClientApplication(string application) { }
        public void SetClientEnabled(bool enabled) { }
        public void StartViewer(ScreenConfig config, bool fullScreen) { }
        public void ResetViewerIdleTime() { }
        public void StartViewerForLogon(string user, string password) { }
        public void StopViewerForLogon() { }

        /// <summary>The invitation is kept where partners resolve it (its link's id is a new one).</summary>
        public void CreateInvitation(InvitationType type, InvitationDirection direction, InvitationSettings settings)
        {
            var invitation = new Invitation { Uri = Guid.NewGuid().ToString("N"), Type = type, Direction = direction, ServerId = RaConfig.Instance.ServerConfig.Id };
            PartnerDirectory.SaveInvitation(new RaInvitationConfigInfo
            {
                Invitation = invitation, Application = settings.Application, CreationTime = DateTime.Now, ExpirationTime = DateTime.Now.AddMinutes(settings.LifetimeMinutes)
            });
            serviceDelegate?.OnGenerateInvitationResponse(true, invitation, null);
        }

        /// <summary>
        /// An invitation accepted here, which the invitation service records: to the inviting computer this machine connects;
        /// a reverted one tells the inviting computer to connect here.
        /// </summary>
        public void AcceptInvitation(Invitation invitation)
        {
            RaInvitationConfigInfo info = PartnerDirectory.FindInvitation(Invitation.IdFromText(invitation.Uri), out RaSystemInfo systemInfo);
            if (info == null)
                return;
            PartnerDirectory.AcceptInvitation(info.Id, RaConfig.Instance.ServerConfig.Id);
            if (info.Direction == InvitationDirection.In)
            {
                serviceDelegate?.OnStartAsInvitationClient(info.Invitation);
                return;
            }
            using (PartnerLink link = PartnerLink.Connect(info.Invitation.ServerId))
            {
                var writer = new MessageWriter();
                writer.WriteString(info.Invitation.ToString(), typeof(short));
                writer.WriteString(RaConfig.Instance.ServerConfig.Id, typeof(byte));
                link?.Send(PartnerLink.InvitationAccepted, writer);
            }
        }

        public void ResolveInvitation(string invitationUri)
        {
            RaInvitationConfigInfo info = PartnerDirectory.FindInvitation(Invitation.IdFromText(invitationUri), out RaSystemInfo systemInfo);
            if (info == null)
                serviceDelegate?.OnResolveInvitationResponse(false, default(InvitationDirection), default(InvitationType), invitationUri, null, null, null, SioErrorCode.InvalidId, invitationUri);
            else
                serviceDelegate?.OnResolveInvitationResponse(true, info.Direction, info.Type, info.Invitation.Uri, systemInfo, info.CreationTime, info.ExpirationTime, SioErrorCode.None, null);
        }

        public void StartAsInvitationClient(Invitation invitation) { }
        public void StopClient() { }

        public void DisconnectAll(RaClientDisconnectReasonCode reason)
        {
            foreach (string clientId in GetIncomingConnections().Select(c => c.ClientId))
                DisconnectClient(clientId, reason);
        }

        /// <summary>The partner's link ends.</summary>
        public void DisconnectClient(string clientId, RaClientDisconnectReasonCode reason)
        {
            PartnerLink link;
            lock (connections)
            {
                if (!links.TryGetValue(clientId, out link))
                    return;
                links.Remove(clientId);
                connections.RemoveAll(c => c.ClientId == clientId);
            }
            link.Dispose();
            serviceDelegate?.IncomingConnectionsListChanged(false);
        }

        public void CloseServerAndViewer() => CloseServer(0);
        public void DisconnectConnection(string clientId) => DisconnectClient(clientId, RaClientDisconnectReasonCode.None);

        public void SetActiveAudioUser(string clientId, RaAudioParameters parameters) => Update(clientId, c => c.Audio = parameters);

        /// <summary>Control of this machine turned on or off for the partner, which is told.</summary>
        public void SetClientControlEnabled(string clientId)
        {
            Update(clientId, c =>
            {
                c.ControlEnabled = !c.ControlEnabled;
                c.ControlState = c.ControlEnabled ? ClientControlState.FullControl : ClientControlState.ViewOnly;
                var writer = new MessageWriter();
                writer.WriteString(clientId, typeof(byte));
                writer.WriteBoolean(c.ControlEnabled);
                Send(clientId, PartnerLink.Control, writer);
            });
        }

        /// <summary>A chat line of this machine's user to the partner.</summary>
        public void SendChatMessage(ChatMessage message)
        {
            var writer = new MessageWriter();
            writer.WriteString(message.Text, typeof(int));
            Send(message.ClientId, PartnerLink.Chat, writer);
        }

        public void SendChatTypeNotification(ChatTypeNotification notification) { }
        public void SetMessageResponse(string response) { }
        public void StartChat(string clientId, bool start) { }
        public void OpenTicket(string clientId, int ticket) { }
        public void ResolveExternalRequest(string requestId, string response) { }

        private void Send(string clientId, string text, MessageWriter writer)
        {
            PartnerLink link;
            lock (connections)
                links.TryGetValue(clientId ?? string.Empty, out link);
            link?.Send(text, writer);
        }

        private void Update(string clientId, Action<IncomingConnection> change)
        {
            lock (connections)
                foreach (IncomingConnection connection in connections.Where(c => c.ClientId == clientId))
                    change(connection);
            serviceDelegate?.IncomingConnectionsListChanged(false);
        }

        private void AcceptPartners()
        {
            try
            {
                while (true)
                {
                    var link = new PartnerLink(entry.AcceptTcpClient());
                    string clientId = Guid.NewGuid().ToString("N");
                    link.Received += (text, reader) => OnPartnerMessage(link, clientId, text, reader);
                    link.Closed += () => OnPartnerGone(clientId);
                    link.Start();
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is NullReferenceException)
            {
                // Dispose stopped the entry.
            }
        }

        private void OnPartnerGone(string clientId)
        {
            bool removed;
            lock (connections)
                removed = links.Remove(clientId) & connections.RemoveAll(c => c.ClientId == clientId) > 0;
            if (removed)
                serviceDelegate?.IncomingConnectionsListChanged(false);
        }

        private void OnPartnerMessage(PartnerLink link, string clientId, string text, MessageReader reader)
        {
            if (text == PartnerLink.Login)
                OnLogin(link, clientId, reader);
            else if (text == PartnerLink.Chat)
                serviceDelegate?.OnChatMessage(new ChatMessage { ClientId = clientId, Text = reader.ReadString(typeof(int)) });
            else if (text == PartnerLink.Typing)
                serviceDelegate?.OnChatTypeNotification(new ChatTypeNotification { ClientId = clientId, IsTyping = reader.ReadBoolean() });
            else if (text == PartnerLink.Clipboard)
                serviceDelegate?.OnClipboardData(new ServiceData.ClipboardData { Text = reader.ReadString(typeof(int)) });
            else if (text == PartnerLink.InvitationAccepted)
            {
                Invitation invitation = Invitation.FromString(reader.ReadString(typeof(short)));
                invitation.ServerId = reader.ReadString(typeof(byte));
                serviceDelegate?.OnStartAsInvitationClient(invitation);
            }
            else if (text == PartnerLink.InvitationRefused)
            {
                string invitationUri = reader.ReadString(typeof(byte));
                serviceDelegate?.OnInvitationRefusal(reader.ReadString(typeof(int)), invitationUri);
            }
        }

        /// <summary>
        /// A partner gives its id, name and this machine's password (the session password or a custom
        /// one). Failed logins count as on the relay, and too many ban further logins for a while; a
        /// partner with the right password is confirmed by this machine's user before it joins. A partner
        /// that accepted an invitation of this machine, or whose invitation this machine accepted, needs no
        /// password while the invitation is valid.
        /// </summary>
        private void OnLogin(PartnerLink link, string clientId, MessageReader reader)
        {
            var connection = new IncomingConnection
            {
                ClientId = clientId, State = SioState.Connecting, ControlEnabled = RaConfig.Instance.ServerConfig.DefaultClientControlEnabled,
                ChannelInfo = new RaChannelInfo { Type = RaChannelType.DirectLAN }
            };
            string partnerId = reader.ReadString(typeof(byte));
            connection.Name = reader.ReadString(typeof(byte));
            connection.PartnerComputerName = connection.Name;
            string password = reader.ReadString(typeof(byte));

            RaServerConfig server = RaConfig.Instance.ServerConfig;
            RaUaErrorCode error = RaUaErrorCode.NoError;
            if (state != SioState.OnSioServerConnected || server.PreventIncomingConnection)
                error = RaUaErrorCode.ServerNotAllowedToConnectToMainFrame;
            else if (server.Password.LoginAttempts.AreBanned())
                error = RaUaErrorCode.BannedAfterFailedLogin;
            else if (password != server.SessionPassword && !server.CustomPasswords.Validate(password) && !PartnerDirectory.IsInvitationBetween(server.Id, partnerId))
            {
                server.Password.LoginAttempts.OnFail(partnerId);
                error = server.Password.LoginAttempts.AreBanned() ? RaUaErrorCode.BannedAfterFailedLogin : RaUaErrorCode.ServerPasswordMismatch;
            }
            else
                server.Password.LoginAttempts.OnSuccess();
            RaConfig.Instance.Save();
            if (error == RaUaErrorCode.BannedAfterFailedLogin)
                serviceDelegate?.OnShowMessageRequest(error.ToString());
            if (error == RaUaErrorCode.NoError && serviceDelegate != null && !serviceDelegate.ConfirmIncomingConnection(connection, out RaConnectionErrorCode result, out string refusal))
                error = RaUaErrorCode.RemoteClientIdentity;

            var writer = new MessageWriter();
            writer.WriteInt32((int)error);
            link.Send(PartnerLink.LoginResult, writer);
            if (error != RaUaErrorCode.NoError)
            {
                link.Dispose();
                return;
            }
            connection.State = SioState.Run;
            connection.ControlState = connection.ControlEnabled ? ClientControlState.FullControl : ClientControlState.ViewOnly;
            lock (connections)
            {
                connections.Add(connection);
                links[clientId] = link;
            }
            serviceDelegate?.IncomingConnectionsListChanged(false);
            serviceDelegate?.OnClientLogin(clientId);
        }
    }

    /// <summary>Engine-side singletons the host calls at start and stop.</summary>
    public class TransferManager
    {
        private static TransferManager instance;
        public static bool IsCreated() => instance != null;
        public static TransferManager GetInstance() => instance ?? (instance = new TransferManager());
        public void Shutdown() => instance = null;
    }
}

namespace GalroLio.Firewall
{
    /// <summary>Stands in for the engine's preparation of the machine (firewall rules) before a session.</summary>
    public class ServerEnvironment
    {
        private static readonly ServerEnvironment Instance = new ServerEnvironment();
        public static ServerEnvironment GetInstance() => Instance;
        public void Prepare() { }
    }
}
