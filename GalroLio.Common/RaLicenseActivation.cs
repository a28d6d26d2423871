using System.IO;
using System.Linq;
using GalroLio.CorpServices;
using GalroLio.CorpServices.Activation;

namespace GalroLio.Common
{
    /// <summary>
    /// The product's licence: 003's activation service with the product's identity, its settings and
    /// its licence file.
    /// </summary>
    public class RaLicenseActivation : BaseLicenseActivation
    {
        public const string ProductId = "7d3c1a52-4b8e-4f0a-9c61-2e5b8f4a1d93";

        public static bool IsBootRestoreMode
        {
            get { return HardwareId.IsBootRestoreMode; }
        }

        public override string GetProductId()
        {
            return ProductId;
        }

        public override string GetProductVersion()
        {
            return RaConfigStatic.ProductVersion.ToString();
        }

        public override string GetSupportEmail()
        {
            return "support@lorvatia.example";
        }

        public override string GetProductAlias()
        {
            return "lorvatia";
        }

        public override string GetProductFamily()
        {
            return "RemoteAssistant";
        }

        public override string GetBuyLink()
        {
            return RaConfigStatic.BuyPage;
        }

        public override ILicenseSettings GetLicenseSettings()
        {
            return RaLicenseSettings.Instance;
        }

        protected override string GetLicenseKeyFile()
        {
            Directory.CreateDirectory(RaLicenseSettings.Folder);
            return Path.Combine(RaLicenseSettings.Folder, "license.xml");
        }

        /// <summary>The name of the edition the stored licence is for, else the product's name.</summary>
        public string LicensedEditionName
        {
            get
            {
                var edition = SupportedProductEditions.FirstOrDefault(e => e.Id == LicenseProductId);
                return edition != null && !string.IsNullOrEmpty(edition.DisplayName) ? edition.DisplayName : RaConfigStatic.ProductDisplayName;
            }
        }
    }
}
