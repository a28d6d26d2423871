using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GalroLio.CorpServices;

/// <summary>One client of the unattended-access relay and how far its login got (global, as IDataReader names it).</summary>
public class ClientSession
{
    public string ClientName { get; set; }
    public string ProviderName { get; set; }
    /// <summary>Slot of its session key; below 0 without encryption.</summary>
    public int Rank { get; set; } = -1;
    public GalroLio.Common.SioClientIdentity Identity { get; set; }
    public bool UseProviderName { get; set; }
    /// <summary>Password step done.</summary>
    public bool IsSyncing { get; set; }
    /// <summary>Second-factor step done.</summary>
    public bool IsUpdated { get; set; }
    /// <summary>Command-line session.</summary>
    public bool IsPaused { get; set; }
    public bool IsPendingJoin { get; set; }
    public bool IsActive { get; set; }
    public GalroLio.Common.UnattendedJoinSessionMode JoinMode { get; set; } = new GalroLio.Common.UnattendedJoinSessionMode();
    public GalroLio.Common.SysCmdApplication Application { get; set; }
}


namespace GalroLio.Common
{
    public class UnattendedJoinSessionMode
    {
        public bool IsSet { get; set; }
        public JoinSessionMode Mode { get; set; }

        public void Update(bool isSet, JoinSessionMode mode)
        {
            IsSet = isSet;
            Mode = mode;
        }
    }

    public class ClientSessionList
    {
        private readonly List<ClientSession> sessions = new List<ClientSession>();

        public ClientSession FindActive() { lock (sessions) return sessions.FirstOrDefault(s => s.IsActive); }

        public ClientSession FindByName(string name) { lock (sessions) return sessions.FirstOrDefault(s => s.ClientName == name); }

        public ClientSession FindOrCreate(string name, string providerName)
        {
            lock (sessions)
            {
                ClientSession session = FindByName(name);
                if (session == null)
                    sessions.Add(session = new ClientSession { ClientName = name, ProviderName = providerName });
                return session;
            }
        }

        public void Remove(ClientSession session) { lock (sessions) sessions.Remove(session); }

        /// <summary>Null removes every session.</summary>
        public void RemoveByName(string name) { lock (sessions) sessions.RemoveAll(s => name == null || s.ClientName == name); }

        public bool HasSessions() { lock (sessions) return sessions.Count > 0; }
    }

    public class UnattendedAccessIdentity
    {
        private MibeLorUserIdentity user;

        public string AccessId { get; set; }
        public MibeLorUserIdentity MibeLorUserIdentity =>
            user ?? (user = new MibeLorUserIdentity { HardwareId = HardwareId.GetValue(false), EMail = RaConfig.Instance.ManagedSystemConfig.Login });
        public RaSystemInfo SystemInfo { get; } = new RaSystemInfo(true);
        public RaVersionInfo VersionInfo { get; } = new RaVersionInfo
        {
            Version = RaConfigStatic.ProductVersion.ToString(),
            Features = Enum.GetValues(typeof(VersionFeatures)).Cast<VersionFeatures>().ToList()
        };
    }

    public delegate void JoinCallback(string output);

    /// <summary>The remote command line: a shell whose output goes to the callback.</summary>
    public class SysCmdController
    {
        private Process shell;

        public bool Start(SysCmdApplication application, JoinCallback output, RaSystemInfo clientSystem, ref RaUaErrorCode errorCode)
        {
            Shutdown();
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            string program = application == SysCmdApplication.PwrShl ? "powershell.exe" : windows ? "cmd.exe" : "/bin/sh";
            try
            {
                shell = new Process
                {
                    StartInfo = new ProcessStartInfo(program)
                    {
                        UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
                        RedirectStandardError = true, CreateNoWindow = true
                    }
                };
                shell.OutputDataReceived += (s, e) => { if (e.Data != null) output(e.Data + Environment.NewLine); };
                shell.ErrorDataReceived += (s, e) => { if (e.Data != null) output(e.Data + Environment.NewLine); };
                shell.Start();
                shell.BeginOutputReadLine();
                shell.BeginErrorReadLine();
                return true;
            }
            catch (Exception ex)
            {
                ServiceLog.InfoException("SysCmd start", ex);
                errorCode = RaUaErrorCode.Unknown;
                return false;
            }
        }

        public void Send(string command) => shell?.StandardInput.WriteLine(command);

        /// <summary>Logs what went through the command line.</summary>
        public void Notify(string text) => ServiceLog.DebugArgs("SysCmd: {0}", text);

        /// <summary>Cancels the running command: the shell is ended.</summary>
        public void Suspend() => Shutdown();

        public void Shutdown()
        {
            try
            {
                if (shell != null && !shell.HasExited)
                    shell.Kill();
            }
            catch (InvalidOperationException)
            {
            }
            shell = null;
        }
    }

    /// <summary>Tells the relay who this server is once it is both connected and able to take logins.</summary>
    public class ServiceRegistrar
    {
        private readonly PageCache cache;
        private bool ready;
        private bool connected;

        public ServiceRegistrar(PageCache cache)
        {
            this.cache = cache;
        }

        /// <summary>An access handler was set.</summary>
        public void OnAccessHandlerSet()
        {
            ready = true;
            if (connected)
                cache.SendServerIdentity();
        }

        /// <summary>The socket connected.</summary>
        public void OnConnected()
        {
            connected = true;
            if (ready)
                cache.SendServerIdentity();
        }

        /// <summary>The socket disconnected.</summary>
        public void OnDisconnected() => connected = false;
    }
}
