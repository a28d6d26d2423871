using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GalroLio.CorpServices;
using GalroLio.Tests.Library;
using Xunit;

namespace GalroLio.Tests.Client
{
    /// <summary>
    /// The maker's-servers stand-in as its own process on the port 001_LorvaTia/App.config names; its
    /// output lists each request it got.
    /// </summary>
    public class ClientStubServerFixture : IDisposable
    {
        public const int Port = 18080;
        private readonly Process m_server;

        public ClientStubServerFixture()
        {
            var folder = Path.Combine(Path.GetTempPath(), "client-stub-" + Guid.NewGuid().ToString("N"));
            m_server = Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StubServers.exe"), Port + " " + folder, Requests);
            for (var i = 0; i < 100 && Requests.IsEmpty; i++) Thread.Sleep(100);
        }

        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        public static Process Start(string exe, string args, ConcurrentQueue<string> output)
        {
            var process = new Process { StartInfo = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
                WorkingDirectory = Path.GetDirectoryName(exe)
            } };
            process.OutputDataReceived += (s, e) => { if (e.Data != null) output.Enqueue(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) output.Enqueue(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        public void Dispose()
        {
            if (!m_server.HasExited) m_server.Kill();
        }
    }

    /// <summary>
    /// Each licence job of `mono LorvaTia.exe activatelicense|savecode ...`, run as a process. The commands need the
    /// hardware id the setup writes: written here when missing, and never beside the test that deletes it.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class LicenseCommandLineTests : IClassFixture<ClientStubServerFixture>
    {
        private const string Key = "11111111-2222-3333-4444-555555555555";
        private readonly ClientStubServerFixture m_stub;

        public LicenseCommandLineTests(ClientStubServerFixture stub)
        {
            m_stub = stub;
            string hid;
            if (HardwareId.GetValue(true) == null)
                HardwareId.Regenerate(out hid);
        }

        private static string ClientExe()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var configuration = dir.Parent.Name;
            while (!Directory.Exists(Path.Combine(dir.FullName, "001_LorvaTia"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "001_LorvaTia", "bin", configuration, "net48", "LorvaTia.exe");
        }

        /// <summary>Runs the client with the arguments; returns its output and the requests the stand-in got meanwhile.</summary>
        private Tuple<string, string> Run(string args)
        {
            var before = m_stub.Requests.Count;
            var output = new ConcurrentQueue<string>();
            var process = ClientStubServerFixture.Start(ClientExe(), args, output);
            Assert.True(process.WaitForExit(120000), "client did not end");
            process.WaitForExit();
            Thread.Sleep(300);
            return Tuple.Create(string.Join("\n", output), string.Join("\n", m_stub.Requests.Skip(before)));
        }

        [Fact]
        public void LicenceKeyAndEmail_AskTheServer_AndPrintItsRefusal()
        {
            var r = Run("activatelicense -e user@example.com -k " + Key);
            Assert.Contains("Activating license...", r.Item1);
            Assert.Contains("ERROR: ", r.Item1);
            Assert.Contains("GET /api/licenses/product/" + Key, r.Item2);
        }

        [Fact]
        public void Trial_AsksTheServer_AndPrintsItsRefusal()
        {
            var r = Run("activatelicense -t -e user@example.com");
            Assert.Contains("Requesting...", r.Item1);
            Assert.Contains("ERROR: Activation failed.", r.Item1);
            Assert.Contains("POST /payment/activation7.asmx", r.Item2);
        }

        [Fact]
        public void TrialWithActivationCode_AsksTheServer()
        {
            var r = Run("activatelicense -t -tac {ABC-123}");
            Assert.Contains("ERROR: Activation failed.", r.Item1);
            Assert.Contains("POST /payment/activation7.asmx", r.Item2);
        }

        [Fact]
        public void Freeware_AsksTheServer_AndPrintsItsRefusal()
        {
            var r = Run("activatelicense -f -e user@example.com");
            Assert.Contains("Requesting...", r.Item1);
            Assert.Contains("ERROR: Activation failed.", r.Item1);
            Assert.Contains("POST /payment/activation7.asmx", r.Item2);
        }

        [Fact]
        public void OfflineRequest_PrintsTheEncryptedRequest()
        {
            var r = Run("activatelicense -e user@example.com -k " + Key + " -or");
            Assert.Contains("Offline request is generated.", r.Item1);
            var lines = r.Item1.Split('\n');
            Assert.True(lines.Last().Trim().Length > 100, r.Item1);
        }

        [Fact]
        public void OfflineActivation_WithAForgedLicence_IsRefused()
        {
            var r = Run("activatelicense -e user@example.com -k " + Key + " -oa <License/>");
            Assert.Contains("ERROR: Activation failed. License key or email is not valid.", r.Item1);
        }

        [Fact]
        public void BadEmail_IsRefused()
        {
            var r = Run("activatelicense -e not-an-address -k " + Key);
            Assert.Contains("ERROR: Valid email address should be specified.", r.Item1);
        }

        [Fact]
        public void SaveCode_StoresTheTrialCodeInTheLicenceSettings()
        {
            var code = "CODE-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var r = Run("savecode -tac " + code);
            Assert.Contains("Trial Activation Code saved", r.Item1);
            Assert.Contains("<TrialActivationCode>" + code + "<", File.ReadAllText(Path.Combine(GalroLio.Common.RaLicenseSettings.Folder, "license.settings")));
        }
    }
}
