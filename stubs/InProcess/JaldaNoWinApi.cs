// Stands in for the Windows API wrappers the service calls (WTS sessions and CreateProcessAsUser,
// WOW64 redirection, UAC secure-desktop policy, memory-mapped files of the secure-desktop helper,
// process termination, Microsoft-account login).
// Plain: they keep what they are told and start, stop or change nothing in the system.
using System;
using System.Collections.Generic;
using System.Diagnostics;

public static class ProcessHelper
{
    public class SessionInfo
    {
        public int SessionId { get; set; }
        public bool Disconnected { get; set; }
        public bool IsService { get; set; }
    }

    public class ProcessLaunchResult
    {
        public uint DwErrorCode { get; set; }
    }

    public class ProcessLaunchOptions
    {
        public string ApplicationName { get; set; }
        public string Arguments { get; set; }
        public string CurrentDirectory { get; set; }
        public bool InSession { get; set; }
        public int ParentProcessId { get; set; }
        public bool IsUacConsent { get; set; }
        public bool InheritHandles { get; set; }
        public bool IsSuspended { get; set; }
        public List<string> ProcessNamesToStartInSession { get; set; }

        /// <summary>No user session exists here: reports ERROR_NO_SUCH_LOGON_SESSION (1312).</summary>
        public void Create(out ProcessLaunchResult result) => result = new ProcessLaunchResult { DwErrorCode = 1312 };
    }

    public static List<SessionInfo> GetAllSessions() => new List<SessionInfo>();

    public static bool IsRunning(uint processId)
    {
        try { return !Process.GetProcessById((int)processId).HasExited; }
        catch (ArgumentException) { return false; }
    }

    public static bool IsHandled(int handle) => false;

    public static string GetWin32ProcessName(uint processId)
    {
        try { return Process.GetProcessById((int)processId).MainModule.FileName; }
        catch (Exception) { return string.Empty; }
    }
}

namespace GalroLio.CommonHelpers
{
    public static class ClientProcess
    {
        public static bool Terminate(int processId)
        {
            try { Process.GetProcessById(processId).Kill(); return true; }
            catch (Exception) { return false; }
        }
    }
}

namespace GalroLio.Common
{
    public enum ConfigUacResult { Success, Failed }

    public static class UacPromptManager
    {
        public static ConfigUacResult DisablePromptsOnSecureDesktop(ref Dictionary<string, int> backup, ref Dictionary<string, int> backup64)
        {
            backup = backup ?? new Dictionary<string, int>();
            backup64 = backup64 ?? new Dictionary<string, int>();
            return ConfigUacResult.Success;
        }

        public static void RestorePromptsOnSecureDesktop(Dictionary<string, int> backup, Dictionary<string, int> backup64) { }
    }

    public class SecureDesktopState
    {
        private static readonly SecureDesktopState Instance = new SecureDesktopState();
        private bool redirection = true;
        public static SecureDesktopState GetInstance() => Instance;
        public bool IsWow64RedirectionDisabled() => !redirection;
        public void SetWow64FsRedirection(bool enabled) => redirection = enabled;
    }

    public class ItemHost
    {
        public class MmfItems
        {
            private readonly HashSet<Tuple<int, int>> pids = new HashSet<Tuple<int, int>>();
            public void RegisterMmfPid(int mode, int pid) { lock (pids) pids.Add(Tuple.Create(mode, pid)); }
            public void UnregisterMmfPid(int mode, int pid) { lock (pids) pids.Remove(Tuple.Create(mode, pid)); }
            public void Clear() { lock (pids) pids.Clear(); }
        }

        private static readonly ItemHost Instance = new ItemHost();
        public static ItemHost GetInstance() => Instance;
        public MmfItems Items { get; } = new MmfItems();
        public void ClearItems() => Items.Clear();
    }

    public static class BootEnvironment
    {
        public static bool IsPlatformWow64() => false;
        public static bool AmdX64() => Environment.Is64BitOperatingSystem;
    }

    /// <summary>Microsoft-account login: none can be made here, every request is refused.</summary>
    public class BlockingRequester
    {
        public bool Request(string email, string password, out string errorMessage)
        {
            errorMessage = "Microsoft account login is not available";
            return false;
        }

        public void Signal() { }
        public bool IsConnected() => false;
    }
}
