using System;
using System.Collections.Generic;
using System.Linq;
using GalroLio.ServiceContract;

namespace GalroLio.Common
{
    public enum UnattendedDisconnectMode { None, LockComputer }

    /// <summary>
    /// Unattended access: owns the relay client (PageCache) and is its access handler. A client that
    /// passed the relay's checks joins one of the machine's sessions; its name is the session token.
    /// </summary>
    public class UnattendedAccessService : IDataReader
    {
        private static UnattendedAccessService instance;
        private PageCache relay;
        private string activeClient;
        private bool joined;

        public static UnattendedAccessService GetInstance() => instance ?? (instance = new UnattendedAccessService());

        public void Start()
        {
            if (!RaConfig.Instance.ServerConfig.UnattendedAccessEnabled)
                return;
            // A relay client that was left is stopped for good (it schedules no reconnect): joining again takes a new one.
            relay = new PageCache();
            relay.SetAccessHandler(this);
            relay.Connect();
            joined = true;
        }

        public void Stop() => Pause();

        /// <summary>The configuration changed: unattended access turned on joins the relay, turned off leaves it.</summary>
        public void OnConfigChanged()
        {
            bool enabled = RaConfig.Instance.ServerConfig.UnattendedAccessEnabled;
            if (enabled != joined)
            {
                if (enabled)
                    Start();
                else
                    Pause();
            }
        }

        /// <summary>Leaves the relay (an installer calls this before replacing the program).</summary>
        public void Pause()
        {
            activeClient = null;
            joined = false;
            relay?.Disconnect();
        }

        public void Disconnect(bool notify, bool isRestart)
        {
            if (notify)
                relay?.SendOnlineStatus(false);
            Pause();
            if (isRestart)
                Start();
        }

        public void StopSession()
        {
            relay?.SendAccessResult(false, RaUaErrorCode.ClientSessionIdentityLost);
            activeClient = null;
        }

        public string GetSessionToken() => activeClient;

        public UnattendedDisconnectMode GetDisconnectMode() => UnattendedDisconnectMode.LockComputer;

        /// <summary>An access request of the managed system: answered with this machine's id when unattended access is on.</summary>
        public MbsAccessResponse GetShell(AccessRequestArgs args)
        {
            if (!RaConfig.Instance.ServerConfig.UnattendedAccessEnabled)
                return new MbsAccessResponse { ErrorCode = MbsAccessErrorCodes.ACCESS_DISABLED };
            ServiceLog.DebugArgs("Access request by {0}: {1}", args.User, args.Reason);
            return new MbsAccessResponse { ErrorCode = MbsAccessErrorCodes.NO_ERROR, ConnectionInfo = RaConfig.Instance.ServerConfig.Id };
        }

        /// <summary>The same request made by the local client through the service.</summary>
        public MbsAccessResponse GetPrivilegedShell(AccessRequestArgs args) => GetShell(args);

        public void ReadEntries(ClientSession session, out List<string> targets, out int index, out bool selected)
        {
            targets = ProcessHelper.GetAllSessions().Where(s => !s.Disconnected).Select(s => s.SessionId.ToString()).ToList();
            // A single session is offered preselected; the client still confirms it, so password and 2FA are asked.
            index = targets.Count == 1 ? 0 : -1;
            selected = false;
        }

        public RaUaErrorCode ValidateRequest(bool commandLine, bool joinModeSet, string target, string credentials) =>
            RaConfig.Instance.ServerConfig.UnattendedAccessEnabled ? RaUaErrorCode.NoError : RaUaErrorCode.ServerUnattendedAccessChangedSinceSignIn;

        /// <summary>Whether a user's session is there to join; without one the client gets a session of its own.</summary>
        public bool IsReady() => ProcessHelper.GetAllSessions().Any(s => !s.Disconnected);

        public void SetOption(string clientName, bool joinModeSet) => activeClient = clientName;
    }
}
