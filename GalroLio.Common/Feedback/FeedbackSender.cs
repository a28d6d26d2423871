using System;
using System.Collections.Generic;
using System.IO;
using GalroLio.CorpServices;
using GalroLio.CorpServices.Feedback;
using GalroLio.CorpServices.Feedback.WebServices;
using GalroLio.CorpServices.Zip;

namespace GalroLio.Common
{
    /// <summary>
    /// Sends a problem report of this program with its log files: to the provider's management
    /// server on a managed system, else to the maker's report service.
    /// </summary>
    public class FeedbackSender : FeedbackHelperBase
    {
        public override FeedbackConfig GetFeedbackConfig(UserDefinedFeedbackConfig userDefinedConfig)
        {
            var managedSystem = RaConfig.Instance.ManagedSystemConfig;
            Guid ownerId;
            Guid.TryParse(managedSystem.ProviderId, out ownerId);
            return new FeedbackConfig(userDefinedConfig)
            {
                ComputerName = RaConfig.Instance.GetComputerName(),
                ProductId = RaLicenseActivation.ProductId,
                ProductAlias = RaConfigStatic.ProductDisplayName,
                BuildNumber = RaConfigStatic.ProductVersion.ToString(),
                Hid = HardwareId.GetValue(false),
                ActivationKey = RaLicenseSettings.Instance.ActivateKey,
                IsManaged = managedSystem.IsActive,
                MbsBuildType = MBSBuildType.Managed,
                MbsOwnerId = ownerId,
                ManagedServiceEndpoint = ServiceSettings.Get("ManagedServiceEndpoint", "https://www.reportservice.example")
            };
        }

        protected override AttachedFile GenerateSystemInfoFile()
        {
            string path = Path.Combine(Path.GetTempPath(), "SystemInfo-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, GetEnvironmentInfo());
            return new AttachedFile(path, "SystemInfo.txt", true);
        }

        protected override IEnumerable<AttachedFile> GetAttachedFilesList()
        {
            var files = new List<AttachedFile>();
            string logs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            if (Directory.Exists(logs))
            {
                foreach (string file in Directory.GetFiles(logs))
                    AttachFile(files, file);
            }
            return files;
        }
    }
}
