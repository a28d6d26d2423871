// Stands in for the remote-desktop engine (GalroLio.Server: SessionCore / ISessionService and the
// IServiceDelegate callbacks it makes). Plain: it keeps the state it is told, reports state changes
// through the delegate, and does no screen, input or network work.
using System;
using System.Collections.Generic;
using System.Linq;
using GalroLio.Common;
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
        void OpenTicket(string clientId, int ticket);
        void ResolveExternalRequest(string requestId, string response);
    }

    public class SessionCore : ISessionService
    {
        private IServiceDelegate serviceDelegate;
        private SioState state = SioState.Idle;
        private readonly List<IncomingConnection> connections = new List<IncomingConnection>();

        public void SetDelegate(IServiceDelegate serviceDelegate) => this.serviceDelegate = serviceDelegate;

        private void SetState(SioState newState)
        {
            state = newState;
            serviceDelegate?.SioServerStateChanged(newState, RaConfig.Instance.ServerConfig.Id, string.Empty);
        }

        public void StartServer(int processId) => SetState(SioState.OnSioServerConnected);
        public void CloseServer(int processId) { connections.Clear(); SetState(SioState.Idle); }
        public void Attach(int processId) { }
        public void Dispose() { connections.Clear(); state = SioState.Idle; }
        public SioState GetState() => state;
        public SioState GetServerState(out string testing, out string errorCode) { testing = string.Empty; errorCode = string.Empty; return state; }
        public SioServerIdentity GetServerIdentity() => new SioServerIdentity { Id = RaConfig.Instance.ServerConfig.Id };
        public object GetServerInfo() => GetServerIdentity();
        public int GetConnectionCount() => connections.Count;
        public IEnumerable<IncomingConnection> GetIncomingConnections() => connections.ToList();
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
        public void CreateInvitation(InvitationType type, InvitationDirection direction, InvitationSettings settings) =>
            serviceDelegate?.OnGenerateInvitationResponse(true, new Invitation { Uri = Guid.NewGuid().ToString("N"), Type = type, Direction = direction }, null);
        public void AcceptInvitation(Invitation invitation) { }
        public void ResolveInvitation(string invitationUri) { }
        public void StartAsInvitationClient(Invitation invitation) { }
        public void StopClient() { }
        public void DisconnectAll(RaClientDisconnectReasonCode reason) => connections.Clear();
        public void DisconnectClient(string clientId, RaClientDisconnectReasonCode reason) => DisconnectConnection(clientId);
        public void CloseServerAndViewer() => CloseServer(0);
        public void DisconnectConnection(string clientId) => connections.RemoveAll(c => c.ClientId == clientId);
        public void SetActiveAudioUser(string clientId, RaAudioParameters parameters) { }
        public void SetMessageResponse(string response) { }
        public void StartChat(string clientId, bool start) { }
        public void OpenTicket(string clientId, int ticket) { }
        public void ResolveExternalRequest(string requestId, string response) { }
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
