using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using GalroLio.Client;
using GalroLio.Common;
using Newtonsoft.Json.Linq;
using Xunit;
using Messages = Resources2.Messages;
using static GalroLio.Tests.Service.SioBackendFixture;

namespace GalroLio.Tests.Service
{
    /// <summary>The started service against the socket.io backend stand-in (managed system, unattended-access relay) and the update server stand-in (daily update check).</summary>
    [Collection("JaldaNo service")]
    public class RemoteServiceTests
    {
        private const string TwoFaSecret = "JBSWY3DPEHPK3PXP";
        private readonly SioBackendFixture backend;
        private readonly string client = "client-" + Guid.NewGuid().ToString("N");

        public RemoteServiceTests(SioBackendFixture backend)
        {
            this.backend = backend;
        }

        private static JObject Command(string command, string args) =>
            new JObject { [Messages.CommandProperty()] = command, [Messages.CommandArgsProperty()] = args };

        private JToken Answer(ref int cursor, int requestId) =>
            backend.Next(ref cursor, Messages.SioEventAppAnswer(), a => (int)a[Messages.RequestIdProperty()] == requestId);

        [Fact]
        public void ManagedSystemRegistersAnswersPingsAndExecutesRemoteCommands()
        {
            Guid provider = Guid.NewGuid();
            SioBackendFixture.WriteServiceConfig(c => c.ManagedSystemConfig.Init(null, provider, default, null, null));
            string setup = Path.Combine(Path.GetTempPath(), backend.SetupName);
            File.Delete(setup);
            int cursor = backend.Cursor();
            RaConfig.Reload();
            var imported = new ManualResetEventSlim();
            EventHandler<ConfigChangedArgs> changed = (sender, e) => { if (RaConfig.Instance.AppFeaturesConfig.UpdateConfig.IsDebug) imported.Set(); };
            RaConfig.Changed += changed;
            try
            {
                using (var service = new RunningService())
                using (RaConfig.WatchFile())
                using (var requests = new LorvaTia.ExternalRequest(true))
                {
                    var signedIn = new ManualResetEventSlim();
                    requests.AuthRequest += (sender, e) => signedIn.Set();
                    requests.Start();
                    Assert.Equal(provider.ToString(), (string)backend.Next(ref cursor, Messages.SioEventRegister())["providerId"]);
                    Assert.NotNull(backend.Next(ref cursor, Messages.PongEvent())[RemoteProtocol.ClientHidLegacy]);

                    // Log in to the backend: the settings it keeps are then fetched and imported.
                    string login = new JObject { ["Credentials"] = new JObject { ["Login"] = SioBackendFixture.Account, ["Pass"] = SioBackendFixture.AccountPassword } }.ToString();
                    JToken answer = Answer(ref cursor, backend.Command(Messages.CommandType(), Command(Messages.EditAccountCommand(), login)));
                    Assert.Contains("\"ResultCode\":0", (string)answer[Messages.ResponseProperty()]);
                    // The client's process, which watches the configuration, hears of the import.
                    Assert.True(imported.Wait(10000));
                    // The imported settings moved the backend: the service signs up and asks the settings there.
                    int moved = cursor;
                    backend.Next(ref moved, "GET /settings", port: SioBackendFixture.RelayPort);
                    backend.Next(ref cursor, Messages.SioEventRegister(), port: SioBackendFixture.RelayPort);
                    // The service tells the client's processes of the sign-in.
                    Assert.True(signedIn.Wait(10000));

                    answer = Answer(ref cursor, backend.Command(Messages.FeedbackType(), new JObject { [Messages.FeedbackSubjectProperty()] = "Note", [Messages.FeedbackTextProperty()] = "From the provider" }));
                    Assert.Equal(Messages.FeedbackAccepted(), (string)answer[Messages.ResponseProperty()]);
                    WaitUntil(() => Directory.Exists(Path.Combine(backend.ReportsFolder, "report-1")));

                    // The code has this command fetch the settings again.
                    int before = cursor;
                    answer = Answer(ref cursor, backend.Command(Messages.CommandType(), Command(Messages.TerminateUnattendedAccessCommand(), null)));
                    Assert.Contains("\"ResultCode\":0", (string)answer[Messages.ResponseProperty()]);
                    backend.Next(ref before, "GET /settings");

                    // A new hardware id is registered again; within a minute of the last one, the refusal is reported.
                    answer = Answer(ref cursor, backend.Command(Messages.RefreshType(), null));
                    if (answer[Messages.ResponseProperty()] != null)
                        Assert.Contains((string)backend.Next(ref cursor, Messages.SioEventRegister())["hardwareId"], (string)answer[Messages.ResponseProperty()]);
                    else
                        Assert.Contains("skipped", (string)answer[Messages.ResponseErrorProperty()]);

                    string link = $"http://127.0.0.1:{SioBackendFixture.WebPort}/downloads/{backend.SetupName}";
                    answer = Answer(ref cursor, backend.Command(Messages.CommandType(), Command(Messages.AppInstallCommand(), new JObject { ["LinkToSetup"] = link }.ToString())));
                    Assert.Contains("\"ResultCode\":0", (string)answer[Messages.ResponseProperty()]);
                    Assert.True(File.Exists(setup));

                    // A setup link whose version is not newer than this one is refused.
                    link = $"http://127.0.0.1:{SioBackendFixture.WebPort}/{Messages.DownloadPathMarker()}0.0/setup.exe";
                    answer = Answer(ref cursor, backend.Command(Messages.CommandType(), Command(Messages.InstallAppCommand(), new JObject { ["LinkToSetup"] = link }.ToString())));
                    Assert.Contains(Messages.LinkVersion(), (string)answer[Messages.ResponseErrorProperty()]);
                    // The session stopped at the old address stays stopped (it would be back within 5 s).
                    Assert.Throws<TimeoutException>(() => backend.Next(ref cursor, Messages.SioEventRegister(), seconds: 6, port: SioBackendFixture.ManagedPort));
                    Assert.True(service.Terminate());
                }
            }
            finally
            {
                RaConfig.Changed -= changed;
                SioBackendFixture.DeleteServiceConfig();
            }
        }

