using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace GalroLio.Common
{
    /// <summary>Names of processes the service looks for.</summary>
    public static class ProcessNames
    {
        /// <summary>The setup program.</summary>
        public static string a() => nameof(a);

        /// <summary>The Windows installer.</summary>
        public static string B() => nameof(B);
    }

    public static class ProcessChecker
    {
        /// <summary>Whether a process of that name runs, other than the one with the given id.</summary>
        public static bool IsRunningExcept(string processName, int exceptProcessId)
        {
            foreach (Process process in Process.GetProcessesByName(processName))
                if (process.Id != exceptProcessId)
                    return true;
            return false;
        }
    }

    public static class PathValidator
    {
        /// <summary>Whether the path names this program.</summary>
        public static bool IsMe(string path) =>
            !string.IsNullOrEmpty(path) && string.Equals(Path.GetFullPath(path), Assembly.GetEntryAssembly()?.Location, StringComparison.OrdinalIgnoreCase);
    }

    public static class AppCommandBuilder
    {
        public static string GetCommand(SysCmdApplication application) => application.ToString().ToLowerInvariant();
    }
}
