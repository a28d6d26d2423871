// Stand-in for the maker's Windows API wrappers (GalroLio.WinApi): only the members the code calls,
// answered from what .NET offers on any OS; no Windows call is made.
using System;
using System.Security.Principal;
using GalroLio.CommonHelpers.SystemInfo;

namespace GalroLio.WinApi
{
    public static class WindowsInformation
    {
        public static bool IsAdmin()
        {
            try
            {
                return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static ulong GetAvailableMemory(SystemOsInfo osInfo)
        {
            return osInfo.FreePhysicalMemory;
        }
    }

    public static class GroupPolicyObject
    {
        /// <summary>The user's domain, or null when it is only the machine itself.</summary>
        public static string GetDomain()
        {
            var domain = Environment.UserDomainName;
            return string.Equals(domain, Environment.MachineName, StringComparison.OrdinalIgnoreCase) ? null : domain;
        }
    }

    public static class NativeMethods
    {
        public enum GuiResourceFlags
        {
            GdiObjects = 0,
            UserObjects = 1
        }

        /// <summary>No GDI here: no process holds GUI handles.</summary>
        public static uint GetGuiResources(IntPtr process, GuiResourceFlags flags)
        {
            return 0;
        }

        public enum MonitorOptions : uint
        {
            MONITOR_DEFAULTTONULL = 0,
            MONITOR_DEFAULTTOPRIMARY = 1,
            MONITOR_DEFAULTTONEAREST = 2
        }
    }

    /// <summary>Virtual-machine detection; this stand-in detects nothing.</summary>
    public static class VMDetector
    {
        public enum InstanceEnum
        {
            UnknownOrNotVirtualized,
            HyperV,
            VMware,
            VirtualBox,
            Amazon,
            Azure
        }
    }
}