        [Fact]
        public void RelayLoginChoosesSessionPassesPasswordAnd2FaAndRunsACommandLine()
        {
            RunRelay(start =>
            {
                int cursor = start;
                Login(ref cursor);
                MessageWriter request = From(client);
                request.WriteInt16((short)SysCmdApplication.None);
                WriteIdentity(request);
                request.WriteString(new ProviderInfo().ToString(), typeof(short));
                request.WriteBoolean(false);
                backend.Relay(Messages.cM(), request);
                Assert.Equal(-1, Payload(backend.Next(ref cursor, Messages.DL(), ForClient)).Then(r => r.ReadString(typeof(int))).ReadInt32());

                MessageWriter target = From(client);
                target.WriteBoolean(true);
                target.WriteString(string.Empty, typeof(int));
                target.WriteString(string.Empty, typeof(int));
                backend.Relay(Messages.cl(), target);
                PasswordAndCode(ref cursor, "secret", Totp(0));
                Assert.True(Payload(backend.Next(ref cursor, Messages.DR(), ForClient)).ReadBoolean());

                MessageWriter line = From(client);
                line.WriteString("echo relay-$((6*7))", typeof(int));
                backend.Relay(Messages.cm(), line);
                backend.Next(ref cursor, Messages.Ds(), d => ForClient(d) && Payload(d).ReadString(typeof(int)).Contains("relay-42"));

                // The client's incoming command-line window reads the session from its service and ends it.
                using (var control = new SysCmdServiceControl())
                {
                    Assert.Equal(client, control.GetIncomingConnectionInfo());
                    control.Shutdown();
                    Assert.Null(control.GetIncomingConnectionInfo());
                }
            });
        }

        [Fact]
        public void UnattendedAccessAndACustomPasswordSavedByTheClientReachTheRunningService()
        {
            SioBackendFixture.WriteServiceConfig(c => c.ServerConfig.UnattendedAccessEnabled = true);
            int cursor = backend.Cursor();
            try
            {
                using (new RunningService())
                {
                    backend.Next(ref cursor, Messages.ci());
                    RaConfig.Reload();
                    RaConfig.Instance.ServerConfig.UnattendedAccessEnabled = false;
                    RaConfig.Instance.Save(true);
                    backend.Next(ref cursor, "disconnect", port: SioBackendFixture.RelayPort);

                    // Turned on again while the relay is down: the service joins it once it is back.
                    backend.StopNode();
                    RaConfig.Instance.ServerConfig.UnattendedAccessEnabled = true;
                    RaConfig.Instance.ServerConfig.CustomPasswords.Hashes.Add(RaCustomPasswords.Hash("secret"));
                    RaConfig.Instance.Save(true);
                    Thread.Sleep(3000);
                    backend.StartNode();

                    Assert.Equal("123456789", (string)backend.Next(ref cursor, Messages.ci())[Messages.Da()]);
                    Login(ref cursor);
                    SendIdentity();
                    backend.Next(ref cursor, Messages.Df(), ForClient);
                }
            }
            finally
            {
                SioBackendFixture.DeleteServiceConfig();
            }
        }

