/*
 * Runs the host side of a remote-access session and links it to a local client process over a
 * listener bound to the loopback address. Packets from the client reach HandleMessage through
 * OnListenerMessage. HandleMessage decodes each binary payload with MessageReader and calls the
 * ISessionService. Session callbacks go the other way: they are encoded with MessageWriter and
 * pushed out through Send. Requests that need the client's answer block in MessageChannel until
 * HandleMessage passes the matching response back. Every send rearms a one-shot heartbeat timer,
 * and a listener disconnect either idles, closes or restarts the client depending on session
 * state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using GalroLio.Common;
using GalroLio.CorpServices;
using GalroLio.FileTransfer;
using GalroLio.Server;
using GalroLio.CommonHelpers;
using GalroLio.DirectConnection;
using GalroLio.Firewall;
using GalroLio.ServiceContract;
using GalroLio.WinApi;
using Cloud.Backup.RM.SIO;
using Messages = Resources2.Messages;

/// <summary>
/// Serves as the main service facade and as the session's delegate, so calls flow both into the
/// session (client commands) and out of it (events forwarded to the client).
/// </summary>
public class RaServerHost : IMainService, IServiceDelegate
{
    private const string ServerName = "RaServer";

    /// <summary>
    /// Idle time in milliseconds after the last outgoing message before a heartbeat request is
    /// sent; used as the one-shot due time of heartbeatTimer.
    /// </summary>
    private const int HeartbeatDelay = 8000;
    /// <summary>
    /// Request/response layer whose outbound side is Send; its replies come back through
    /// HandleMessage when ChannelRequests.IsResponse matches the text.
    /// </summary>
    private readonly MessageChannel messageChannel;
    private static RaServerHost instance;
    /// <summary>
    /// When true, events such as screen state, client login, server state, show-message and
    /// external notifications are not forwarded, and incoming connections are accepted without
    /// asking the client.
    /// </summary>
    private bool isTransitServer;
    /// <summary>
    /// Created only by StartSession when the watcher is enabled; TryGetSessionState and the
    /// server-state callback use it only when it is not null.
    /// </summary>
    private SioStateWaiter stateWaiter;

    /// <summary>
    /// Multicast delegate changed only through the compare-exchange loops in AddRestartHandler and
    /// RemoveRestartHandler.
    /// </summary>
    private RestartHandler restartHandler;
    /// <summary>
    /// True only while OnRestartAppRequest is running the restart handlers; RestartClientAfterDelay
    /// checks it so that it does not kill the client during that window.
    /// </summary>
    private bool isRestarting;
    public bool stopOnConnectionLoss;
    private NetworkListener listener;
    /// <summary>
    /// Maps a channel key to the callback that handles its packets; Start registers a single entry
    /// for serviceChannel.
    /// </summary>
    private List<ChannelHandler> channelHandlers;
    private Timer heartbeatTimer;
    private readonly ISessionService session;
    /// <summary>
    /// Process id of the attached client; 0 means none is known, which sends disconnect handling
    /// down the RestartCommand path instead of the delayed terminate-and-restart path.
    /// </summary>
    private int clientProcessId;
    /// <summary>
    /// Created lazily by GetAudioEventsHandler; the sound commands in HandleMessage are ignored
    /// while it is null.
    /// </summary>
    private SoundOutBridge soundBridge;
    private readonly ChannelDescriptor serviceChannel = new ChannelDescriptor(RaChannelConnectionType.Tcp, null);
    /// <summary>
    /// Guards replacing and disposing heartbeatTimer, because Send can run on timer, thread-pool
    /// and listener threads at the same time.
    /// </summary>
    private readonly object timerLock = new object();
    /// <summary>
    /// One handler per remote client id, filled by EnsureFileTransferEventsHandler and emptied when
    /// the session ends or closes.
    /// </summary>
    private readonly Dictionary<string, FileTransferHandler> fileTransferHandlers = new Dictionary<string, FileTransferHandler>();

    /// <summary>
    /// Private so that GetInstance is the only way to create the host.
    /// </summary>
    private RaServerHost()
    {
        // If creating the session or the channel throws, the error is only logged; the instance is
        // still built and the readonly fields that were not reached stay null.
        try
        {
            this.session = new SessionCore();
            // Registers this object as the session's delegate, so session events arrive at the
            // IServiceDelegate methods further down.
            this.session.SetDelegate(this);

            // Passing Send as the transport makes every request of the channel go out on the
            // service channel and rearm the heartbeat.
            this.messageChannel = new MessageChannel(Messages.ServiceName(), this.Send);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.CreateErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    /// <summary>
    /// Creates the host on the first call and returns the same object on every later call.
    /// </summary>
    internal static RaServerHost GetInstance()
    {
        if (instance == null)
        {
            instance = new RaServerHost();
        }

        return instance;

    }

    /// <summary>
    /// Sets up routing for the service channel and opens the loopback listener; failures are logged
    /// rather than thrown.
    /// </summary>
    public void Start()
    {
        try
        {
            this.channelHandlers = new List<ChannelHandler>
            {
                new ChannelHandler {Channel = this.serviceChannel, Callback = this.HandleMessage}
            };

            this.StartListener();

            // GetListeningPort reports the port the operating system chose, because the listener
            // binds to port 0.
            ServiceLog.DebugArgs(Messages.StartedFormat(), Messages.ServiceName(), this.GetListeningPort());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.StartErrorFormat(), Messages.ServiceName()), ex);
        }

    }

    /// <summary>
    /// Shuts down in order: stop channel requests, end the session (which also stops the
    /// heartbeat), close the listener, then release transfer and item state.
    /// </summary>
    public void Stop()
    {
        try
        {
            this.messageChannel.Close();

            this.EndSession(Messages.StopReason());

            this.StopListener();

            // The IsCreated check shuts the transfer manager down only when something has already
            // created it.
            if (TransferManager.IsCreated())
            {
                TransferManager.GetInstance().Shutdown();
            }

            ItemHost.GetInstance().ClearItems();
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.StopErrorFormat(), Messages.ServiceName()), ex);
        }

    }

    /// <summary>
    /// Drops every remote connection with the InvitationHostRejected reason code.
    /// </summary>
    public void Disconnect()
    {
        this.session.DisconnectAll(RaClientDisconnectReasonCode.InvitationHostRejected);
    }

    /// <summary>
    /// Returns 0 while the listener has no local endpoint, otherwise the port picked when it bound
    /// to port 0.
    /// </summary>
    public int GetListeningPort()
    {
        if (this.listener.GetLocalEndPoint() == null)
        {
            return 0;
        }

        return this.listener.GetLocalEndPoint().Port;

    }

    /// <summary>
    /// The flags are stored before the server starts, so callbacks fired during StartServer already
    /// see the right transit mode and watcher.
    /// </summary>
    public void StartSession(int processId, bool isTransitServer, bool isWatcherEnabled)
    {
        this.isTransitServer = isTransitServer;

        if (isWatcherEnabled)
        {
            // The watcher is seeded with the session state at this moment, so it starts from the
            // current state and not from a default.
            this.stateWaiter = new SioStateWaiter(this.session.GetState());
        }

        // The server environment is prepared before StartServer because the server starts right
        // after with that environment.
        ServerEnvironment.GetInstance().Prepare();

        this.session.StartServer(processId);

    }

    /// <summary>
    /// Tears the session down completely by disposing it. CloseSession instead asks the session to
    /// close the server for the known client process. Both reset the client id, drop file-transfer
    /// handlers and stop the heartbeat.
    /// </summary>
    public void EndSession(string message)
    {

        ServiceLog.DebugArgs(Messages.SessionEndedFormat(), Messages.ServiceName(), message);

        if (this.stateWaiter != null)
        {
            // Reports a final status to the watcher so that a TryGetSessionState caller waiting on
            // it is released.
            this.stateWaiter.SetStatus(false, true);
        }

        this.session.Dispose();

        // Resetting to 0 marks that no client process is attached.
        this.clientProcessId = 0;
        this.fileTransferHandlers.Clear();

        this.StopHeartbeat();
    }

    /// <summary>
    /// Used when stopOnConnectionLoss is set and the listener drops while connections remain.
    /// </summary>
    private void CloseSession()
    {
        ServiceLog.DebugArgs(Messages.SessionClosedFormat(), Messages.ServiceName());

        if (this.stateWaiter != null)
        {
            this.stateWaiter.SetStatus(false, true);
        }

        this.session.CloseServer(this.clientProcessId);

        this.clientProcessId = 0;
        this.fileTransferHandlers.Clear();

        this.StopHeartbeat();
    }

    /// <summary>
    /// Lock-free add: it combines against the value last read and retries if another thread changed
    /// restartHandler in between. For example, if two threads add at once, the loser's exchange
    /// returns the winner's delegate, so it loops and combines again with that delegate instead of
    /// overwriting it.
    /// </summary>
    public void AddRestartHandler(RestartHandler handler)
    {
        RestartHandler previous;
        RestartHandler current = this.restartHandler;
        do
        {
            previous = current;
            RestartHandler combined = (RestartHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<RestartHandler>(ref this.restartHandler, combined, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Same retry loop as AddRestartHandler, but it removes the handler; removing one that is not
    /// registered leaves the delegate as it is.
    /// </summary>
    public void RemoveRestartHandler(RestartHandler handler)
    {
        RestartHandler previous;
        RestartHandler current = this.restartHandler;
        do
        {
            previous = current;
            RestartHandler reduced = (RestartHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<RestartHandler>(ref this.restartHandler, reduced, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Runs the handlers on a thread-pool thread so that the session callback returns at once;
    /// isShutdown is always false here.
    /// </summary>
    public void OnRestartAppRequest(int restartCode)
    {
        Task.Run(
            delegate
               {
                // Handlers are read from the field when the task runs, so handlers added or
                // removed before that are taken into account.
                if (this.restartHandler != null)
                {
                    // The flag covers the whole handler call, so a delayed client restart started
                    // by a disconnect in this window returns early.
                    this.isRestarting = true;
                    this.restartHandler(false, restartCode);
                    this.isRestarting = false;
                }
            });
    }

    /// <summary>
    /// Blocks until the watcher signals, then reports whether this machine is in the host role and
    /// whether work is in progress. The returned flag tells whether the answer came from the
    /// watcher.
    /// </summary>
    public bool TryGetSessionState(out bool isInHostRole, out bool isWorkInProgress)
    {
        // Fallback answer used when there is no watcher or the wait fails: host role means the
        // session is in the server-connected state.
        isInHostRole = this.session.GetState() == SioState.OnSioServerConnected;

        isWorkInProgress = false;

        bool flag;
        if (this.stateWaiter == null)
        {
            // With no watcher the method still returns true, with the fallback answer, and logs an
            // error.
            flag = true;

            ServiceLog.ErrorArgs(Messages.WatcherMissingFormat(), Messages.ServiceName());
        }
        else
        {
            // Its outputs are used only when the signal arrives; otherwise the fallback answer
            // from the session state is kept and false is returned.
            flag = this.stateWaiter.WaitForSignal();

            if (flag)
            {
                isInHostRole = this.stateWaiter.GetReady();
                isWorkInProgress = this.stateWaiter.GetStopped();
            }

            // The watcher is closed after each query, whether or not the wait succeeded.
            this.stateWaiter.Close();
        }

        return flag;
    }

    /// <summary>
    /// Acts only when the connection actually changed and the local client is not connected; the
    /// count it returns is not used here.
    /// </summary>
    public void HandleConnectionChange(ConfigChangedArgs option)
    {
        if (!option.ConnectionChanged)
        {
            return;
        }

        if (this.IsListenerConnected())
        {
            return;
        }

        this.session.GetConnectionCount();
    }

    /// <summary>
    /// Any previous listener is closed first, which also clears channelHandlers.
    /// </summary>
    private void StartListener()
    {
        if (this.listener != null)
        {
            this.StopListener();
        }

        this.listener = new NetworkListener(true);
        // Packets go to OnListenerMessage for routing, and drops go to OnListenerDisconnected for
        // the idle, close or restart decision.
        this.listener.AddMessageHandler(new MessageReceivedHandler(this.OnListenerMessage));
        this.listener.AddDisconnectHandler(this.OnListenerDisconnected);

        // Binds to loopback on port 0, so only local processes can connect and the operating
        // system picks a free port.
        this.listener.Listen(IPAddress.Loopback, 0, RaConfigStatic.ServiceNetObjectsServerId, RaConfigStatic.ServiceNetObjectsPrefix);
    }

    private void StopListener()
    {
        if (this.listener != null)
        {
            this.listener.Close();
            this.listener = null;
        }

        // Clears routing together with the listener.
        this.channelHandlers = null;
    }

    private bool IsListenerConnected()
    {
        return this.listener != null && this.listener.IsConnected();

    }

    private bool IsClientReady()
    {
        return this.listener != null && this.listener.IsClientReady();

    }

    /// <summary>
    /// Polls IsClientReady every 100 ms and gives up once more than 30000 ms have passed. For
    /// example, a client that becomes ready after 2.35 s is seen on the next poll, after about 24
    /// checks. The calling thread is blocked for the whole wait.
    /// </summary>
    private bool WaitForClient()
    {

        Stopwatch watch = Stopwatch.StartNew();

        while (true)
        {
            if (this.IsClientReady())
            {
                return true;
            }

            if (watch.ElapsedMilliseconds > 30000)
            {
                watch.Stop();

                return false;
            }

            // Blocking wait, because this method runs synchronously inside ConfirmConnection.
            Task.Delay(100).Wait();
        }
    }

    /// <summary>
    /// Picks the first registered handler whose channel matches the packet's key and hands it the
    /// sender id, text and data; packets for other channels are dropped.
    /// </summary>
    private void OnListenerMessage(object sender, ListenerMessageEventArgs e)
    {
        ChannelHandler client = this.channelHandlers.FirstOrDefault(p => p.Channel.Matches(e.Packet.ChannelKey));
        if (client != null)
        {
            client.Callback(e.Packet.SenderId.ToString(), e.Packet.Message.Text, e.Packet.Message.Data, null);
        }
    }

    /// <summary>
    /// Dispatches on an exact match of the command text; each payload is decoded by a dedicated
    /// handler. Text that matches no command and is not a channel response is ignored. Any
    /// exception is logged with the text and swallowed, so one bad payload does not break the
    /// listener callback.
    /// </summary>
    private void HandleMessage(string remoteDeviceId, string text, byte[] buffer, object[] userState = null)
    {
        try
        {
            if (text == Messages.StartSessionCommand())
            {
                // Starts as a normal, non-transit server without a watcher, using the client
                // process id from the payload.
                this.HandleStartSession(buffer);
            }
            else if (text == Messages.AttachCommand())
            {
                this.HandleAttach(buffer);
            }
            else if (text == Messages.EchoRequest())
            {
                // Echo needs no payload and answers at once; the send also rearms the heartbeat.
                this.Send(Messages.EchoResponse());
            }
            else if (text == Messages.SetLocalModeCommand())
            {
                this.session.SetLocalMode();
            }
            else if (text == Messages.SwitchToStandardModeCommand())
            {
                this.session.SwitchToStandardMode();
            }
            else if (text == Messages.SetPortMappingCommand())
            {
                this.SetPortMappingPublicPort(buffer);
            }
            else if (text == Messages.AddClientApplicationCommand())
            {
                this.HandleAddClientApplication(buffer);
            }
            else if (text == Messages.UpdateClientApplicationCommand())
            {
                this.HandleUpdateClientApplication(buffer);
            }
            else if (text == Messages.SetClientEnabledCommand())
            {
                this.HandleSetClientEnabled(buffer);
            }
            else if (text == Messages.ServerInfoRequest())
            {
                this.HandleServerInfoRequest(buffer);
            }
            else if (text == Messages.StartViewerCommand())
            {
                this.HandleStartViewer(buffer);
            }
            else if (text == Messages.CreateInvitationCommand())
            {
                this.HandleCreateInvitation(buffer);
            }
            else if (text == Messages.AcceptInvitationCommand())
            {
                this.HandleAcceptInvitation(buffer);
            }
            else if (text == Messages.ResolveInvitationCommand())
            {
                this.HandleResolveInvitation(buffer);
            }
            else if (text == Messages.StartAsInvitationClientCommand())
            {
                this.HandleStartAsInvitationClient(buffer);
            }
            else if (text == Messages.ResetViewerIdleTimeCommand())
            {
                this.session.ResetViewerIdleTime();
            }
            else if (text == Messages.AccountsRequest())
            {
                this.HandleAccountsRequest(buffer);
            }
            else if (text == Messages.StartViewerForLogonCommand())
            {
                this.HandleStartViewerForLogon(buffer);
            }
            else if (text == Messages.StopViewerForLogonCommand())
            {
                this.session.StopViewerForLogon();
            }
            else if (text == Messages.LogonDataRequest())
            {
                this.HandleLogonDataRequest(buffer);
            }
            else if (text == Messages.StopClientCommand())
            {
                this.session.StopClient();
            }
            else if (text == Messages.DisconnectAllCommand())
            {
                this.HandleDisconnectAll(buffer);
            }
            else if (text == Messages.DisconnectClientCommand())
            {
                this.HandleDisconnectClient(buffer);
            }
            else if (text == Messages.CloseServerAndViewerCommand())
            {
                this.session.CloseServerAndViewer();
            }
            else if (text == Messages.DisconnectConnectionCommand())
            {
                this.HandleDisconnectConnection(buffer);
            }
            else if (text == Messages.SetActiveAudioUserCommand())
            {
                this.HandleSetActiveAudioUser(buffer);
            }
            else if (text == Messages.ShowMessageResponseCommand())
            {
                this.HandleShowMessageResponse(buffer);
            }
            else if (text == Messages.StartChatCommand())
            {
                this.HandleStartChat(buffer);
            }
            else if (text == Messages.ChatMessageCommand())
            {
                this.HandleChatMessage(buffer);
            }
            else if (text == Messages.ChatTypeCommand())
            {
                this.HandleChatType(buffer);
            }
            else if (text == Messages.SetClientControlEnabledCommand())
            {
                this.HandleSetClientControlEnabled(buffer);
            }
            else if (text == Messages.ServerStateRequest())
            {
                this.HandleServerStateRequest(buffer);
            }
            else if (text == Messages.ServerIdentityRequest())
            {
                this.HandleServerIdentityRequest(buffer);
            }
            else if (text == Messages.ConnectionCountRequest())
            {
                this.HandleConnectionCountRequest(buffer);
            }
            else if (text == Messages.ConnectionsRequest())
            {
                this.HandleConnectionsRequest(buffer);
            }
            else if (text == Messages.ResolveExternalRequestCommand())
            {
                this.HandleResolveExternalRequest(buffer);
            }
            else if (text == Messages.OpenTicketCommand())
            {
                this.HandleOpenTicket(buffer);
            }
            else if (text == Messages.OpenConversationCommand())
            {
                this.HandleOpenConversation(buffer);
            }
            else if (text == Messages.SoundStartCommand())
            {
                // Sound commands are ignored until GetAudioEventsHandler has created the bridge.
                if (this.soundBridge != null)
                {
                    this.soundBridge.StartPlayback();
                }
            }
            else if (text == Messages.SoundStopCommand())
            {
                if (this.soundBridge != null)
                {
                    this.soundBridge.StopPlayback();
                }
            }
            else if (text == Messages.SoundDataCommand())
            {
                if (this.soundBridge != null)
                {
                    this.soundBridge.WriteSoundData(buffer);
                }
            }
            else if (ChannelRequests.IsResponse(text))
            {
                this.messageChannel.HandleResponse(text, buffer);
            }
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.HandleMessageErrorFormat(), Messages.ServiceName(), text), ex);
        }
    }

    /// <summary>
    /// The single outbound path: the message channel, file-transfer handlers and sound bridge all
    /// receive this method as their sender. It always returns true, and every call rearms the
    /// heartbeat, so heartbeats go out only after HeartbeatDelay of silence.
    /// </summary>
    private bool Send(string text, byte[] buffer = null)
    {
        ListenerMessage packet = new ListenerMessage
        {
            Text = text
        };

        if (buffer != null)
        {
            // Data is set only when given, so commands without a payload go out as text only.
            packet.Data = buffer;
        }

        this.listener.Send(this.serviceChannel, packet, null);
        this.RestartHeartbeat();

        return true;
    }

    /// <summary>
    /// Replaces any pending timer with a new one-shot timer due after HeartbeatDelay. Because
    /// OnHeartbeat itself sends, a connected client gets a heartbeat about every 8 s.
    /// </summary>
    private void RestartHeartbeat()
    {
        lock (this.timerLock)
        {
            if (this.heartbeatTimer != null)
            {
                this.heartbeatTimer.Dispose();
            }

            // A period of Timeout.Infinite makes the timer fire once; repeating depends on the
            // next Send rearming it.
            this.heartbeatTimer = new Timer(this.OnHeartbeat, null, 
                HeartbeatDelay, Timeout.Infinite);
        }
    }

    /// <summary>
    /// Disposal errors are ignored so that ending or closing a session always runs to the end.
    /// </summary>
    private void StopHeartbeat()
    {
        lock (this.timerLock)
        {
            try
            {
                if (this.heartbeatTimer != null)
                {
                    this.heartbeatTimer.Dispose();
                }
            }
            catch
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Sends a heartbeat only while the listener is connected. When it is not, nothing is sent and
    /// the timer stays unarmed until the next Send. Errors are swallowed because this runs on a
    /// timer thread.
    /// </summary>
    private void OnHeartbeat(object state)
    {
        try
        {
            if (this.listener.IsConnected())
            {
                this.Send(Messages.HeartbeatRequest());
            }
        }
        catch
        {
            // Ignored
        }
    }

    /// <summary>
    /// Decides what to do when the client connection drops. An idle session needs nothing. A
    /// session with no remote connections tells the client to go idle. With stopOnConnectionLoss
    /// the session is closed. Otherwise the client is restarted: by command when its process id is
    /// unknown, or by killing and relaunching it after a delay.
    /// </summary>
    private void OnListenerDisconnected(object sender, EventArgs e)
    {

        string connectionStateText = string.Format(Messages.ListenerDisconnectedFormat(), Messages.ServiceName());

        ServiceLog.DebugArgs(connectionStateText);

        if (this.session.GetState() == SioState.Idle)
        {
            return;
        }

        // Example: state is not Idle and the count is 0, so IdleClientCommand is sent and none of
        // the close or restart branches run.
        if (this.session.GetConnectionCount() == 0)
        {
            this.Send(Messages.IdleClientCommand());
        }
        else if (this.stopOnConnectionLoss)
        {
            ServiceLog.DebugArgs(Messages.StopOnConnectionLossFormat(), connectionStateText);

            this.CloseSession();
        }
        else
        {
            if (this.clientProcessId == 0)
            {
                this.Send(Messages.RestartCommand());
            }
            else
            {
                // Runs on the thread pool so the disconnect callback is not held up by the 5 s
                // delay.
                Task.Run(this.RestartClientAfterDelay);
            }
        }
    }

    /// <summary>
    /// Payload: one Int32 client process id, stored so that later disconnects can target that
    /// process.
    /// </summary>
    private void HandleStartSession(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.clientProcessId = reader.ReadInt32();

        this.StartSession(this.clientProcessId, false, false);

    }

    /// <summary>
    /// Attaching always clears transit mode, so events are forwarded to this client again.
    /// </summary>
    private void HandleAttach(byte[] buffer)
    {
        this.isTransitServer = false;
        MessageReader reader = new MessageReader(buffer);

        this.clientProcessId = reader.ReadInt32();

        this.session.Attach(this.clientProcessId);
    }

    /// <summary>
    /// A null or empty port string passes a null mapping to the session; anything else must be
    /// accepted by PublicPortMapping.Parse or HandleMessage logs the error.
    /// </summary>
    private void SetPortMappingPublicPort(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        string publicPortString = reader.ReadString(typeof(short));
        PublicPortMapping externalMappingPort = string.IsNullOrEmpty(publicPortString) ? null : PublicPortMapping.Parse(publicPortString);

        this.session.SetPublicPortMapping(externalMappingPort);
    }


    private void HandleAddClientApplication(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        // The kind arrives as a byte and is parsed through its decimal text, so Enum.Parse returns
        // the value with that number even if no named member has it; for example, byte 3 becomes
        // the kind with value 3.
        this.session.AddClientApplication((ServiceData.ApplicationKind)Enum.Parse(typeof(ServiceData.ApplicationKind), reader.ReadByte()
            .ToString()), reader.ReadString(typeof(int)));
    }

    private void HandleUpdateClientApplication(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.session.UpdateClientApplication(reader.ReadString(typeof(int)));
    }

    private void HandleSetClientEnabled(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.session.SetClientEnabled(reader.ReadBoolean());
    }

    /// <summary>
    /// Request pattern shared by the other query handlers: the first string is the message text for
    /// the reply, and the reply data is built fresh and sent back under that text.
    /// </summary>
    private void HandleServerInfoRequest(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);
        string response = reader.ReadString(typeof(byte));
        MessageWriter innerWriter = new MessageWriter();
        innerWriter.WriteString(this.session.GetServerInfo().ToString(), typeof(int));

        this.Send(response, innerWriter.ToArray());
    }

    private void HandleStartViewer(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        // Field order: screen config string, then a boolean passed as the second StartViewer
        // argument.
        this.session.StartViewer(ScreenConfig.FromString(reader.ReadString(typeof(int))), reader.ReadBoolean());
    }

    private void HandleCreateInvitation(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        // Two bytes parsed numerically into type and direction, then a settings string; the fields
        // are read in that order.
        this.session.CreateInvitation((InvitationType)Enum.Parse(typeof(InvitationType), reader.ReadByte()
            .ToString()), (InvitationDirection)Enum.Parse(typeof(InvitationDirection), reader.ReadByte()
            .ToString()), InvitationSettings.Parse(reader.ReadString(typeof(short))));
    }

    private void HandleAcceptInvitation(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.session.AcceptInvitation(Invitation.FromString(reader.ReadString(typeof(short))));
    }

    private void HandleResolveInvitation(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.session.ResolveInvitation(reader.ReadString(typeof(byte)));
    }

    private void HandleStartAsInvitationClient(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.session.StartAsInvitationClient(Invitation.FromString(reader.ReadString(typeof(short))));
    }

    private void HandleAccountsRequest(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        string response = reader.ReadString(typeof(byte));

        MessageWriter innerWriter = new MessageWriter();
        innerWriter.WriteString(this.session.GetWindowsAccounts(), typeof(byte));

        this.Send(response, innerWriter.ToArray());
    }

    private void HandleStartViewerForLogon(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        // Reads two strings in sequence: the first is passed as the first argument of
        // StartViewerForLogon, the second as its second argument.
        this.session.StartViewerForLogon(reader.ReadString(typeof(byte)), reader.ReadString(typeof(int)));
    }

    private void HandleLogonDataRequest(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        string response = reader.ReadString(typeof(byte));

        MessageWriter innerWriter = new MessageWriter();
        // The reply holds a single boolean.
        innerWriter.WriteBoolean(this.session.GetLogonData());

        this.Send(response, innerWriter.ToArray());
    }

    private void HandleResolveExternalRequest(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.session.ResolveExternalRequest(reader.ReadString(typeof(byte)), reader.ReadString(typeof(int)));
    }

    private void HandleDisconnectAll(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        // The reason code comes as an Int32 and is parsed numerically, like the other enum fields.
        this.session.DisconnectAll((RaClientDisconnectReasonCode)Enum.Parse(typeof(RaClientDisconnectReasonCode), reader.ReadInt32()
            .ToString()));
    }

    private void HandleDisconnectClient(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        // Client id first, then the numeric reason code.
        this.session.DisconnectClient(reader.ReadString(typeof(byte)), (RaClientDisconnectReasonCode)Enum.Parse(typeof(RaClientDisconnectReasonCode), reader.ReadInt32()
            .ToString()));
    }

    private void HandleDisconnectConnection(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.session.DisconnectConnection(reader.ReadString(typeof(byte)));
    }

    private void HandleSetActiveAudioUser(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.session.SetActiveAudioUser(reader.ReadString(typeof(byte)), RaAudioParameters.FromString(reader.ReadString(typeof(short))));
    }

    private void HandleShowMessageResponse(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.session.SetMessageResponse(reader.ReadString(typeof(byte)));
    }

    private void HandleStartChat(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.session.StartChat(reader.ReadString(typeof(byte)), reader.ReadBoolean());
    }

    /// <summary>A chat line of this machine's user to a partner.</summary>
    private void HandleChatMessage(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        // The payload string is JSON and is parsed into the chat message before it is passed to
        // the session.
        this.session.SendChatMessage(JsonText.Parse<ChatMessage>(reader.ReadString(typeof(int))));
    }

    private void HandleChatType(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.session.SendChatTypeNotification(JsonText.Parse<ChatTypeNotification>(reader.ReadString(typeof(int))));
    }

    /// <summary>Turns control of this machine on or off for the partner with the client id.</summary>
    private void HandleSetClientControlEnabled(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.session.SetClientControlEnabled(reader.ReadString(typeof(byte)));
    }

    /// <summary>
    /// Reply layout: the state as Int32, then the two strings filled by GetServerState, in that
    /// order.
    /// </summary>
    private void HandleServerStateRequest(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        string response = reader.ReadString(typeof(byte));

        string testing;
        string errorCodeString;
        SioState state = this.session.GetServerState(out testing, out errorCodeString);

        MessageWriter innerWriter = new MessageWriter();
        innerWriter.WriteInt32((int)state);
        innerWriter.WriteString(testing, typeof(int));
        innerWriter.WriteString(errorCodeString, typeof(int));

        this.Send(response, innerWriter.ToArray());
    }

    private void HandleServerIdentityRequest(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        string response = reader.ReadString(typeof(byte));

        MessageWriter innerWriter = new MessageWriter();

        SioServerIdentity currentIdentity = this.session.GetServerIdentity();
        // A null identity is written as a null string.
        innerWriter.WriteString(currentIdentity?.ToString(), typeof(int));

        this.Send(response, innerWriter.ToArray());
    }

    private void HandleConnectionCountRequest(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        string response = reader.ReadString(typeof(byte));

        MessageWriter innerWriter = new MessageWriter();
        innerWriter.WriteInt32(this.session.GetConnectionCount());

        this.Send(response, innerWriter.ToArray());
    }

    /// <summary>
    /// Reply layout: an Int32 count followed by one connection string per entry, so the receiver
    /// reads the count and then that many strings.
    /// </summary>
    private void HandleConnectionsRequest(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        string response = reader.ReadString(typeof(byte));

        MessageWriter innerWriter = new MessageWriter();
        innerWriter.WriteInt32(this.session.GetConnectionCount());

        foreach (IncomingConnection connection in this.session.GetIncomingConnections())
        {
            innerWriter.WriteString(connection.ToString(), typeof(int));
        }

        this.Send(response, innerWriter.ToArray());
    }

    private void HandleOpenTicket(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        this.session.OpenTicket(reader.ReadString(typeof(byte)), reader.ReadInt32());
    }

    /// <summary>
    /// Payload: client id, an optional boolean as text, an Int32 count, then that many GUID
    /// strings. An empty flag string becomes null, otherwise bool.Parse needs "true" or "false" in
    /// any case. A count of 0 or less leaves ticketIds null.
    /// </summary>
    private void HandleOpenConversation(byte[] buffer)
    {
        MessageReader reader = new MessageReader(buffer);

        string clientId = reader.ReadString(typeof(byte));
        string isAddToList = reader.ReadString(typeof(byte));

        bool? nullable_isAddToList = null;
        if (!string.IsNullOrEmpty(isAddToList))
        {
            nullable_isAddToList = bool.Parse(isAddToList);
        }

        List<Guid> ticketIds = null;

        int count = reader.ReadInt32();
        if (count > 0)
        {
            ticketIds = new List<Guid>(count);
            for (; count > 0; count--)
            {
                ticketIds.Add(Guid.Parse(reader.ReadString(typeof(byte))));
            }
        }

        // The indexer needs a handler already registered by EnsureFileTransferEventsHandler for
        // this client id; otherwise it throws, and HandleMessage logs the error.
        this.fileTransferHandlers[clientId].GetTransferService()
            .OpenConversation(nullable_isAddToList, ticketIds);
    }

    /// <summary>
    /// Session callback: sends the new screen state as one byte, except in transit mode.
    /// </summary>
    public void ScreenStateUpdated(ScreenState state)
    {
        try
        {
            if (this.isTransitServer)
            {
                return;
            }
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteByte((byte)state);

            this.Send(Messages.ScreenStateUpdatedEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.ScreenStateErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    public void SetVisibleConnectionSoundState(string clientId, RaSoundState soundState)
    {
        try
        {
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteString(clientId, typeof(byte));
            innerWriter.WriteByte((byte)soundState);

            this.Send(Messages.SoundStateEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.SoundStateErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    /// <summary>
    /// The client is notified only outside transit mode, but the watcher is fed in both modes,
    /// because TryGetSessionState depends on it.
    /// </summary>
    public void SioServerStateChanged(SioState state, string instanceId, string testing)
    {
        try
        {
            if (!this.isTransitServer)
            {
                MessageWriter innerWriter = new MessageWriter();
                innerWriter.WriteInt32((int)state);
                innerWriter.WriteString(instanceId, typeof(int));
                innerWriter.WriteString(testing, typeof(int));

                this.Send(Messages.ServerStateChangedEvent(), innerWriter.ToArray());
            }

            // Watcher
            if (this.stateWaiter != null)
            {
                this.stateWaiter.OnStateChanged(state);
            }
            
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.ServerStateErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    public void OnClientLogin(string clientId)
    {
        try
        {
            if (this.isTransitServer)
            {
                return;
            }
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteString(clientId, typeof(byte));

            this.Send(Messages.ClientLoginEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.ClientLoginErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    /// <summary>
    /// When the client is connected it gets the list-change event with the autorun flag. When it is
    /// not connected and no remote connections remain, the host sends the no-connections command
    /// and raises an external open-ticket request with no argument.
    /// </summary>
    public void IncomingConnectionsListChanged(bool autorun)
    {
        try
        {
            if (this.listener.IsConnected())
            {
                MessageWriter innerWriter = new MessageWriter();
                innerWriter.WriteBoolean(autorun);

                this.Send(Messages.ConnectionsChangedEvent(), innerWriter.ToArray());
            }
            else
            {
                if (this.session.GetConnectionCount() == 0)
                {
                    this.Send(Messages.NoConnectionsCommand());

                    ExternalRequests.Send(ExternalRequestType.OpenTicketById, null);
                }
            }

        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.ConnectionsChangedErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    public void OnShowMessageRequest(string message)
    {
        try
        {
            if (this.isTransitServer)
            {
                ServiceLog.DebugArgs(Messages.ShowMessageSkippedFormat(), Messages.ServiceName(), message);
                return;
            }

            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteString(message, typeof(int));

            this.Send(Messages.ShowMessageEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.ShowMessageErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    /// <summary>
    /// Asks the client to approve a control request and waits with no timeout for its boolean
    /// answer. It returns false when the client is not connected, when the answer is null, or when
    /// the request throws.
    /// </summary>
    public bool OnControlRequest(IncomingConnection incomingConnection, bool isCompleted)
    {
        string text = string.Format(Messages.ControlRequestFormat(), Messages.ServiceName());

        bool result;

        try
        {
            if (!this.IsListenerConnected())
            {
                ServiceLog.ErrorArgs(Messages.ClientNotConnectedFormat(), text);

                result = false;

            }
            else
            {

                MessageWriter innerWriter = new MessageWriter();
                // A fresh request id is written first so that messageChannel can match the
                // client's response to this call.
                string requestID = ChannelRequests.NewRequestId();
                innerWriter.WriteString(requestID, typeof(byte));
                innerWriter.WriteString(incomingConnection.ToString(), typeof(int));
                innerWriter.WriteBoolean(isCompleted);

                byte[] buffer = this.messageChannel.SendRequest(Messages.ControlRequestEvent(), requestID, innerWriter.ToArray(), Timeout.Infinite);
                if (buffer == null)
                {
                    result = false;
                }
                else
                {
                    MessageReader reader = new MessageReader(buffer);
                    result = reader.ReadBoolean();
                }
            }
        }
        catch (Exception ex)
        {
            // A missing response is logged as an error with its message; other failures are logged
            // with the exception.
            if (ex is NotReceivedResponseException)
            {
                ServiceLog.ErrorArgs(Messages.NoResponseFormat(), text, ex.Message);
            }
            else
            {
                ServiceLog.InfoException(text, ex);
            }
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Same request pattern as OnControlRequest, adding a password and an identity string to the
    /// payload; the reply is a single boolean.
    /// </summary>
    public bool OnSwitchRolesGeneralRequest(IncomingConnection incomingConnection, string password, string identity)
    {
        string text = string.Format(Messages.SwitchRolesRequestFormat(), Messages.ServiceName());

        bool result;
        try
        {
            if (!this.IsListenerConnected())
            {
                ServiceLog.ErrorArgs(Messages.ClientNotConnectedFormat(), text);
                result = false;
            }
            else
            {
                MessageWriter innerWriter = new MessageWriter();
                string requestID = ChannelRequests.NewRequestId();
                innerWriter.WriteString(requestID, typeof(byte));
                innerWriter.WriteString(incomingConnection.ToString(), typeof(int));
                innerWriter.WriteString(password, typeof(byte));
                innerWriter.WriteString(identity, typeof(int));
                byte[] buffer = this.messageChannel.SendRequest(Messages.SwitchRolesRequestEvent(), requestID, innerWriter.ToArray(), Timeout.Infinite);
                if (buffer == null)
                {
                    result = false;
                }
                else
                {
                    MessageReader reader = new MessageReader(buffer);
                    result = reader.ReadBoolean();
                }
            }
        }
        catch (Exception ex)
        {
            if (ex is NotReceivedResponseException)
            {
                ServiceLog.ErrorArgs(Messages.NoResponseFormat(), text, ex.Message);
            }
            else
            {
                ServiceLog.InfoException(text, ex);
            }
            result = false;
        }

        return result;
    }

    /// <summary>
    /// One-way notice to the client with the result of a role switch; no answer is awaited.
    /// </summary>
    public void OnSwitchRolesGeneralResponse(IncomingConnection incomingConnection, bool result, string password, string identity)
    {
        try
        {
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteString(incomingConnection.ToString(), typeof(int));
            innerWriter.WriteBoolean(result);
            innerWriter.WriteString(password, typeof(byte));
            innerWriter.WriteString(identity, typeof(int));

            this.Send(Messages.SwitchRolesResponseEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.SwitchRolesResponseErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    /// <summary>
    /// Asks the client for the switch-roles password and waits at most 5000 ms. It returns null on
    /// a null answer, a timeout or any other failure.
    /// </summary>
    public string GetSwitchRolesPassword()
    {
        string text = string.Format(Messages.SwitchRolesPasswordErrorFormat(), Messages.ServiceName());

        try
        {
            byte[] buffer = this.messageChannel.SendRequest(Messages.SwitchRolesPasswordRequest(), 5000);
            if (buffer == null)
            {
                return null;
            }
            MessageReader reader = new MessageReader(buffer);

            return reader.ReadString(typeof(byte));
        }
        catch (Exception ex)
        {
            if (ex is NotReceivedResponseException)
            {
                ServiceLog.ErrorArgs(Messages.NoResponseFormat(), text, ex.Message);
            }
            else
            {
                ServiceLog.InfoException(text, ex);
            }
        }
        return null;
    }

    public void ResetClientToHostRolesSwitch()
    {
        try
        {
            this.Send(Messages.ResetRolesSwitchEvent());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.ResetRolesSwitchErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    /// <summary>
    /// In transit mode every incoming connection is accepted with control enabled and the client is
    /// not asked; otherwise the decision goes to the client through ConfirmConnection.
    /// </summary>
    public bool ConfirmIncomingConnection(IncomingConnection incomingConnection, out RaConnectionErrorCode result, out string errorParameters)
    {
        if (this.isTransitServer)
        {
            result = RaConnectionErrorCode.Accepted;
            errorParameters = null;

            incomingConnection.ControlEnabled = true;

            return true;
        }

        return this.ConfirmConnection(Messages.ConfirmConnectionRequest(), incomingConnection, out result, out errorParameters);
    }

    public bool ConfirmJoinSessionPinMode(IncomingConnection incomingConnection, out RaConnectionErrorCode result, out string errorParameters)
    {
        return this.ConfirmConnection(Messages.ConfirmPinModeRequest(), incomingConnection, out result, out errorParameters);
    }

    /// <summary>
    /// Shared confirmation path. It waits up to 30 s for the client to be ready, sends the
    /// connection under the given request text and decodes the answer. The outputs start as
    /// Accepted and null and stay that way when the method returns false for a null answer or an
    /// exception, so callers must check the return value.
    /// </summary>
    private bool ConfirmConnection(string text, IncomingConnection incomingConnection, out RaConnectionErrorCode result, out string errorParameters)
    {
        string text2 = string.Format(Messages.ConfirmConnectionFormat(), Messages.ServiceName());

        result = RaConnectionErrorCode.Accepted;
        errorParameters = null;

        try
        {
            if (!this.WaitForClient())
            {
                // Only the readiness timeout sets a specific error code on the way out.
                result = RaConnectionErrorCode.WaitTimeEnd;

                ServiceLog.ErrorArgs(Messages.ClientNotConnectedFormat(), text2);

                return false;
            }

            MessageWriter innerWriter = new MessageWriter();
            string requestID = ChannelRequests.NewRequestId();
            innerWriter.WriteString(requestID, typeof(byte));
            innerWriter.WriteString(incomingConnection.ToString(), typeof(int));

            ServiceLog.DebugArgs(Messages.ConfirmConnectionSendingFormat(), text2, text);
            // No timeout: the call blocks until the client answers or messageChannel raises an
            // error.
            byte[] buffer = this.messageChannel.SendRequest(text, requestID, innerWriter.ToArray(), Timeout.Infinite);
            if (buffer == null)
            {
                return false;
            }

            MessageReader reader = new MessageReader(buffer);

            // Response layout read in order: accept flag, Int32 error code, error parameters
            // string, then the control-enabled flag, which is applied to the connection.
            bool flag = reader.ReadBoolean();
            result = (RaConnectionErrorCode)Enum.Parse(typeof(RaConnectionErrorCode), reader.ReadInt32()
                .ToString());
            errorParameters = reader.ReadString(typeof(int));
            incomingConnection.ControlEnabled = reader.ReadBoolean();

            return flag;
        }
        catch (Exception ex)
        {
            if (ex is NotReceivedResponseException)
            {
                ServiceLog.ErrorArgs(Messages.NoResponseFormat(), text2, ex.Message);
            }
            else
            {
                ServiceLog.InfoException(text2, ex);
            }
        }

        return false;
    }

    public void OnChatMessage(ChatMessage message)
    {
        try
        {
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteString(message.ToString(), typeof(int));

            this.Send(Messages.ChatMessageEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.ChatMessageErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    public void OnChatTypeNotification(ChatTypeNotification notification)
    {
        try
        {
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteString(notification.ToString(), typeof(int));

            this.Send(Messages.ChatTypeEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.ChatTypeErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    public void OnGenerateInvitationResponse(bool result, Invitation invitation, string errorParameters)
    {
        try
        {
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteBoolean(result);
            innerWriter.WriteString(invitation.ToString(), typeof(short));
            innerWriter.WriteString(errorParameters, typeof(int));

            this.Send(Messages.GenerateInvitationEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.GenerateInvitationErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    /// <summary>
    /// Missing begin or finish times are written as 0 ticks and a missing system info as a null
    /// string, so the field layout stays fixed whether or not they are present.
    /// </summary>
    public void OnResolveInvitationResponse(bool result, InvitationDirection direction, InvitationType type, string invitationUri, RaSystemInfo systemInfo, DateTime? beginTime, DateTime? finishedTime, SioErrorCode errorCode, string errorParameters)
    {
        try
        {
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteBoolean(result);
            innerWriter.WriteByte((byte)direction);
            innerWriter.WriteByte((byte)type);
            innerWriter.WriteString(invitationUri, typeof(byte));
            innerWriter.WriteString(systemInfo?.ToString(), typeof(int));
            innerWriter.WriteInt64(beginTime?.Ticks ?? 0);
            innerWriter.WriteInt64(finishedTime?.Ticks ?? 0);
            innerWriter.WriteInt32((int)errorCode);
            innerWriter.WriteString(errorParameters, typeof(int));

            this.Send(Messages.ResolveInvitationEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.ResolveInvitationErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    public void OnStartAsInvitationClient(Invitation invitation)
    {
        try
        {
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteString(invitation.ToString(), typeof(short));

            this.Send(Messages.StartAsInvitationClientEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.StartAsInvitationClientErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    public void OnInvitationRefusal(string emailAddress, string invitationUri)
    {
        try
        {
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteString(emailAddress, typeof(short));
            innerWriter.WriteString(invitationUri, typeof(int));

            this.Send(Messages.InvitationRefusalEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.InvitationRefusalErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    public void OnClientVideoRecorderState(IncomingConnection connection, bool isActive)
    {
        try
        {
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteString(connection.ToString(), typeof(int));
            innerWriter.WriteBoolean(isActive);

            this.Send(Messages.VideoRecorderStateEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.VideoRecorderStateErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    public void OnExternalNotification(ExternalNotification notification)
    {
        try
        {
            if (this.isTransitServer)
            {
                return;
            }
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteString(notification.ToString(), typeof(int));

            this.Send(Messages.ExternalNotificationEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.ExternalNotificationErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    public void OnAppUpdateRequest()
    {
        try
        {
            this.Send(Messages.AppUpdateEvent());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.AppUpdateErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    public void OpenManagedBackup(string lServiceLoginAndPassword)
    {
        try
        {
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteString(lServiceLoginAndPassword, typeof(short));

            this.Send(Messages.OpenManagedBackupEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.OpenManagedBackupErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    /// <summary>
    /// Layout: client id, the drop point as two Int32 values (left, then top), then the drop data
    /// string.
    /// </summary>
    public void OnFileTransferDropData(string clientId, FileDrop.DropInfo dropInfo, string dropDataInfo)
    {
        try
        {
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteString(clientId, typeof(byte));
            innerWriter.WriteInt32(dropInfo.PointToLeft);
            innerWriter.WriteInt32(dropInfo.PointToTop);
            innerWriter.WriteString(dropDataInfo, typeof(int));

            this.Send(Messages.FileDropEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.FileDropErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    public void OnClipboardData(ServiceData.ClipboardData data)
    {
        try
        {
            // Clipboard data is sent in the form produced by ServiceData.Serialize, not built with
            // MessageWriter.
            this.Send(Messages.ClipboardEvent(), ServiceData.Serialize(data));
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.ClipboardErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    public void SetStopScreenOperationsParameters(StopScreenOperationsArgs stopScreenOperationsArgs)
    {
        try
        {
            MessageWriter innerWriter = new MessageWriter();
            innerWriter.WriteString(stopScreenOperationsArgs.ToString(), typeof(short));

            this.Send(Messages.StopScreenOperationsEvent(), innerWriter.ToArray());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Messages.StopScreenOperationsErrorFormat(), Messages.ServiceName()), ex);
        }
    }

    /// <summary>
    /// Creates and attaches at most one handler per client id; later calls for the same id keep the
    /// first handler and do not attach the new token.
    /// </summary>
    public void EnsureFileTransferEventsHandler(string clientId, ITransferService adminToken)
    {
        FileTransferHandler events;
        if (!this.fileTransferHandlers.TryGetValue(clientId, out events))
        {
            // The handler sends its events through Send, so they travel on the service channel
            // like all other traffic.
            events = new FileTransferHandler(clientId, this.Send);
            events.Attach(adminToken);

            this.fileTransferHandlers.Add(clientId, events);
        }
    }

    /// <summary>
    /// Creates the bridge on first use and returns the same object afterwards; this enables the
    /// sound commands in HandleMessage.
    /// </summary>
    public ISoundOut GetAudioEventsHandler()
    {
        if (this.soundBridge == null)
        {
            this.soundBridge = new SoundOutBridge(this.Send);
        }

        return this.soundBridge;
    }

    /// <summary>
    /// Waits 5 s, then gives up if the client has reconnected or a restart request is running.
    /// Otherwise it kills the recorded client process and asks for a restart only when the kill
    /// succeeds. For example, if the process already exited, IsRunning is false, so no restart
    /// command is sent, but the id is still cleared.
    /// </summary>
    private void RestartClientAfterDelay()
    {
        Task.Delay(5000)
            .Wait();

        if (this.IsListenerConnected())
        {
            return;
        }

        if (this.isRestarting)
        {
            return;
        }

        bool isSuccessful = ProcessHelper.IsRunning((uint)this.clientProcessId);
        if (isSuccessful)
        {
            isSuccessful = ClientProcess.Terminate(this.clientProcessId);
        }

        // Cleared in every case so that a later disconnect takes the RestartCommand path.
        this.clientProcessId = 0;

        if (isSuccessful)
        {
            this.Send(Messages.RestartClientCommand());
        }
    }

    /// <summary>
    /// Signature of the restart callbacks: a shutdown flag and a restart code; OnRestartAppRequest
    /// always passes false for shutdown.
    /// </summary>
    public delegate void RestartHandler(bool isShutdown, int restartCode);

}
