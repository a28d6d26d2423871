using System;
using System.IO;
using System.Resources;
using GalroLio.Common;
using GalroLio.CorpServices;
using GalroLio.CorpServices.Activation;
using Xunit;

namespace GalroLio.Tests.Library
{
    /// <summary>Licence activation and product registration through the program's licence object against the refusing stand-in.</summary>
    [Collection(ServerCollection.Name)]
    public class LicenceTests
    {
        private static readonly ResourceManager Texts =
            new ResourceManager("GalroLio.CorpServices.Properties.Resources", typeof(BaseLicenseActivation).Assembly);

        private readonly RaLicenseActivation m_licence = LicenseProvider.Get();

        public LicenceTests()
        {
            string hid;
            if (HardwareId.GetValue(true) == null)
                HardwareId.Regenerate(out hid);
            File.Delete(Path.Combine(RaLicenseSettings.Folder, "license.xml"));
        }

        private string Text(string name)
        {
            return string.Format(Texts.GetString(name), m_licence.GetSupportEmail());
        }

        [Fact]
        public void LicenceKeyIsRefusedByTheServer()
        {
            string message;
            Assert.False(m_licence.ActivateLicense("user@example.com", Guid.NewGuid().ToString(), out message));
            Assert.Equal(Text("strActivationFailed2"), message);
            Assert.False(m_licence.IsLicensed);
        }

        [Fact]
        public void MalformedLicenceKeyIsRefusedBeforeAnyRequest()
        {
            string message;
            Assert.False(m_licence.ActivateLicense("user@example.com", "not-a-key", out message));
            Assert.Equal(Texts.GetString("strLicenseActivationInvalidLicenseKey"), message);
        }

        [Fact]
        public void TrialIsRefused()
        {
            var parameters = new ActivationParameters { Email = "user@example.com", ProductId = m_licence.GetProductId() };
            Assert.False(m_licence.ActivateTrial(parameters));
            Assert.Equal(Text("strActivationFailed"), parameters.OutMessage);
            Assert.Equal(TrialCheckStatus.Failed, m_licence.CheckAndActivateTrialKey());
            Assert.False(m_licence.IsTrial);
        }

        [Fact]
        public void FreewareIsRefused()
        {
            var parameters = new ActivationParameters { Email = "user@example.com", ProductId = m_licence.GetFreewareProductId(), IsFreeware = true };
            Assert.False(m_licence.ActivateFreeware(parameters));
            Assert.Equal(Text("strActivationFailed"), parameters.OutMessage);
            Assert.Null(parameters.OutExpireDate);
        }

        [Fact]
        public void OfflineRequestIsBuiltAndAnUnsignedAnswerIsRefused()
        {
            var request = m_licence.GetOfflineActivationRequestEncrypted(new OfflineActivationParameters { Email = "user@example.com" });
            Assert.All(request.Split('|'), part => Assert.NotEmpty(Convert.FromBase64String(part)));

            string message;
            Assert.False(m_licence.ActivateOffline(LicenceXml("Commercial", DateTime.UtcNow.AddDays(30), m_licence.GetProductId()), out message));
            Assert.Equal(string.Empty, message);
            Assert.False(m_licence.IsLicensed);
        }

        [Fact]
        public void OfflineAnswerForAnotherProductOrExpiredIsRefusedWithItsReason()
        {
            string message;
            Assert.False(m_licence.ActivateOffline(LicenceXml("Commercial", DateTime.UtcNow.AddDays(30), Guid.NewGuid().ToString()), out message));
            Assert.Equal(Text("strActivationFailed3"), message);

            Assert.False(m_licence.ActivateOffline(LicenceXml("Trial", DateTime.UtcNow.AddDays(-1), m_licence.GetProductId()), out message));
            Assert.Equal(Texts.GetString("strTrialPeriodHasExpired"), message);
        }

        [Fact]
        public void ReleaseIsRefusedAndKeepsTheStoredKey()
        {
            var key = Guid.NewGuid().ToString();
            RaLicenseSettings.Instance.ActivateKey = key;
            try
            {
                Assert.Equal(ActivationErrorCodes.UnexpectedError, m_licence.ReleaseLicense());
                Assert.Equal(key, RaLicenseSettings.Instance.ActivateKey);
            }
            finally
            {
                RaLicenseSettings.Instance.ActivateKey = null;
                RaLicenseSettings.Instance.Save();
            }
        }

        [Fact]
        public void RegistrationIsRefusedAndAForgedKeyDoesNotRegister()
        {
            string message;
            Assert.False(m_licence.RequestRegistrationKey("User", "user@example.com", out message));
            Assert.Equal("Registration is not available.", message);

            Assert.False(m_licence.CheckRegisterKey("User", "user@example.com", Convert.ToBase64String(new byte[128])));
            m_licence.ClearRegistered();
            Assert.False(m_licence.IsRegistered);
        }

        [Fact]
        public void MissingHardwareIdIsReportedAsHidError()
        {
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(HardwareId.GetRegistryPath(), false);
            try
            {
                Assert.Null(HardwareId.GetValue(true));
                Assert.Equal(TrialCheckStatus.HIDError, m_licence.CheckAndActivateTrialKey());
            }
            finally
            {
                string hid;
                HardwareId.Regenerate(out hid);
            }
        }

        [Theory]
        [InlineData("user@example.com", true)]
        [InlineData("user@", false)]
        public void EmailFormat(string email, bool valid)
        {
            Assert.Equal(valid, AbstractLicenseActivation.IsEmailAddress(email));
        }

        private static string LicenceXml(string type, DateTime expires, string productId)
        {
            return string.Format("<License><ProductID>{0}</ProductID><Type>{1}</Type><Email>user@example.com</Email>" +
                                 "<Expires>{2:o}</Expires><ProductVersion>{3}</ProductVersion><Signature>AAAA</Signature></License>",
                productId, type, expires, RaConfigStatic.ProductVersion);
        }
    }
}
