using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using GalroLio.CorpServices.Activation;
using GalroLio.CorpServices.Installation;

namespace GalroLio.Common
{
    public class InstallRequest
    {
        public string LinkToSetup { get; set; }
        public string RaConfigId { get; set; }
        public string CLIParameters { get; set; }
        public int HandleFsParent { get; set; }

        public InstallRequest()
        {
        }

        public InstallRequest(InstallAppParameters parameters)
        {
            LinkToSetup = parameters.LinkToSetup;
            CLIParameters = parameters.CLIParameters;
        }
    }

    /// <summary>Checks for a newer version and runs its setup.</summary>
    public class InstallRunner
    {
        public class UpdateCheckOptions
        {
        }

        public class UpdateCheckResult
        {
            public ProductInformation ProductInfo { get; set; }

            /// <summary>Whether product information was had.</summary>
            public bool HasProductInfo => ProductInfo != null;

            /// <summary>Whether the offered version is newer than this one.</summary>
            public bool CheckVersion() => Version.TryParse(ProductInfo?.lastVersion, out Version offered) && offered > RaConfigStatic.ProductVersion;

            /// <summary>The same result under the update dialog's names (UpdateService).</summary>
            public bool checkForUpdateResult => HasProductInfo;
            public string checkForUpdateErrorMessage { get; set; }
            public bool isNewVersion => CheckVersion();
            public ProductInformation _rvInfo => ProductInfo;

            /// <summary>Whether the user may install the new version from the program; the quick-support build has no updates of its own.</summary>
            public bool ifUpdateEnabled() => !GalroLioConfig.IsQuickSupport;
        }

        public class InstallContext
        {
            public Action PauseService { get; }

            public InstallContext(Action pauseService)
            {
                PauseService = pauseService;
            }
        }

        /// <summary>Asks the update service (setting ProductInfoUrl) for the product's latest version; no answer gives no product information.</summary>
        public static UpdateCheckResult CheckForUpdate(UpdateCheckOptions options) => new UpdateCheckResult
        {
            ProductInfo = ProductInformation.GetProductInfo(new ProductInfoParameters { ProductId = RaLicenseActivation.ProductId, Alias = LicenseProvider.Get().GetProductAlias() })
        };

        /// <summary>Without a request, the setup of the latest version is run.</summary>
        public void RunInstall(InstallContext context, InstallRequest request = null)
        {
            request = request ?? new InstallRequest { LinkToSetup = CheckForUpdate(null).ProductInfo.downloadUrl };
            StartInstall(context, request);
        }

        /// <summary>Downloads the setup, pauses the service's sessions when a context is given, and starts it.</summary>
        public void StartInstall(InstallContext context, InstallRequest request)
        {
            string setup = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(request.LinkToSetup).LocalPath));
            using (var web = new WebClient())
                web.DownloadFile(request.LinkToSetup, setup);
            context?.PauseService?.Invoke();
            ServiceLog.DebugArgs("Install: {0} {1}", setup, request.CLIParameters);
            Process.Start(setup, request.CLIParameters ?? string.Empty);
        }
    }
}
