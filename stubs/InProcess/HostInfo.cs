// Stand-in for the maker's host probes that the licence request reads (installed .NET versions from
// the Windows registry, server sockets from WMI, OS bitness): answered from .NET's environment.
using System;

namespace GalroLio.CorpServices.Activation
{
    public static class NetFramework
    {
        [Flags]
        public enum Versions
        {
            None = 0,
            Net48 = 0x80
        }

        /// <summary>This process runs on a 4.8 profile; other installed versions are not probed.</summary>
        public static Versions GetInstalledFrameworks()
        {
            return Versions.Net48;
        }

        public static string GetInstalledFrameworksReportString()
        {
            return string.Format("{0} (runtime {1})", GetInstalledFrameworks(), Environment.Version);
        }
    }

    public static class DeveloperProtection
    {
        public static int GetServerSocketsNo()
        {
            return 1;
        }
    }

    public static class OsVersionHelper
    {
        public static int GetOsBit()
        {
            return Environment.Is64BitOperatingSystem ? 64 : 32;
        }
    }
}