        [Fact]
        public void WrongTwoFaCodeIsRefusedAndTheRightOneJoins()
        {
            RunRelay(start =>
            {
                int cursor = start;
                Login(ref cursor);
                SendIdentity();
                PasswordAndCode(ref cursor, "secret", Totp(0) == "000000" ? "000001" : "000000");
                MessageReader join = Payload(backend.Next(ref cursor, Messages.Di(), ForClient));
                Assert.False(join.ReadBoolean());
                Assert.Equal((int)RaUaErrorCode.ADAuthenticationFailed, join.ReadInt32());

                backend.Relay(Messages.cL(), From(client).Then(w => w.WriteString(Totp(0), typeof(byte))));
                join = Payload(backend.Next(ref cursor, Messages.Di(), ForClient));
                Assert.True(join.ReadBoolean());
                Assert.Equal((int)RaUaErrorCode.NoError, join.ReadInt32());
            });
        }

        /// <summary>
        /// The session window's outgoing command line to the unattended machine through the relay: the session
        /// choice with the password, then the 2FA code, are asked and accepted, and a command's reply comes back.
        /// </summary>
        [Fact]
        public void OutgoingCommandLineThroughTheRelayAsksPasswordAnd2FaAndShowsTheReply()
        {
            RunViewer(true, (engine, window) =>
            {
                Assert.Equal(UnattendedLoginStep.Session, window.NextAsk());
                engine.SendLoginAnswer(-1, "secret");
                Assert.Equal(UnattendedLoginStep.Pin, window.NextAsk());
                engine.SendLoginAnswer(-1, Totp(0));
                WaitUntil(() => window.Connection.State == SioState.OutgoingCloudConnected);
                Assert.True(window.Connection.Unattended.IsSet);

                engine.SendCommandLineMessageToOtherPeer("echo relay-$((6*7))");
                string reply = null;
                while (reply == null || !reply.Contains("relay-42"))
                    Assert.True(window.Replies.TryTake(out reply, 30000));
            });
        }

        /// <summary>A wrong password for the unattended machine's screen comes back refused and is asked again.</summary>
        [Fact]
        public void WrongPasswordThroughTheRelayIsAskedAgain()
        {
            RunViewer(false, (engine, window) =>
            {
                Assert.Equal(UnattendedLoginStep.Password, window.NextAsk());
                engine.SendLoginAnswer(-1, "wrong");
                Assert.Equal(UnattendedLoginStep.Password, window.NextAsk());
                engine.SendLoginAnswer(-1, "secret");
                Assert.Equal(UnattendedLoginStep.Pin, window.NextAsk());
            });
        }

        /// <summary>The client's engine connects to the running service's id, as the session window's starter does.</summary>
        private void RunViewer(bool commandLine, Action<CoreClient, SessionWindow> steps)
        {
            RunRelay(start =>
            {
                RaConfig.Reload();
                var connection = new OutgoingConnection();
                connection.ServerIdentity.ServerId = "123456789";
                connection.Unattended.CommandLineMode = new UnattendedCommandLineMode { IsSet = commandLine };
                var window = new SessionWindow();
                var engine = new CoreClient();
                engine.SetConnection(connection);
                engine.SetDisplayClient(window);
                engine.Connect();
                try
                {
                    steps(engine, window);
                }
                finally
                {
                    engine.Disconnect();
                }
            });
        }

        /// <summary>What the session window is shown: the partner's questions and the command line's replies.</summary>
        private sealed class SessionWindow : IDisplayClient, IUnattendedDisplayClient
        {
            private readonly BlockingCollection<UnattendedLoginStep> asked = new BlockingCollection<UnattendedLoginStep>();
            public readonly BlockingCollection<string> Replies = new BlockingCollection<string>();
            public OutgoingConnection Connection;

            public void Attach(OutgoingConnection connection, IClientEventsHandler eventsHandler) => Connection = connection;
            public void OnConnectionStateChanged() { }
            public void OnLoginRequest(UnattendedLoginStep step, IList<string> sessions, int selectedIndex) => asked.Add(step);
            public void OnCommandLineResponse(string response) => Replies.Add(response);

            public UnattendedLoginStep NextAsk()
            {
                Assert.True(asked.TryTake(out UnattendedLoginStep step, 30000));
                return step;
            }
        }

