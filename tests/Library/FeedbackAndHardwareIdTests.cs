using System;
using System.IO;
using System.Linq;
using GalroLio.Common;
using GalroLio.Common.ManagedSystem;
using GalroLio.CorpServices;
using GalroLio.CorpServices.Feedback;
using Microsoft.Win32;
using Xunit;

namespace GalroLio.Tests.Library
{
    /// <summary>Problem reports through FeedbackSender, and the hardware id.</summary>
    [Collection(ServerCollection.Name)]
    public class FeedbackAndHardwareIdTests
    {
        private readonly StubServerFixture m_server;

        public FeedbackAndHardwareIdTests(StubServerFixture server)
        {
            m_server = server;
        }

        private string[] Reports()
        {
            return Directory.Exists(m_server.ReceivedFolder) ? Directory.GetDirectories(m_server.ReceivedFolder) : new string[0];
        }

        private static UserDefinedFeedbackConfig Report(string text)
        {
            return new UserDefinedFeedbackConfig { UserName = "User", Email = "user@example.com", Text = text, AttachLogs = true };
        }

        [Fact]
        public void ReportWithAttachmentArrivesIntact()
        {
            var logs = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs")).FullName;
            var log = Path.Combine(logs, "client.log");
            File.WriteAllText(log, "log line " + Guid.NewGuid());
            try
            {
                var before = Reports();
                Assert.Equal(FeedbackHelperBase.SendReportResult.Success, new FeedbackSender().SendReport(Report("the screen stays black")));

                var report = Reports().Except(before).Single();
                var request = File.ReadAllText(Path.Combine(report, "request.xml"));
                Assert.Contains("the screen stays black", request);
                Assert.Contains("user@example.com", request);
                Assert.Equal(File.ReadAllText(log), File.ReadAllText(Path.Combine(report, "attachments", "client.log")));
                Assert.True(File.Exists(Path.Combine(report, "attachments", "SystemInfo.txt")));
            }
            finally
            {
                File.Delete(log);
            }
        }

        [Fact]
        public void ManagedSystemReportGoesToTheManagementServer()
        {
            var managed = RaConfig.Instance.ManagedSystemConfig;
            var providerId = Guid.NewGuid();
            managed.Init("provider@example.com", providerId, default(MsConnectResponse.MsAccountType), null, null);
            try
            {
                var before = Reports();
                Assert.Equal(FeedbackHelperBase.SendReportResult.Success, new FeedbackSender().SendReport(Report("note to provider")));

                var request = File.ReadAllText(Path.Combine(Reports().Except(before).Single(), "request.xml"));
                Assert.Contains("<ReportIssue ", request);
                Assert.Contains(providerId.ToString(), request);
                Assert.Contains(HardwareId.GetValue(false), request);
            }
            finally
            {
                managed.Init(null, null, default(MsConnectResponse.MsAccountType), null, null);
            }
        }

        [Fact]
        public void ReportWithoutServerFails()
        {
            m_server.Server.Dispose();
            try
            {
                Assert.Equal(FeedbackHelperBase.SendReportResult.Failure, new FeedbackSender().SendReport(Report("nobody listens")));
            }
            finally
            {
                m_server.Start();
            }
        }

        [Fact]
        public void HardwareIdIsCreatedReadBackAndRegenerated()
        {
            Registry.LocalMachine.DeleteSubKeyTree(HardwareId.GetRegistryPath(), false);
            Assert.Null(HardwareId.GetValue(true));

            string result;
            Assert.True(HardwareId.Regenerate(out result));
            var first = HardwareId.GetValue(true);
            Assert.True(Guid.TryParse(first, out _));
            Assert.Contains(first, result);
            Assert.False(HardwareId.IsBootRestoreMode);

            // A second regeneration within a minute is skipped and keeps the id.
            Assert.False(HardwareId.Regenerate(out result));
            Assert.Contains("timeout not exceeded", result);
            Assert.Equal(first, HardwareId.GetValue(true));

            // Once the minute has passed, a new id replaces it.
            using (var key = Registry.LocalMachine.OpenSubKey(HardwareId.GetRegistryPath(), true))
                key.SetValue("timestamp", DateTime.UtcNow.AddMinutes(-2).Ticks, RegistryValueKind.QWord);
            Assert.True(HardwareId.Regenerate(out result));
            Assert.NotEqual(first, HardwareId.GetValue(true));
        }

        [Fact]
        public void BootRestoreAndQuickSupportIdsAreRecognised()
        {
            Assert.True(HardwareId.IsBootRestoreModeHid("{47e2208e-fb82-40d9-bede-4bedc6f6b67e}"));
            Assert.False(HardwareId.IsBootRestoreModeHid(Guid.NewGuid().ToString()));
            Assert.True(HardwareId.IsQuickSupportModeHid("x-qsupport-1"));
        }
    }
}
