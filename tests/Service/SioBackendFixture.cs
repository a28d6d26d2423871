using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using GalroLio.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StubServers;
using Xunit;

namespace GalroLio.Tests.Service
{
    /// <summary>
    /// Starts the socket.io backend stand-in (node stubs/sio-backend, `npm ci` done) on the managed-system and
    /// relay ports, and the web servers' stand-in on the port the service's config names (updates, reports).
    /// </summary>
    public sealed class SioBackendFixture : IDisposable
    {
        public const int ManagedPort = 18443, RelayPort = 18444, EntryPort = 18445, WebPort = 18080;
        public const string Account = "operator@example.test", AccountPassword = "op-pass";
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "sio-backend-" + Guid.NewGuid().ToString("N"));
        public readonly string SetupName = "LorvaTiaSetup-" + Guid.NewGuid().ToString("N") + ".exe";
        private static readonly string ConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RaConfig.json");
        private readonly ProcessStartInfo start;
        private Process node;
        private readonly StubServer web;

        /// <summary>Waits up to 20 s for the condition, then asserts it.</summary>
        public static void WaitUntil(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(200);
            Assert.True(condition());
        }

        public SioBackendFixture()
        {
            string updates = Path.Combine(Folder, "updates");
            Directory.CreateDirectory(updates);
            File.WriteAllText(Path.Combine(updates, SetupName), "setup");
            File.WriteAllText(Path.Combine(updates, "product.json"), new JObject
            {
                ["productID"] = RaLicenseActivation.ProductId, ["alias"] = "lorvatia", ["lastVersion"] = "99.0",
                ["downloadUrl"] = $"http://127.0.0.1:{WebPort}/downloads/{SetupName}"
            }.ToString());
            File.WriteAllText(Path.Combine(Folder, "accounts.json"), new JObject
            {
                [Account] = new JObject
                {
                    ["password"] = AccountPassword, ["systemId"] = Guid.NewGuid().ToString(),
                    // The settings move the managed backend to the stand-in's second port.
                    ["settings"] = JObject.Parse("{\"AppFeaturesConfig\":{\"UpdateConfig\":{\"IsDebug\":true}},\"AppConfig\":{\"ManagedConfig\":{\"ConnectConfig\":{\"Port\":" + RelayPort + "}}}}")
                }
            }.ToString());
            web = new StubServer(WebPort, Path.Combine(Folder, "reports"), updates);

            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs/sio-backend/server.js")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            start = new ProcessStartInfo("node", $"stubs/sio-backend/server.js {ManagedPort},{RelayPort} \"{Folder}\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = dir
            };
            start.EnvironmentVariables["SIO_PING_MS"] = "1000";
            StartNode();
        }

        /// <summary>Starts the stand-in (again after StopNode: its records go on in the same folder).</summary>
        public void StartNode()
        {
            node = Process.Start(start);
            if (node.StandardOutput.ReadLine() == null || node.StandardOutput.ReadLine() == null)
                throw new InvalidOperationException("The socket.io stand-in did not start (npm ci --prefix stubs/sio-backend, free ports?)");
        }

        public void StopNode()
        {
            node.Kill();
            node.WaitForExit();
        }

        public string ReportsFolder => Path.Combine(Folder, "reports");

        /// <summary>Writes the service's configuration beside it, pointed at the stand-in.</summary>
        public static void WriteServiceConfig(Action<RaConfig> change)
        {
            var config = new RaConfig();
            config.ServerConfig.Id = "123456789";
            config.AppConfig.ManagedConfig.ConnectConfig.Port = ManagedPort;
            config.AppConfig.RelayConfig.Port = RelayPort;
            config.AppConfig.EntryConfig.Port = EntryPort;
            change(config);
            File.WriteAllText(ConfigPath, JsonConvert.SerializeObject(config));
        }

        public static void DeleteServiceConfig() => File.Delete(ConfigPath);

        private JObject[] Records()
        {
            string file = Path.Combine(Folder, "received.jsonl");
            if (!File.Exists(file))
                return new JObject[0];
            return File.ReadAllLines(file).TakeWhile(l => l.EndsWith("}")).Select(JObject.Parse).ToArray();
        }

        public int Cursor() => Records().Length;

        /// <summary>The data of the first record of the event (on the port, when one is given) after the cursor that matches; the cursor moves past it.</summary>
        public JToken Next(ref int cursor, string eventName, Func<JToken, bool> match = null, int seconds = 30, int port = 0)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(200))
            {
                JObject[] records = Records();
                for (int i = cursor; i < records.Length; i++)
                {
                    if ((string)records[i]["event"] == eventName && (match == null || match(records[i]["data"])) && (port == 0 || (int)records[i]["port"] == port))
                    {
                        cursor = i + 1;
                        return records[i]["data"];
                    }
                }
            }
            throw new TimeoutException("The service sent no " + eventName);
        }

        private static string Post(int port, string path, JObject body)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return client.UploadString($"http://127.0.0.1:{port}/{path}", body.ToString());
            }
        }

        /// <summary>The backend sends a remote command; gives its request id.</summary>
        public int Command(string type, JObject data) =>
            (int)JObject.Parse(Post(ManagedPort, "command", new JObject { ["type"] = type, ["data"] = data }))["requestId"];

        /// <summary>The relay passes a client's step on.</summary>
        public void Relay(string eventName, MessageWriter message) =>
            Post(RelayPort, "relay", new JObject { ["event"] = eventName, ["data"] = Convert.ToBase64String(message.ToArray()), ["binary"] = true });

        public void Dispose()
        {
            if (!node.HasExited)
                node.Kill();
            web.Dispose();
            DeleteServiceConfig();
        }
    }

    [CollectionDefinition("JaldaNo service")]
    public class ServiceCollection : ICollectionFixture<SioBackendFixture>
    {
    }
}
