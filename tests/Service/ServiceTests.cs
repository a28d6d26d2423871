using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using GalroLio.Common;
using GalroLio.DirectConnection;
using GalroLio.ServiceContract;
using Microsoft.Win32;
using Xunit;
using Messages = Resources2.Messages;

namespace GalroLio.Tests.Service
{
    /// <summary>The built service run by mono-service from the test output folder; SIGTERM stops it.</summary>
    internal sealed class RunningService : IDisposable
    {
        public readonly string LockFile = Path.Combine(Path.GetTempPath(), "jaldano-test-" + Guid.NewGuid().ToString("N") + ".lock");
        public readonly int ProcessId;

        public RunningService()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            Process.Start(new ProcessStartInfo("mono-service", $"-l:{LockFile} -d:{dir} JaldaNo.exe") { UseShellExecute = false }).WaitForExit();
            for (int i = 0; i < 100 && ProcessId == 0; i++)
            {
                Thread.Sleep(100);
                if (File.Exists(LockFile))
                    int.TryParse(File.ReadAllText(LockFile).Trim(), out ProcessId);
            }
            Assert.NotEqual(0, ProcessId);
            for (int i = 0; Port == 0; i++)
            {
                try { Service = RaServiceEndpoint.Connect(); Port = Service.GetRaServerPort(); }
                catch (Exception) when (i < 50) { Thread.Sleep(200); }
                catch (Exception) { Dispose(); throw; }
            }
        }

        public IRaService Service { get; private set; }
        public int Port { get; private set; }

        /// <summary>Sends SIGTERM; true when the process ended and mono-service removed its lock.</summary>
        public bool Terminate()
        {
            Process.Start("kill", "-TERM " + ProcessId).WaitForExit();
            for (int i = 0; i < 100; i++)
            {
                if (!File.Exists(LockFile))
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose()
        {
            if (File.Exists(LockFile))
                Terminate();
        }
    }

    [Collection("JaldaNo service")]
    public class ServiceTests
    {
        private static void Send(Stream stream, string text, MessageWriter data) =>
            NetworkListener.WriteFrame(stream, (int)RaChannelConnectionType.Tcp, new ListenerMessage { Text = text, Data = data?.ToArray() });

        /// <summary>Reads frames until one with the text comes (heartbeats and other events are skipped).</summary>
        private static MessageReader Receive(Stream stream, string text)
        {
            while (true)
            {
                ListenerPacket packet = NetworkListener.ReadFrame(stream);
                if (packet.Message.Text == text)
                    return new MessageReader(packet.Message.Data);
            }
        }

        private static MessageWriter Reply(string name)
        {
            var writer = new MessageWriter();
            writer.WriteString(name, typeof(byte));
            return writer;
        }

        [Fact]
        public void ServiceListensOnLoopbackAndStopsOnSigterm()
        {
            using (var service = new RunningService())
            {
                Assert.True(service.Port > 0);
                using (var client = new TcpClient("127.0.0.1", service.Port))
                    Assert.True(client.Connected);
                Assert.True(service.Terminate());
                Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", service.Port));
            }
        }

        [Fact]
        public void ClientCommandsReachTheEngineAndEngineEventsReachTheClient()
        {
            using (var service = new RunningService())
            using (var client = new TcpClient("127.0.0.1", service.Port))
            {
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 20000;

                var start = new MessageWriter();
                start.WriteInt32(Process.GetCurrentProcess().Id);
                Send(stream, Messages.StartSessionCommand(), start);
                Assert.Equal((int)SioState.OnSioServerConnected, Receive(stream, Messages.ServerStateChangedEvent()).ReadInt32());

                Send(stream, Messages.ServerStateRequest(), Reply("state1"));
                Assert.Equal((int)SioState.OnSioServerConnected, Receive(stream, "state1").ReadInt32());

                Send(stream, Messages.ConnectionCountRequest(), Reply("count1"));
                Assert.Equal(0, Receive(stream, "count1").ReadInt32());

                var invitation = new MessageWriter();
                invitation.WriteByte((byte)InvitationType.Session);
                invitation.WriteByte((byte)InvitationDirection.In);
                invitation.WriteString("{}", typeof(short));
                Send(stream, Messages.CreateInvitationCommand(), invitation);
                MessageReader generated = Receive(stream, Messages.GenerateInvitationEvent());
                Assert.True(generated.ReadBoolean());
                Assert.NotEmpty(Invitation.FromString(generated.ReadString(typeof(short))).Uri);
            }
        }

        [Fact]
        public void PrivilegedOperationsRunThroughTheHostedRaService()
        {
            const string Key = @"Software\JaldaNoTests";
            using (var service = new RunningService())
            {
                IRaService raService = service.Service;
                Assert.True(raService.Idle());
                Assert.Equal(service.Port, raService.GetRaServerPort());

                // Mono's registry is cached per process: each key is read here once, after the service changed it.
                foreach (string name in new[] { "Saved", "ValueDeleted", "KeyDeleted" })
                    Assert.True(raService.SaveRegistryValue(AltHRegistryKey.Key.CurrentUser, Key + name, "Value", "text", RegistryValueKind.String));
                Assert.True(raService.DeleteRegistryValue(AltHRegistryKey.Key.CurrentUser, Key + "ValueDeleted", "Value"));
                Assert.True(raService.DeleteRegistryKey(AltHRegistryKey.Key.CurrentUser, Key + "KeyDeleted"));
                Assert.Equal("text", Registry.CurrentUser.OpenSubKey(Key + "Saved").GetValue("Value"));
                Assert.Null(Registry.CurrentUser.OpenSubKey(Key + "ValueDeleted").GetValue("Value"));
                Assert.Null(Registry.CurrentUser.OpenSubKey(Key + "KeyDeleted"));
                Assert.True(raService.DeleteRegistryKey(AltHRegistryKey.Key.CurrentUser, Key + "Saved"));
                Assert.True(raService.DeleteRegistryKey(AltHRegistryKey.Key.CurrentUser, Key + "ValueDeleted"));

                raService.TerminateIncomingConnection();
                raService.TerminateUnattendedAccess(false);
                Assert.Null(raService.GetCommandLineConnectionInfo());
                // ServiceController is not implemented under Mono: the stop request is logged and the service keeps running.
                raService.Stop();
                Thread.Sleep(500);
                Assert.True(raService.Idle());
            }
        }

        [Fact]
        public void SafeModeRegistrationIsWrittenAndRemoved()
        {
            string path = string.Format(Messages.c(), Messages.D(), RaConfigStatic.ServiceName);
            SafeModeRegistry.Register();
            Assert.Equal(Messages.d(), Registry.LocalMachine.OpenSubKey(path).GetValue(string.Empty));
            SafeModeRegistry.Unregister();
            Assert.Null(Registry.LocalMachine.OpenSubKey(path));
        }
    }
}
