using System;
using System.Collections.Generic;
using System.Linq;
using Quobject.EngineIoClientDotNet.ComponentEmitter;
using GalroLio.Common;
using GalroLio.Common.Properties;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using GalroLio.Common.ManagedSystem;

using Messages = Resources2.Messages;

public class PageCache : SioClientBase
{
    private const string ServiceName = "SioService";

    private IDataReader   accessHandler;
    private PingScheduler pingScheduler;

    private readonly ServiceRegistrar registrar;
    private readonly UnattendedAccessIdentity identity = new UnattendedAccessIdentity();

    private readonly ClientSessionList sessions = new ClientSessionList();
    private readonly SysCmdController sysCmd = new SysCmdController();
    public ClientSession CurrentSession()
    {
        return sessions.FindActive();
    }
    public readonly CryptoService CryptoService = new CryptoService();

    public PageCache() : base(false, Messages.cI())
    {
        registrar = new ServiceRegistrar(this);
        CryptoService.Initialize();

        InitPingScheduler();

        Cipher.Reset();
    }

    public void SetAccessHandler(IDataReader f)
    {
        accessHandler = f;
        if (f == null)
            return;
        registrar.OnAccessHandlerSet();
    }

    private void InitPingScheduler()
    {
        pingScheduler = new PingScheduler(Reconnect, Messages.cI());
    }