        [Fact]
        public void SchedulerFindsANewerVersionAndStartsItsSetup()
        {
            SioBackendFixture.WriteServiceConfig(c => { c.AppFeaturesConfig.UpdateConfig.ModeAuto = true; c.AppFeaturesConfig.UpdateConfig.IsDebug = true; });
            string setup = Path.Combine(Path.GetTempPath(), backend.SetupName);
            File.Delete(setup);
            try
            {
                using (new RunningService())
                {
                    // The first check runs 30 s after the start in debug mode.
                    for (int i = 0; i < 300 && !File.Exists(setup); i++)
                        Thread.Sleep(200);
                    Assert.True(File.Exists(setup));
                }
            }
            finally
            {
                SioBackendFixture.DeleteServiceConfig();
            }
        }

        private void RunRelay(Action<int> steps)
        {
            SioBackendFixture.WriteServiceConfig(c =>
            {
                c.ServerConfig.UnattendedAccessEnabled = true;
                c.ServerConfig.CommandLineAccessEnabled = true;
                c.ServerConfig.CustomPasswords.Hashes.Add(RaCustomPasswords.Hash("secret"));
                c.ServerConfig.TwoFa.Enabled = true;
                c.ServerConfig.TwoFa.Secret = TwoFaSecret;
            });
            int cursor = backend.Cursor();
            try
            {
                using (new RunningService())
                {
                    Assert.Equal("123456789", (string)backend.Next(ref cursor, Messages.ci())[Messages.Da()]);
                    steps(cursor);
                }
            }
            finally
            {
                SioBackendFixture.DeleteServiceConfig();
            }
        }

        private bool ForClient(JToken data) => (string)data[Messages.cR()] == client;

        private static MessageReader Payload(JToken data) => new MessageReader(Convert.FromBase64String((string)data[Messages.DD()]));

        private static MessageWriter From(string name)
        {
            var writer = new MessageWriter();
            writer.WriteString(name, typeof(byte));
            return writer;
        }

        private static void WriteIdentity(MessageWriter writer)
        {
            writer.WriteString(new RaSystemInfo(true).ToString(), typeof(short));
            writer.WriteString(new UnattendedAccessIdentity().VersionInfo.ToString(), typeof(short));
            writer.WriteString(new MibeLorUserIdentity().ToString(), typeof(short));
        }

        private void Login(ref int cursor)
        {
            backend.Relay(Messages.cJ(), From(client).Then(w => w.WriteBytes(new byte[0], typeof(int))));
            Assert.True(Payload(backend.Next(ref cursor, Messages.Dd(), ForClient)).ReadBoolean());
        }

        /// <summary>The client's system and version: with a password set, the relay asks for it.</summary>
        private void SendIdentity()
        {
            MessageWriter identity = From(client);
            identity.WriteString(new RaSystemInfo(true).ToString(), typeof(short));
            identity.WriteString(string.Empty, typeof(short));
            identity.WriteString(new UnattendedAccessIdentity().VersionInfo.ToString(), typeof(short));
            identity.WriteString(new MibeLorUserIdentity().ToString(), typeof(short));
            backend.Relay(Messages.cK(), identity);
        }

        private void PasswordAndCode(ref int cursor, string password, string code)
        {
            backend.Next(ref cursor, Messages.Df(), ForClient);
            backend.Relay(Messages.ck(), From(client).Then(w => w.WriteString(password, typeof(byte))));
            backend.Next(ref cursor, Messages.Dg(), ForClient);
            backend.Relay(Messages.cL(), From(client).Then(w => w.WriteString(code, typeof(byte))));
        }

        /// <summary>The one-time code of the secret (RFC 6238) for the current 30-second step.</summary>
        private static string Totp(int stepOffset)
        {
            var key = new MemoryStream();
            int buffer = 0, bits = 0;
            foreach (char c in TwoFaSecret)
            {
                buffer = (buffer << 5) | "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567".IndexOf(c);
                if ((bits += 5) >= 8)
                    key.WriteByte((byte)(buffer >> (bits -= 8)));
            }
            byte[] counter = BitConverter.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30 + stepOffset);
            Array.Reverse(counter);
            byte[] hash = new HMACSHA1(key.ToArray()).ComputeHash(counter);
            int offset = hash[hash.Length - 1] & 0xF;
            int value = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
            return (value % 1000000).ToString("D6");
        }
    }

    internal static class Fluent
    {
        public static T Then<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }
    }
}
