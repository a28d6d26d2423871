using System;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using GalroLio.Common;
using GalroLio.CorpServices;
using GalroLio.CorpServices.Activation;
using GalroLio.CorpServices.Feedback;
using GalroLio.CorpServices.Installation;
using GalroLio.CorpServices.Mbs;
using JaldaNo;
using GalroLio.ServiceContract;
using GalroLio.WinApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MbsSession : SocketSessionBase, IPausable
{
    /// <summary>
    /// Trace identifier
    /// </summary>
    private const string Tid = "SioMbs";

    private readonly IFileTransfer mbsApi;

    private PingScheduler ctrlHttp;

    private bool isConnected;

    /// <summary>
    /// Ctor for SioMbs
    /// </summary> 
    public MbsSession(IFileTransfer mbsApi) : base(Resources2.Messages.MbsSessionTid())
    {
        try
        {
            SetupSioClientConnect();
            AttachWebHandlers();
            this.mbsApi = mbsApi;

            var sessionID = SessionId.Get();
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorStartSio(), Resources2.Messages.MbsSessionTid()), ex);
        }
    }

    /// <summary>
    /// Set configuration for sio client.
    /// </summary>
    private void SetupSioClientConnect()
    {
        try
        {
            var mbsConfig = RaConfig.Instance.AppConfig.ManagedConfig.ConnectConfig;
            base.SetupSioClientConnect(new ServerUri(AddressFamily.Unknown, mbsConfig.Host, null ,mbsConfig.Port.ToString(), mbsConfig.UseSsl));
            RequestTimeout = TimeSpan.FromSeconds(mbsConfig.TimeoutSeconds);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorCreatingHttpClient(), Resources2.Messages.MbsSessionTid()), ex);
        }
    }

    private void AttachWebHandlers()
    {
        ctrlHttp = new PingScheduler(new ServiceSink(OnPingTimer), Resources2.Messages.MbsSessionTid());
    }

    public void Pause()
    {
        try
        {
            if (!isConnected)
            {
                base.StartSioClient();
                AttachSocketHandlers();
            }
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorConnectionWebSocket(), Resources2.Messages.MbsSessionTid()), ex);
        }
    }

    public void Resume()
    {
        try
        {
            ctrlHttp.Disable();

            base.Disconnect(string.Empty);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorWhileStoppingMbs(), Resources2.Messages.MbsSessionTid()), ex);
        }
    }

    private void AttachSocketHandlers()
    {
        try
        {
            Socket.On(Resources2.Messages.PingEvent(), new Action<object>(ProcessPing));
            Socket.On(Resources2.Messages.MessageEvent(), new Action<object>(ProcessRequestNewMbs));
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorAttachingHandlers(), Resources2.Messages.MbsSessionTid()), ex);
        }
    }

    protected override void OnOpened()
    {
        try
        {
            isConnected = true;
            ctrlHttp.Enable();
            SendRegisterSystem();
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorAfterConnect(), Resources2.Messages.MbsSessionTid()), ex);
        }
    }

    protected override void OnSocketError(object args)
    {
        DoDisConnected(args);
    }

    protected override void OnSocketClosed(object args)
    {
        DoDisConnected(args);
    }

    private void DoDisConnected(object args)
    {
        try
        {
            isConnected = false;
            ctrlHttp.Schedule(ctrlHttp.NextInterval());
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorAfterDisconnect(), Resources2.Messages.MbsSessionTid()), ex);
        }
    }

    private void SendRegisterSystem()
    {
        try
        {
            var data = CreateRegisterMsg();
            EventSender.Message(Socket, Resources2.Messages.SioEventRegister(), data);
            mbsApi.Disconnect();
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorWhileRegistering(), Resources2.Messages.MbsSessionTid()), ex);
        }
    }

    private JToken CreateRegisterMsg()
    {
        var registerMsg = new RegisterMsg
        {
            providerId = Guid.Parse(RaConfig.Instance.ManagedSystemConfig.ProviderId),
            hardwareId = HardwareId.GetValue(false),
            ComputerName = RaConfig.Instance.GetComputerName(),
            applicationID = Resources2.Messages.ApplicationID(),
            BuildType = Resources2.Messages.BuildType(),
            BackupBuildVersion = RaConfigStatic.ProductVersion.ToString(),
            CommonUserMode = true, //user access type
            SupportedRemoteProtocols = new [] { Resources2.Messages.TransportType() },
            InstanceType = VMDetector.InstanceEnum.UnknownOrNotVirtualized,
            RaInfo = new RaInfo
            {
                IsRunned = true,
                SetupVersion = RaConfigStatic.ProductVersion.ToString(),
            },                
        };

        return JToken.FromObject(registerMsg);
    }

    private void ProcessPing(object recMessage)
    {
        try
        {
            JObject pingMessage = (JObject)recMessage;
            pingMessage[RemoteProtocol.ClientHidValue] = DateTimeOffset.UtcNow.ToString(Resources2.Messages.TimestampFormat());
            pingMessage[RemoteProtocol.ClientHidLegacy] = SessionId.Get();
            EventSender.Message(Socket, Resources2.Messages.PongEvent(), pingMessage);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorWhileHandlingPing(), Resources2.Messages.MbsSessionTid()), ex);
        }
    }

    /// <summary>
    /// This is a major method for hanlde incoming web messages.
    /// </summary>
    private void ProcessRequestNewMbs(object recMessage)
    {
        string logTag = string.Format(Resources2.Messages.HandlingWsMessage(), Resources2.Messages.MbsSessionTid());
        JObject receivedJson = (JObject)recMessage;
        try
        {
            var type = receivedJson[Resources2.Messages.TypeProperty()].ToString();
            if (type == Resources2.Messages.CommandType())
            {
                var command = receivedJson[Resources2.Messages.DataProperty()][Resources2.Messages.CommandProperty()].ToString();
                var commandArgs = string.Empty;
                try
                {
                    commandArgs = receivedJson[Resources2.Messages.DataProperty()][Resources2.Messages.CommandArgsProperty()].ToString();
                }
                catch
                {
                }

                ServiceLog.DebugArgs(Resources2.Messages.ProcessWsMesAccessRequest(), logTag, type, command, ReplaceProcessTypeText(commandArgs));

                if (command == Resources2.Messages.AccessRequestCommand())
                {
                    SendRequestOnPoolHashTable(receivedJson, AccessRequest(AccessRequestArgs.FromArgs(commandArgs)));
                }
                else if (command == Resources2.Messages.AppInstallCommand())
                {
                    SendRequestOnPoolHashTable(receivedJson, AppInstall(commandArgs));
                }
                else if (command == Resources2.Messages.InstallAppCommand())
                {
                    SendRequestOnPoolHashTable(receivedJson, InstallApp(commandArgs));
                }
                else if (command == Resources2.Messages.StartAppAsAdminCommand())
                {
                    SendRequestOnPoolHashTable(receivedJson, StartAppAsAdmin());
                }
                else if (command == Resources2.Messages.EditAccountCommand())
                {
                    SendEditAccountRequest(receivedJson, commandArgs);
                }
                else if (command == Resources2.Messages.TerminateUnattendedAccessCommand())
                {
                    mbsApi.CloseAsync();
                    SendRequestOnPoolHashTable(receivedJson, new MbsExecuteCommandResult());
                }
                else
                {
                    SendRequestOnPoolHashTable(receivedJson, false, Resources2.Messages.ReqUnknownCommand());
                }
            }
            else if (type == Resources2.Messages.FeedbackType())
            {
                var subject = receivedJson[Resources2.Messages.DataProperty()][Resources2.Messages.FeedbackSubjectProperty()].ToString();
                var feedbackText = receivedJson[Resources2.Messages.DataProperty()][Resources2.Messages.FeedbackTextProperty()].ToString();
                ServiceLog.DebugArgs(Resources2.Messages.ProcessWsMesFeedback(), logTag, type, subject);

                SendNoteToProvider(subject, feedbackText);
                SendRequestOnPoolHashTable(receivedJson, true, Resources2.Messages.FeedbackAccepted());
            }
            else if (type == Resources2.Messages.RefreshType())
            {
                ServiceLog.DebugArgs(Resources2.Messages.ProcessWsMesRefresh(), logTag, type);
                if (HardwareId.IsBootRestoreMode)
                {
                    SendRequestOnPoolHashTable(receivedJson, ReturnMbsAccessError());
                }
                else
                {
                    string name;
                    bool isRead = mbsApi.TryReadName(out name);
                    SendRequestOnPoolHashTable(receivedJson, isRead, name);
                    if (isRead)
                    {
                        SendRegisterSystem();
                    }
                }
            }
            else
            {
                SendRequestOnPoolHashTable(receivedJson, false, Resources2.Messages.ReqUnknownType());
            }
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(logTag, ex);
            SendRequestOnPoolHashTable(receivedJson, false, ex.Message);
        }
    }

    private string ReplaceProcessTypeText(string feedbackText)
    {
        var reAppVersion = new Regex(Resources2.Messages.AppVersionPattern());
        return reAppVersion.Replace(feedbackText, Resources2.Messages.AppVersionReplaceString());
    }

    private void SendRequestOnPoolHashTable(JObject recMessage, MbsExecuteCommandResult result)
    {
        bool isRequestResultOk = result.ResultCode == 0;
        SendRequestOnPoolHashTable(recMessage, isRequestResultOk, result.Serialize());
    }

    private void SendRequestOnPoolHashTable(JObject recMessage, MbsAccessResponse result)
    {
        bool isRequestResultOk = result.ErrorCode == MbsAccessErrorCodes.NO_ERROR;
        SendRequestOnPoolHashTable(recMessage, isRequestResultOk, result.Serialize());
    }

    private void SendRequestOnPoolHashTable(JObject recMessage, bool isRequestResultOk, string requestResult)
    {
        string hashinfoFromMessage = string.Format(Resources2.Messages.HashinfoFromMessage(), Resources2.Messages.MbsSessionTid());
        try
        {
            JObject answerMessage = new JObject
            {
                [Resources2.Messages.TypeProperty()] = recMessage[Resources2.Messages.TypeProperty()],
                [isRequestResultOk ? Resources2.Messages.ResponseProperty() : Resources2.Messages.ResponseErrorProperty()] = requestResult,
                [Resources2.Messages.SessionIdProperty()] = recMessage[Resources2.Messages.SessionIdProperty()],
                [Resources2.Messages.RequestIdProperty()] = recMessage[Resources2.Messages.RequestIdProperty()]
            };

            EventSender.Message(Socket, Resources2.Messages.SioEventAppAnswer(), answerMessage);
            try
            {
                ServiceLog.DebugArgs(Resources2.Messages.LogAnswerSendToMbs(), hashinfoFromMessage, DeleteConfidedsFromRequestResult(requestResult));
            }
            catch 
            {
            }             
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.CannotSendAnswerToMbs(), hashinfoFromMessage, JsonConvert.SerializeObject(recMessage)), ex);
        }
    }

    private string DeleteConfidedsFromRequestResult(string requestResult)
    {
        var reConfidential = new Regex(Resources2.Messages.ConfidentialPattern());
        return reConfidential.Replace(requestResult, Resources2.Messages.FilteredParameter());
    }


    private MbsAccessResponse AccessRequest(AccessRequestArgs requestArgs)
    {
        try
        {
             return UnattendedAccessService.GetInstance().GetShell(requestArgs);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorStartingAccessRequest(), Resources2.Messages.MbsSessionTid()), ex);
            MbsAccessResponse response = new MbsAccessResponse();
            response.ErrorCode = MbsAccessErrorCodes.OTHER_ERROR;
            response.ErrorDetails = ex.Message;
            return response;
        }
    }

    /// <summary>
    /// This method sends the feedback note to the provider
    /// </summary>
    private void SendNoteToProvider(string subject, string feedbackText)
    {
        try
        {
            ServiceLog.DebugArgs(Resources2.Messages.SendNoteToProvider(), Resources2.Messages.MbsSessionTid(), subject, feedbackText);
            string text = string.Format(Resources2.Messages.NoteFromProvider(), RaConfig.Instance.ManagedSystemConfig.ProviderId, RaConfig.Instance.GetComputerName(),
                HardwareId.GetValue(false), Environment.NewLine, feedbackText);

            var config = new UserDefinedFeedbackConfig
            {
                AttachLogs = true,
                UserName = string.Empty,
                Email = RaConfig.Instance.ManagedSystemConfig.Login,
                Text = text,
                PostToForum = false
            };

            FeedbackSender feebackHelper = new FeedbackSender();
            feebackHelper.SendReportAsync(config);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorSendingNote(), Resources2.Messages.MbsSessionTid()), ex);
        }
    }

    /// <summary>
    /// This method starts installing the app without a version check
    /// </summary>
    /// <param name="appInstallArgs"></param>
    private MbsExecuteCommandResult AppInstall(string appInstallArgs)
    {
        try
        {
            if (HardwareId.IsBootRestoreMode)
            {
                return ReturnMbsAccessError();
            }
            var installParams = JsonConvert.DeserializeObject<InstallAppParameters>(appInstallArgs);
            var installRequest = new InstallRequest(installParams);
            new InstallRunner().StartInstall(null, installRequest);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorInAppInstall(), Resources2.Messages.MbsSessionTid()), ex);
        }
        return new MbsExecuteCommandResult();
    }

    /// <summary>
    /// This method make some actions for installing new app
    /// </summary>
    /// <param name="installAppArgs"></param>
    private MbsExecuteCommandResult InstallApp(string installAppArgs)
    {
        try
        {
            if (HardwareId.IsBootRestoreMode)
            {
                return ReturnMbsAccessError();
            }
            var installParams = JsonConvert.DeserializeObject<InstallAppParameters>(installAppArgs);
            var installRequest = new InstallRequest(installParams);

            string ver = Resources2.Messages.DownloadPathMarker();
            int startVerPos = installParams.LinkToSetup.IndexOf(ver, StringComparison.CurrentCultureIgnoreCase);
            if(startVerPos < 0)
            {
                ServiceLog.VerboseArgs(Resources2.Messages.ProcessWsMesInstallAppNoVer(), Resources2.Messages.MbsSessionTid());
            }
            else
            {
                var tailStr = installParams.LinkToSetup.Substring(startVerPos + ver.Length);
                var strVer = tailStr.Split('/')[0];
                if (!Version.TryParse(strVer, out Version linkver ))
                {
                    ServiceLog.VerboseArgs(Resources2.Messages.ProcessWsMesInstallAppBadVer(), Resources2.Messages.MbsSessionTid());
                }
                else
                {
                    var checkver = new InstallRunner.UpdateCheckResult()
                    {
                        ProductInfo = new ProductInformation()
                        {
                            lastVersion  = strVer,
                        }
                    };
                    if (!checkver.CheckVersion())
                    {
                        return new MbsExecuteCommandResult(string.Format(Resources2.Messages.LinkVersion(), RaConfigStatic.ProductDisplayName, RaConfig.Instance.GetComputerName()));
                    }
                }
            }

            var runner = new InstallRunner();
            runner.RunInstall(new InstallRunner.InstallContext(UnattendedAccessService.GetInstance().Pause), installRequest);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ProcessWebMessage(), Resources2.Messages.MbsSessionTid()), ex);
            return new MbsExecuteCommandResult(Resources2.Messages.ParsingInstallParameters());
        }
        return new MbsExecuteCommandResult();
    }

    /// <summary>
    /// This method make some actions for install jast started App.
    /// </summary>
    private MbsExecuteCommandResult StartAppAsAdmin()
    {
        try
        {
            if (HardwareId.IsBootRestoreMode)
            {
                return ReturnMbsAccessError();
            }
            InstallRunner raRunner = new InstallRunner();
            raRunner.RunInstall(new InstallRunner.InstallContext(UnattendedAccessService.GetInstance().Pause));
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorInStartAppAsAdmin(), Resources2.Messages.MbsSessionTid()), ex);
        }
        return new MbsExecuteCommandResult();
    }


    /// <summary>
    /// Receive edit account request and send it on RM
    /// </summary>
    private void SendEditAccountRequest(JObject recMessage, string hashinfo)
    {
        RemoteProtocol.RmEditAccountArgs editArgs;          
        RemoteProtocol.RmEditAccountCredentials requestCredentials;
        try
        {
            editArgs = JsonConvert.DeserializeObject<RemoteProtocol.RmEditAccountArgs>(hashinfo);
            requestCredentials = editArgs.Credentials;
            if (editArgs.Credentials == null)
            {
                SendRequestOnPoolHashTable(recMessage, new MbsExecuteCommandResult(Resources2.Messages.ProcessWsMesEditAccountNoLogin()));
                return;
            }
        }
        catch (Exception)
        {
            SendRequestOnPoolHashTable(recMessage, new MbsExecuteCommandResult(Resources2.Messages.ErrorParsingGetSettings()));
            return;
        }

        try
        {
            mbsApi.UploadFileAsync(requestCredentials.Login, requestCredentials.Pass, (isSuccess, errorMessage) =>
            {
                SendRequestOnPoolHashTable(recMessage, isSuccess ? new MbsExecuteCommandResult() : new MbsExecuteCommandResult(Resources2.Messages.EditAccountFailed()));
            }, true);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorProcessingEditAccount(), Resources2.Messages.MbsSessionTid()), ex);
            SendRequestOnPoolHashTable(recMessage, new MbsExecuteCommandResult(ex.Message));
        }
    }


    private MbsExecuteCommandResult ReturnMbsAccessError()
    {               
        return new MbsExecuteCommandResult(Resources2.Messages.WebMessageCannotProcessedQsInBootRestore());
    }

    private void OnPingTimer()
    {
        ServiceLog.Debug(Resources2.Messages.PingTimerElapsed());
        Pause();
    }
}
