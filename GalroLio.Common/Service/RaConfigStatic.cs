using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;

namespace GalroLio.Common
{
    /// <summary>Fixed names and values of the product.</summary>
    public static class RaConfigStatic
    {
        public const string ServiceName = "JaldaNo";
        public const string ServiceDisplayName = "JaldaNo remote support service";
        public const string ServiceNetObjectsServerId = "RaServer";
        public const string ServiceNetObjectsPrefix = "JaldaNo";
        public const string ConsoleProcessName = "LorvaTia";
        public const string ConsoleExecutableName = "LorvaTia.exe";
        public const string ProductDisplayName = "LorvaTia";
        public const string Website = "https://www.lorvatia.example";
        public const string BuyPage = Website + "/buy";

        public static Version ProductVersion => Assembly.GetExecutingAssembly().GetName().Version;

        public static bool IsDesignTime() => LicenseManager.UsageMode == LicenseUsageMode.Designtime;

        /// <summary>The build label: format ({0} = version) filled with the product's version.</summary>
        public static string BuildText(string format) => string.Format(format, ProductVersion);
    }

    /// <summary>Build flavour: the quick-support build installs the service for manual start and has no auto-update.</summary>
    public static class GalroLioConfig
    {
        public static bool IsQuickSupport => GalroLio.CorpServices.ServiceSettings.Get("IsQuickSupport", null) == "true";

        /// <summary>The install is managed by a provider (managed-system sign-in active).</summary>
        public static bool IsManaged => RaConfig.Instance.ManagedSystemConfig.IsActive;
    }
}
