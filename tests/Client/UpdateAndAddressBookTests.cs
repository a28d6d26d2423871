using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GalroLio.Common;
using GalroLio.Tests.Library;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalroLio.Tests.Client
{
    /// <summary>The update dialog's check and download (UpdateService over InstallRunner and ProductInfoClient), and the address book's XML file.</summary>
    [Collection(ServerCollection.Name)]
    public class UpdateAndAddressBookTests
    {
        private readonly StubServerFixture m_server;

        public UpdateAndAddressBookTests(StubServerFixture server)
        {
            m_server = server;
        }

        private class Fractions : IProgress<float>
        {
            public readonly List<float> Values = new List<float>();
            public void Report(float value) { lock (Values) Values.Add(value); }
        }

        [Fact]
        public void NewerVersionIsFoundAndItsSetupDownloaded()
        {
            Directory.CreateDirectory(m_server.UpdatesFolder);
            string product = Path.Combine(m_server.UpdatesFolder, "product.json");
            File.WriteAllText(Path.Combine(m_server.UpdatesFolder, "setup-99.exe"), new string('x', 100000));
            File.WriteAllText(product, new JObject
            {
                ["productID"] = RaLicenseActivation.ProductId, ["alias"] = "lorvatia", ["lastVersion"] = "99.0", ["releaseDescription"] = "New features",
                ["downloadUrl"] = $"http://127.0.0.1:{StubServerFixture.Port}/downloads/setup-99.exe"
            }.ToString());
            try
            {
                var states = new List<UpdateService.ProgressState>();
                var result = UpdateService.GetCheckNewVersionParams(states.Add);

                Assert.True(result.checkForUpdateResult);
                Assert.True(result.isNewVersion);
                Assert.Equal("New features", result._rvInfo.releaseDescription);
                Assert.Equal(new[] { UpdateService.ProgressState.Indeterminate, UpdateService.ProgressState.Accepted }, states.ToArray());

                string folder = Path.Combine(Path.GetTempPath(), "setup-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                var fractions = new Fractions();
                string setup = UpdateService.DownloadSetupWithRetriesAsync(result._rvInfo.downloadUrl, folder, true, fractions, new CancellationTokenSource()).Result;

                Assert.Equal(Path.Combine(folder, "setup-99.exe"), setup);
                Assert.Equal(100000, new FileInfo(setup).Length);
                Assert.Equal(1f, fractions.Values[fractions.Values.Count - 1]);
            }
            finally
            {
                File.Delete(product);
            }
        }

        [Fact]
        public void NoVersionInformationIsAFailedCheckAndAMissingSetupFailsTheDownload()
        {
            var states = new List<UpdateService.ProgressState>();
            var result = UpdateService.GetCheckNewVersionParams(states.Add);

            Assert.False(result.checkForUpdateResult);
            Assert.False(string.IsNullOrEmpty(result.checkForUpdateErrorMessage));
            Assert.Equal(UpdateService.ProgressState.Error, states[states.Count - 1]);

            var download = UpdateService.DownloadSetupWithRetriesAsync($"http://127.0.0.1:{StubServerFixture.Port}/downloads/none.exe", Path.GetTempPath(), true, null, new CancellationTokenSource());
            var error = Assert.Throws<AggregateException>(() => download.Wait());
            Assert.IsType<System.Net.WebException>(error.InnerException);
        }

        [Fact]
        public void AddressBookFileKeepsItsContactsAndLimit()
        {
            var book = new RaClientAddressBook { MaxItems = 2 };
            Assert.True(book.Add(new RaClientAddressBookItem { Id = "123456789", ContactName = "Office", Comment = "first floor" }, true));
            Assert.True(book.Add(new RaClientAddressBookItem { Id = "987654321", ComputerName = "HOME-PC" }, true));
            Assert.False(book.Add(new RaClientAddressBookItem { Id = "555" }, true));
            Assert.True(book.Add(new RaClientAddressBookItem { Id = "123456789", ContactName = "Office 2" }, true));

            // Written and read back as AddressBookControl2VM exports and imports it.
            string file = Path.Combine(Path.GetTempPath(), "AddressBook_" + Guid.NewGuid().ToString("N") + ".xml");
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(RaClientAddressBook));
            var writer = new System.Xml.XmlTextWriter(file, System.Text.Encoding.UTF8) { Formatting = System.Xml.Formatting.Indented };
            serializer.Serialize(writer, book);
            writer.Close();
            RaClientAddressBook read;
            using (var stream = File.OpenRead(file))
                read = (RaClientAddressBook)serializer.Deserialize(stream);

            Assert.Equal(2, read.MaxItems);
            Assert.Equal(2, read.Items.Count);
            Assert.Equal("Office 2 (123456789)", read.GetItem("123456789").GetDisplayName());
            Assert.Equal("HOME-PC", read.GetItem("987654321").ComputerName);
        }
    }
}