    public void Connect()
    {
        try
        {
            if (State != SioState.Disconnected)
                return;

            SetState(SioState.Offline, String.Empty);
            base.StartSioClient();

            RegisterHandlers();
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.CA(), Messages.cI()), ex);
        }
    }

    public void Disconnect()
    {
        sysCmd.Shutdown();
        pingScheduler.Disable();
        base.Disconnect(String.Empty);
        SetState(SioState.Disconnected, String.Empty);
    }

    private void RegisterHandlers()
    {
        try
        {
            Socket.On(Messages.ci(), new Action<object>(OnRegisterResponse));
            Socket.On(Messages.cJ(), new Action<object>(OnLoginRequest));
            Socket.On(Messages.cj(), new Action<object>(OnClientDisconnected));
            Socket.On(Messages.cK(), new Action<object>(OnClientIdentity));
            Socket.On(Messages.ck(), new Action<object>(OnPasswordAuth));
            Socket.On(Messages.cL(), new Action<object>(OnTwoFactorAuth));
            Socket.On(Messages.cl(), new Action<object>(OnSessionTarget));
            Socket.On(Messages.cM(), new Action<object>(OnCommandLineRequest));
            Socket.On(Messages.cm(), new Action<object>(OnCommandData));
            Socket.On(Messages.cN(), new Action<object>(OnCommandCancel));
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.CC(), Messages.cI()), ex);
        }
    }

    #region Connection handlers

    protected override void OnOpened()
    {
        pingScheduler.Enable();
        SetState(SioState.Connecting, String.Empty);
        registrar.OnConnected();
        Register();
    }

    protected override void OnSocketClosed(object reason)
    {
        HandleDisconnect(reason);
    }

    protected override void OnSocketError(object error)
    {
        HandleDisconnect(error);
    }

    private void HandleDisconnect(object reason)
    {
        try
        {
            SetState(SioState.Disconnected, reason == null ? String.Empty : reason.ToString());
            sessions.RemoveByName(null);
            Cipher.Reset();
            pingScheduler.Schedule(pingScheduler.NextInterval());
            registrar.OnDisconnected();
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.CD(), Messages.cI()), ex);
        }
    }

    private void OnRegisterResponse(object data)
    {
        try
        {
            JObject response = (JObject)data;
            ServerLocation location = new ServerLocation((JObject)response[Messages.cn()]);
            if (location.NamesOtherServer())
            {
                ServiceLog.DebugArgs(Messages.cO(), new object[] { Messages.cI(), Messages.co(), location.ToString() });
                location.BuildUri(ConfigServerHostName);
                UpdateServerUri(location);
            }

            if (!(Boolean)response[Messages.Cu()])
            {
                SioErrorCode errorCode;
                String errorText = ErrorParser.ReadError(response, out errorCode, Resources.strRegError_Unspecified);
                ServiceLog.DebugArgs(Messages.cP(), new object[] { Messages.cI(), Messages.co(), errorCode, errorText });
                if (errorCode == SioErrorCode.InvalidId)
                {
                    RaConfig.Instance.ServerConfig.GenerateNewId();
                    RaConfig.Instance.Save();
                    Register();
                }
                else
                    base.Disconnect(String.Format(Resources.strServiceRegistrationFailed, errorText));
                return;
            }

            SetState(SioState.Run, String.Empty);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Cr(), Messages.cI(), Messages.co()), ex);
            base.Disconnect(String.Format(Resources.strServiceRegistrationFailed, ex.Message));
        }
    }

    private void OnLoginRequest(object data)
    {
        Boolean accepted = true;
        RaUaErrorCode errorCode = RaUaErrorCode.NoError;
        String clientName = null;

        try
        {
            MessageReader reader = new MessageReader((Byte[])data);
            clientName = reader.ReadString(typeof(byte));
            Byte[] encryptedKey = reader.ReadBytes(typeof(int));
            Boolean encrypted = encryptedKey.Length > 0;
            String providerName = reader.HasMore(1) ? reader.ReadString(typeof(byte)) : String.Empty;
            ServiceLog.DebugArgs(Messages.cp(), new object[] { Messages.cI(), Messages.cQ(), clientName });
            if (encrypted != RaConfig.Instance.ServerConfig.IsEncryptionRequired)
            {
                accepted = false;
                errorCode = encrypted ? RaUaErrorCode.EncryptionRequestedButUnsupported : RaUaErrorCode.EncryptionNotRequestedButConfigured;
            }
            else
            {
                ((IEncryptionGate)Cipher).SetDecryption(false);

                Byte[] key = null;
                if (encrypted)
                {
                    key = CryptoService.UnwrapSessionKey(encryptedKey);
                    if (key == null || key.Length == 0)
                    {
                        accepted = false;
                        errorCode = RaUaErrorCode.EncryptionNotRequestedButConfigured;
                    }
                }

                if (errorCode == RaUaErrorCode.NoError)
                {
                    ClientSession session = sessions.FindOrCreate(clientName, providerName);
                    if (encrypted)
                    {
                        ((IEncryptionGate)Cipher).SetDecryption(true);
                        session.Rank = Cipher.AddKey(key, 0);
                    }
                }
            }

        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Cr(), Messages.cI(), Messages.cQ()), ex);
            accepted = false;
            errorCode = RaUaErrorCode.Unknown;
        }

        if (!String.IsNullOrEmpty(clientName))
            SendLoginResult(clientName, accepted, errorCode);
    }

    private void UpdateLoginAttempts(ClientSession session, String source, Boolean succeeded, out Boolean banned)
    {
        banned = false;

        RaLoginAttempts attempts = RaConfig.Instance.ServerConfig.Password.LoginAttempts;
        if (succeeded)
        {
            attempts.OnSuccess();
        }
        else
        {
            attempts.OnFail(String.Format(Messages.cq(), Messages.cI(), source, session.ClientName));
            banned = attempts.AreBanned();
        }

        RaConfig.Instance.Save();
    }

    private void OnClientDisconnected(object data)
    {
        try
        {
            JObject request = (JObject)data;
            String clientName = request[Messages.cR()].ToString();

            ServiceLog.DebugArgs(Messages.cr(), new object[] { Messages.cI(), Messages.cS(), clientName });

            ClientSession session = sessions.FindByName(clientName);
            if (session != null)
            {
                sessions.Remove(session);
                if (!sessions.HasSessions())
                {
                    Cipher.Reset();
                    sysCmd.Shutdown();
                }
            }
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Cr(), Messages.cI(), Messages.cS()), ex);
        }
    }

    private void OnClientIdentity(object data)
    {
        try
        {
            MessageReader reader; String clientName; ClientSession session;

            Boolean valid = TryReadRequest(data, out reader, out clientName, out session);

            ServiceLog.DebugArgs(Messages.cs(), new object[] { Messages.cI(), Messages.cT(), clientName, valid ? String.Empty : Messages.ct() });

            if (valid)
            {
                var clientIdentity = new SioClientIdentity(false);
                clientIdentity.SystemInfo = RaSystemInfo.FromString(reader.ReadString(typeof(short)));
                session.Identity = clientIdentity;
                reader.ReadString(typeof(short));
                clientIdentity.VersionInfo = RaVersionInfo.FromString(reader.ReadString(typeof(short)));
                clientIdentity.MibeLorUserIdentity = MibeLorUserIdentity.FromString(reader.ReadString(typeof(short)));
                if (reader.HasMore(2))
                {
                    clientIdentity.ProviderInfo = ProviderInfo.FromString(reader.ReadString(typeof(short)));
                    session.UseProviderName = session.Identity.ProviderInfo.IsSet;
                }

                RaUaErrorCode errorCode = ValidateClient(session);
                if (errorCode != RaUaErrorCode.NoError)
                {
                    SendJoinFailure(clientName, errorCode);
                    return;
                }

                // set flags
                session.IsSyncing = !RaConfig.Instance.ServerConfig.CustomPasswords.IsSet;
                session.IsUpdated = !RaConfig.Instance.ServerConfig.TwoFa.EnabledExt;

                if (!session.IsSyncing || !session.IsUpdated)
                {
                    if (RaConfig.Instance.ServerConfig.Password.LoginAttempts.AreBanned())
                    {
                        SendJoinFailure(clientName, RaUaErrorCode.BannedAfterFailedLogin);
                        return;
                    }
                }

                StartJoin(session);
            }
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Cr(), Messages.cI(), Messages.cT()), ex);
        }
    }


    private RaUaErrorCode ValidateClient(ClientSession session)
    {
        if (RaConfig.Instance.ServerConfig.CustomPasswords.IsSet && session.Identity.VersionInfo == null)
            return RaUaErrorCode.VersionDoesNotSupportCustomPasswords;

        if (RaConfig.Instance.ServerConfig.TwoFa.EnabledExt
            && (session.Identity.VersionInfo == null || !session.Identity.VersionInfo.Supports2Fa))
                return RaUaErrorCode.VersionDoesNotSupportCustomPasswords;

        if (session.UseProviderName)
        {
            var tokenResult = session.Identity.ValidateManagedInvokeTokenExistence();
            switch (tokenResult)
            {
                case RaConnectionErrorCode.ManagedInvokeFailedNotValid:
                    return RaUaErrorCode.VersionDoesNotSupportCustomPasswords;

                case RaConnectionErrorCode.ManagedInvokeFailedNotConfigured:
                    return RaUaErrorCode.ServerNotAllowedToConnectToMainFrame;

                default:
                    session.Identity.ValidateManagedInvokeTokenConfig(RaConfig.Instance.ManagedSystemConfig.ProviderId);
                    break;
            }
        }

        return RaUaErrorCode.NoError;
    }

    private void OnSessionTarget(object data)
    {
        try
        {
            MessageReader reader; String clientName; ClientSession session;
            Boolean valid = TryReadRequest(data, out reader, out clientName, out session);

            if (!valid)
            {
                ServiceLog.DebugArgs(Messages.cU(), new object[] { Messages.cI(), clientName });
                return;
            }

            if (!reader.ReadBoolean())
            {
                ServiceLog.DebugArgs(Messages.cu(), new object[] { Messages.cI(), clientName });
                return;
            }

            ServiceLog.DebugArgs(Messages.cV(), new object[] { Messages.cI(), clientName });

            String target = reader.ReadString(typeof(int));
            String credentials = reader.ReadString(typeof(int));

            if (reader.HasMore(1))
            {
                session.JoinMode.IsSet = reader.ReadBoolean();
                if (session.JoinMode.IsSet)
                    session.IsSyncing = true;
            }

            RaUaErrorCode result = accessHandler.ValidateRequest(session.IsPaused, session.JoinMode.IsSet, target, credentials);
            if (result == RaUaErrorCode.NoError)
                ContinueAuthentication(session);
            else
            {
                if (!session.IsPaused)
                    SendJoinFailure(clientName, result);
                else
                    SendCommandResult(clientName, false, result);
            }
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.cv(), Messages.cI()), ex);
        }
    }

    private void OnPasswordAuth(object data)
    {
        try
        {
            MessageReader reader; String clientName; ClientSession session;
            Boolean valid = TryReadRequest(data, out reader, out clientName, out session);

            if (!valid)
            {
                ServiceLog.DebugArgs(Messages.cW(), new object[] { Messages.cI(), Messages.cw(), clientName });
                return;
            }

            String password = reader.ReadString(typeof(byte));

            RaUaErrorCode errorCode = RaUaErrorCode.NoError;
            Boolean passwordValid = RaConfig.Instance.ServerConfig.CustomPasswords.Validate(password);

            Boolean banned;
            UpdateLoginAttempts(session, Messages.cw(), passwordValid, out banned);

            if (!passwordValid)
                errorCode = banned ? RaUaErrorCode.BannedAfterFailedLogin : RaUaErrorCode.ServerPasswordMismatch;

            if (passwordValid)
            {
                session.IsSyncing = true;

                if (!session.IsUpdated)
                    RequestSecondFactor(clientName);
                else
                    CompleteAuthentication(session);
            }
            else
                RejectClient(session, errorCode);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Cr(), Messages.cI(), Messages.cw()), ex);
        }
    }

    private void OnTwoFactorAuth(object data)
    {
        try
        {
            MessageReader reader; String clientName; ClientSession session;
            Boolean valid = TryReadRequest(data, out reader, out clientName, out session);

            if (!valid)
            {
                ServiceLog.DebugArgs(Messages.cW(), new object[] { Messages.cI(), Messages.cX(), clientName });
                return;
            }


            String code = reader.ReadString(typeof(byte));
            String verifyError;
            Boolean codeValid = PasswordVerifier.VerifyCode(code, out verifyError);
            Boolean banned = false;
            if (!String.IsNullOrEmpty(verifyError))
            {
                ServiceLog.DebugArgs(Messages.cx(), new object[] { Messages.cI(), Messages.cX(), verifyError });
            }
            else
            {
                UpdateLoginAttempts(session, Messages.cY(), codeValid, out banned);
            }

            if (codeValid)
            {
                session.IsUpdated = true;
                CompleteAuthentication(session);
            }
            else
                RejectClient(session, banned ? RaUaErrorCode.BannedAfterFailedLogin : RaUaErrorCode.ADAuthenticationFailed);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Cr(), Messages.cI(), Messages.cX()), ex);
        }
    }

    private void CompleteAuthentication(ClientSession session)
    {
        session.IsPendingJoin = true;

        if (!session.IsPaused)
        {
            JoinSession(session);
            return;
        }

        DropSession(sessions.FindActive());
        RaUaErrorCode errorCode = RaUaErrorCode.NoError;
        Boolean started = sysCmd.Start(session.Application, new JoinCallback(StreamData), session.Identity.SystemInfo, ref errorCode);
        session.IsActive = started;
        if (started)
            accessHandler.SetOption(session.ClientName, session.JoinMode.IsSet);

        SendCommandResult(session.ClientName, started, errorCode);
    }

    private void RejectClient(ClientSession session, RaUaErrorCode errorCode)
    {
        if (!session.IsPaused)
            SendJoinFailure(session.ClientName, errorCode);
        else
            SendCommandResult(session.ClientName, false, errorCode);
    }

    private void OnCommandLineRequest(object data)
    {
        String clientName = null;

        try
        {
            MessageReader reader = new MessageReader(Cipher.Decrypt((Byte[])data));
            clientName = reader.ReadString(typeof(byte));
            ClientSession session = sessions.FindByName(clientName);
            if (session == null)
            {
                SendCommandResult(clientName, false, RaUaErrorCode.RemoteClientIdentity);
                return;
            }

            short applicationValue = reader.ReadInt16();
            SysCmdApplication application;
            if (!Enum.TryParse(applicationValue.ToString(), out application))
                application = SysCmdApplication.None;

            ServiceLog.DebugArgs(Messages.cy(), new object[] { Messages.cI(), Messages.cZ(),
                clientName, application });

            var clientIdentity = new SioClientIdentity(false);
            clientIdentity.SystemInfo = RaSystemInfo.FromString(reader.ReadString(typeof(short)));
            clientIdentity.VersionInfo = RaVersionInfo.FromStringWithFeaturesResolve(reader.ReadString(typeof(short)), clientIdentity.SystemInfo.SystemId);
            clientIdentity.MibeLorUserIdentity = MibeLorUserIdentity.FromString(reader.ReadString(typeof(short)));
            clientIdentity.ProviderInfo = ProviderInfo.FromString(reader.ReadString(typeof(short)));

            reader.ReadBoolean();

            session.UseProviderName = clientIdentity.ProviderInfo.IsSet;

            if (!RaConfig.Instance.ServerConfig.CommandLineAccessEnabledExt)
            {
                SendCommandResult(clientName, false, RaUaErrorCode.ServerCmdLineConnectNotAllowed);
                return;
            }

            session.Identity = clientIdentity;
            session.IsPaused = true;
            session.Application = application;

            RaUaErrorCode errorCode = ValidateClient(session);
            if (errorCode != RaUaErrorCode.NoError)
            {
                SendCommandResult(clientName, false, errorCode);
                return;
            }

            // set flags
            session.IsSyncing = !RaConfig.Instance.ServerConfig.CustomPasswords.IsSet;
            session.IsUpdated = !RaConfig.Instance.ServerConfig.TwoFa.EnabledExt;

            if (!session.IsSyncing || !session.IsUpdated)
            {
                if (RaConfig.Instance.ServerConfig.Password.LoginAttempts.AreBanned())
                {
                    SendCommandResult(clientName, false, RaUaErrorCode.BannedAfterFailedLogin);
                    return;
                }
            }

            RequestSessionSelection(session, new List<string>(), -1);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Cr(), Messages.cI(), Messages.cZ()), ex);
            SendCommandResult(clientName, false, RaUaErrorCode.Unknown);
        }
    }

    private void OnCommandData(object data)
    {
        try
        {
            if (!TryReadAuthenticated(data, out MessageReader reader))
                return;

            String command = reader.ReadString(typeof(int));
            sysCmd.Send(command);
            sysCmd.Notify(command);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.cz(), Messages.cI()), ex);
        }
    }

    private void OnCommandCancel(object data)
    {
        try
        {
            if (!TryReadAuthenticated(data, out MessageReader reader))
                return;

            sysCmd.Suspend();
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.DA(), Messages.cI()), ex);
        }
    }

    #endregion Connection handlers

    #region Outbound calls

    private void Register()
    {
        try
        {
            identity.AccessId = RaConfig.Instance.ServerConfig.Id;

            JObject request = new JObject();

            request[Messages.Da()] = identity.AccessId;
            request[Messages.DB()] = identity.MibeLorUserIdentity.HardwareId;
            request[Messages.Db()] = identity.MibeLorUserIdentity.EMail;
            request[Messages.DC()] = identity.SystemInfo.ToJObject();
            request[Messages.Dc()] = identity.VersionInfo.ToJObject();

            EventSender.Message(Socket, Messages.ci(), request);

            SetState(SioState.Registering, String.Empty);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.CE(), Messages.cI()), ex);
        }
    }

    private void SendLoginResult(String clientName, Boolean succeeded, RaUaErrorCode errorCode)
    {
        try
        {
            MessageWriter writer = new MessageWriter();
            writer.WriteBoolean(succeeded);

            String errorText = succeeded ? string.Empty : ErrorText.ToText(errorCode);
            writer.WriteString(errorText, typeof(Int32));
            writer.WriteInt32((Int32)errorCode);
            writer.WriteString(new RaSystemInfo(false).ToString(), typeof(Int16));
            writer.WriteString(identity.VersionInfo.ToString(), typeof(Int16));

            JObject message = new JObject();
            message[Messages.cR()] = clientName;
            message[Messages.DD()] = writer.ToArray();

            EventSender.Message(Socket, Messages.Dd(), message);

            var failureText = null as String;
            if (!succeeded)
            {
                failureText = String.Format(Messages.DE(), errorText);
            }

            ServiceLog.DebugArgs(Messages.De(), new object[] { Messages.cI(), Messages.DF(), clientName, succeeded, failureText });
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Cr(), Messages.cI(), Messages.DF()), ex);
        }
    }

    private void RequestPassword(String clientName)
    {
        JObject message = new JObject();
        message[Messages.cR()] = clientName;
        EventSender.Message(Socket, Messages.Df(), message);

        ServiceLog.DebugArgs(Messages.DG(), new object[] { Messages.cI(), clientName });
    }

    private void RequestSecondFactor(String clientName)
    {
        JObject message = new JObject();
        message[Messages.cR()] = clientName;
        EventSender.Message(Socket, Messages.Dg(), message);

        ServiceLog.DebugArgs(Messages.DH(), new object[] { Messages.cI(), clientName });
    }

    private void SendJoinFailure(String clientName, RaUaErrorCode errorCode)
    {
        try
        {
            SendJoinResult(clientName, false, null, errorCode);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Dh(), Messages.cI()), ex);
        }
    }

    private void JoinSession(ClientSession session)
    {
        try
        {
            DropSession(sessions.FindActive());

            session.IsActive = true;
            if (accessHandler.IsReady())
                session.JoinMode.Update(true, RaConfig.Instance.ServerConfig.JoinSessionMode);
            SendJoinResult(session.ClientName, true, session.JoinMode, RaUaErrorCode.NoError);
            accessHandler.SetOption(session.ClientName, session.JoinMode.IsSet);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.DI(), Messages.cI()), ex);
        }
    }

    private void SendJoinResult(String clientName, Boolean succeeded, UnattendedJoinSessionMode joinMode, RaUaErrorCode errorCode)
    {
        MessageWriter writer = new MessageWriter();
        writer.WriteBoolean(succeeded);
        writer.WriteInt32((Int32)errorCode);

        if (joinMode == null)
            joinMode = new UnattendedJoinSessionMode();
        writer.WriteBoolean(joinMode.IsSet);
        writer.WriteByte((Byte)joinMode.Mode);

        JObject message = new JObject();
        message[Messages.cR()] = clientName;
        message[Messages.DD()] = Encrypt(sessions.FindByName(clientName), writer.ToArray());

        EventSender.Message(Socket, Messages.Di(), message);

        ServiceLog.DebugArgs(Messages.DJ(), new object[] { Messages.cI(), clientName, succeeded,
            !succeeded ? Messages.Dj() + errorCode : String.Empty });
    }
    private void StartJoin(ClientSession session)
    {
        Task.Run(() =>
        {
            try
            {
                List<String> targets;
                Int32 selectedIndex;
                Boolean targetSelected;

                accessHandler.ReadEntries(session,
                    out targets, out selectedIndex, out targetSelected);

                Boolean hasTargets = targets != null && targets.Count > 0;
                if (!hasTargets)
                    ContinueAuthentication(session);
                else
                {
                    Boolean autoJoin = false;

                    if (targetSelected)
                    {
                        autoJoin = true;
                        ServiceLog.DebugArgs(Messages.Du(), new object[] { Messages.cI(), session.ClientName });
                    }

                    // if it is a direct session - no target selection needed
                    if (session.UseProviderName && session.Identity.ProviderInfo.Config.JoinSessionWithoutConfirmation)
                    {
                        autoJoin = true;
                        session.JoinMode.Mode = JoinSessionMode.Ask;
                        ServiceLog.DebugArgs(Messages.DV(), new object[] { Messages.cI(), session.ClientName });
                    }

                    if (autoJoin)
                    {
                        Boolean versionSupported = true;

                        switch (session.Identity.SystemInfo.SystemId)
                        {
                            case RaSystemId.Linux64:
                            case RaSystemId.MacOSX64:
                            case RaSystemId.NixR64:
                            case RaSystemId.FreeBsdR64:
                                versionSupported = session.Identity.VersionInfo.Supports(VersionFeatures.UnattendedAccessOnNix);
                                break;

                            default:
                                break;
                        }

                        if (!versionSupported)
                        {
                            ServiceLog.DebugArgs(Messages.Dv(), new object[] { session.ClientName });
                            SendJoinFailure(session.ClientName, RaUaErrorCode.ServerUnsupportedClientVersion);
                        }
                        else
                        {
                            if (targets.Count > 1 && selectedIndex < 0
                                && session.Identity.VersionInfo.Supports(VersionFeatures.UnattendedAccessSelection))
                            {
                                RequestSessionSelection(session, targets, -1);
                            }
                            else
                            {
                                session.JoinMode.IsSet = true;
                                String target = null;
                                if (selectedIndex >= 0)
                                    target = targets[selectedIndex];
                                RaUaErrorCode result = accessHandler.ValidateRequest(false, true, target, null);
                                if (result == RaUaErrorCode.NoError)
                                {
                                    CompleteAuthentication(session);
                                }
                                else
                                    SendJoinFailure(session.ClientName, result);
                            }
                        }

                        return;
                    }

                    RequestSessionSelection(session, targets, selectedIndex);
                }
            }
            catch (Exception ex)
            {
                ServiceLog.InfoException(String.Format(Messages.DW(), Messages.cI()), ex);
            }
        });
    }

    public void RequestSessionSelection(ClientSession session, List<String> targets, Int32 selectedIndex = -1)
    {
        try
        {
            var writer = new MessageWriter();

            var options = !session.UseProviderName ? Enumerable.Repeat(Messages.Dk(), targets.Count) : targets;

            String targetList = String.Join(Messages.DK(), options);
            writer.WriteString(targetList, typeof(Int32));
            writer.WriteInt32(selectedIndex);

            JObject message = new JObject();
            message[Messages.cR()] = session.ClientName;
            message[Messages.DD()] = Encrypt(session, writer.ToArray());

            EventSender.Message(Socket, Messages.DL(), message);

            ServiceLog.DebugArgs(Messages.Dl(), new object[] { Messages.cI(), Messages.DM(),
                session.ClientName, targetList, selectedIndex });
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Cr(), Messages.cI(), Messages.DM()), ex);
        }
    }

    private void ContinueAuthentication(ClientSession session)
    {
        if (!session.IsSyncing)
        {
            RequestPassword(session.ClientName);
            return;
        }

        if (!session.IsUpdated)
        {
            RequestSecondFactor(session.ClientName);
            return;
        }

        CompleteAuthentication(session);
    }

    public void HandleJoinResult(String clientName, Boolean succeeded, RaUaErrorCode errorCode)
    {
        var active = sessions.FindActive();
        if (active == null || active.ClientName != clientName)
            return;
        SendAccessResult(succeeded, errorCode);
    }

    public void SendAccessResult(Boolean succeeded, RaUaErrorCode errorCode)
    {
        try
        {
            var active = sessions.FindActive();
            if (active == null)
                return;

            MessageWriter writer = new MessageWriter();
            writer.WriteBoolean(succeeded);
            writer.WriteInt32((Int32)errorCode);

            JObject message = new JObject();
            message[Messages.cR()] = active.ClientName;
            message[Messages.DD()] = Encrypt(active, writer.ToArray());

            EventSender.Message(Socket, Messages.Dm(), message);

            ServiceLog.DebugArgs(Messages.DN(), new object[] { Messages.cI(), Messages.Dn(), active.ClientName, succeeded });
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Cr(), Messages.cI(), Messages.Dn()), ex);
        }
    }

    public void SendServerIdentity()
    {
        try
        {
            JObject message = new JObject();
            message[Messages.Da()] = identity.AccessId;

            EventSender.Message(Socket, Messages.DO(), message);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Do(), Messages.cI()), ex);
        }
    }

    public void SendOnlineStatus(Boolean online)
    {
        try
        {
            var session = sessions.FindActive();
            if (session == null)
                return;

            JObject message = new JObject();
            message[Messages.cR()] = session.ClientName;
            message[Messages.BY()] = online;

            EventSender.Message(Socket, Messages.cj(), message);
            ServiceLog.DebugArgs(Messages.DP(), new object[] { Messages.cI(), Messages.Dp(), session.ClientName });
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Cr(), Messages.cI(), Messages.Dp()), ex);
        }
    }

    public void SendNodeQuery()
    {
        try
        {
            JObject message = new JObject();
            message[Messages.Da()] = identity.AccessId;

            EventSender.Message(Socket, Messages.DQ(), message);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Dq(), Messages.cI()), ex);
        }
    }

    private void SendCommandResult(String clientName, Boolean succeeded, RaUaErrorCode errorCode)
    {
        try
        {
            var session = sessions.FindByName(clientName);
            if (succeeded && session != null)
                session.IsActive = true;

            MessageWriter writer = new MessageWriter();
            writer.WriteBoolean(succeeded);
            writer.WriteString((succeeded ? identity.SystemInfo : new RaSystemInfo(false)).ToString(), typeof(Int16));
            writer.WriteString(identity.VersionInfo.ToString(), typeof(Int16));
            writer.WriteInt32((Int32)errorCode);

            JObject message = new JObject();
            message[Messages.cR()] = clientName;
            message[Messages.DD()] = Encrypt(session, writer.ToArray());

            EventSender.Message(Socket, Messages.DR(), message);

            ServiceLog.DebugArgs(Messages.Dr(), new object[] { Messages.cI(), Messages.DS(), clientName, succeeded, errorCode });
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.Cr(), Messages.cI(), Messages.DS()), ex);
        }
    }

    private void StreamData(String data)
    {
        try
        {
            if (String.IsNullOrEmpty(data))
                return;

            sysCmd.Notify(data);

            String remaining = data;
            while (remaining.Length > 0)
            {
                String chunk;
                if (remaining.Length > 1024)
                {
                    chunk = remaining.Substring(0, 1024);
                    remaining = remaining.Substring(1024);
                }
                else
                {
                    chunk = remaining;
                    remaining = String.Empty;
                }

                MessageWriter writer = new MessageWriter();
                writer.WriteString(chunk, typeof(Int32));
                writer.WriteBoolean(remaining.Length == 0);

                var session = sessions.FindActive();
                if (session == null)
                    return;

                JObject message = new JObject();
                message[Messages.cR()] = session.ClientName;
                message[Messages.DD()] = Encrypt(session, writer.ToArray());

                EventSender.Message(Socket, Messages.Ds(), message);
            }

        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(String.Format(Messages.DT(), Messages.cI()), ex);
        }
    }

    #endregion Outbound calls

    private Boolean TryReadRequest(Object data, out MessageReader reader, out String clientName, out ClientSession session)
    {
        RaUaErrorCode errorCode = RaUaErrorCode.NoError;

        reader = new MessageReader(Cipher.Decrypt((Byte[])data));
        clientName = reader.ReadString(typeof(byte));
        session = sessions.FindByName(clientName);

        if (session == null)
            errorCode = RaUaErrorCode.RemoteClientIdentity;
        else if (!RaConfig.Instance.ServerConfig.UnattendedAccessEnabled)
            errorCode = RaUaErrorCode.ServerUnattendedAccessChangedSinceSignIn;
        else if (accessHandler == null)
            errorCode = RaUaErrorCode.ServerTimeout;

        Boolean valid;
        if (errorCode != RaUaErrorCode.NoError)
        {
            valid = false;
            SendJoinFailure(clientName, errorCode);
        }
        else
            valid = true;

        return valid;
    }

    private Boolean TryReadAuthenticated(Object data, out MessageReader reader)
    {
        reader = new MessageReader(Cipher.Decrypt((Byte[])data));
        String clientName = reader.ReadString(typeof(byte));
        ClientSession session = sessions.FindByName(clientName);
        Boolean valid;
        if (session != null && session.IsPendingJoin)
            valid = true;
        else
        {
            valid = false;
            SendCommandResult(clientName, false, RaUaErrorCode.ClientSessionNoAuthenticated);
        }

        return valid;
    }

    #region Various

    private Byte[] Encrypt(ClientSession session, Byte[] payload)
    {
        if (session == null || session.Rank < 0)
            return payload;
        return Cipher.Encrypt(payload, session.Rank);
    }

    private void DropSession(ClientSession session)
    {
        if (session == null)
            return;

        session.IsActive = false;
        if (session.IsPaused)
        {
            sysCmd.Shutdown();
            SendCommandResult(session.ClientName, false, RaUaErrorCode.ClientSessionIdentityLost);
        }
        else
            SendJoinFailure(session.ClientName, RaUaErrorCode.ClientSessionIdentityLost);
    }

    private void SetState(SioState state, String reason)
    {
        base.UpdateState(state, reason);

        ServiceLog.DebugArgs(Messages.Dt(), new object[] { identity.AccessId, state });
    }

    private void Reconnect()
    {
        ServiceLog.Debug(Messages.DU());
        Connect();
    }

    #endregion Various
}
