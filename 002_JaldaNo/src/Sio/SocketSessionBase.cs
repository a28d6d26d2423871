using System;
using AddressFamily = System.Net.Sockets.AddressFamily;
using System.Threading;
using Newtonsoft.Json.Linq;
using Quobject.SocketIoClientDotNet.Client;

namespace GalroLio.Common
{
    public delegate void ServiceSink();

    /// <summary>Address of a socket.io server.</summary>
    public class ServerUri
    {
        public string Host { get; set; }
        public string Port { get; }
        public bool UseSsl { get; }

        public ServerUri(AddressFamily family, string host, string path, string port, bool useSsl)
        {
            Host = host;
            Port = port;
            UseSsl = useSsl;
        }

        public override string ToString() => (UseSsl ? "https://" : "http://") + Host + ":" + Port;
    }

    /// <summary>
    /// A socket.io client session (over SocketIoClientDotNet), the base of MbsSession and PageCache.
    /// </summary>
    public abstract class SocketSessionBase
    {
        private readonly string tid;
        private ServerUri serverUri;

        protected SocketSessionBase(string tid)
        {
            this.tid = tid;
        }

        public Socket Socket { get; private set; }
        public TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(30);
        public SioState State { get; private set; } = SioState.Disconnected;

        /// <summary>The relay host named in the configuration.</summary>
        public string ConfigServerHostName => RaConfig.Instance.AppConfig.RelayConfig.Host;

        public void SetupSioClientConnect(ServerUri uri) => serverUri = uri;

        public void UpdateServerUri(ServerLocation location) => serverUri = location.Uri;

        public void StartSioClient()
        {
            var options = new IO.Options { Timeout = (long)RequestTimeout.TotalMilliseconds, Reconnection = false, ForceNew = true,
                Transports = System.Collections.Immutable.ImmutableList.Create(Quobject.EngineIoClientDotNet.Client.Transports.WebSocket.NAME) };
            Socket = IO.Socket(serverUri.ToString(), options);
            // Emits made inside the library's connect callback are held back for up to a minute: run them after it.
            Socket.On(Socket.EVENT_CONNECT, () => System.Threading.Tasks.Task.Run(() => OnOpened()));
            Socket.On(Socket.EVENT_DISCONNECT, reason => OnSocketClosed(reason));
            Socket.On(Socket.EVENT_CONNECT_ERROR, error => OnSocketError(error));
        }

        public void Disconnect(string reason)
        {
            ServiceLog.DebugArgs("{0}: disconnect {1}", tid, reason);
            Socket?.Close();
            Socket = null;
        }

        protected virtual void OnOpened() { }
        protected virtual void OnSocketError(object args) { }
        protected virtual void OnSocketClosed(object args) { }

        public readonly SioChannelCipher Cipher = new SioChannelCipher();
        public void UpdateState(SioState state, string reason) => State = state;
    }

    public abstract class SioClientBase : SocketSessionBase
    {
        protected SioClientBase(bool secure, string tid) : base(tid)
        {
            SetupSioClientConnect(new ServerUri(AddressFamily.Unknown, ConfigServerHostName, null, RaConfig.Instance.AppConfig.RelayConfig.Port.ToString(), secure));
        }
    }

    /// <summary>A server the relay sends its clients to (the "location" of a registration answer).</summary>
    public class ServerLocation
    {
        private readonly JObject location;

        public ServerLocation(JObject location)
        {
            this.location = location;
        }

        public ServerUri Uri { get; private set; }

        /// <summary>Whether the answer names another server.</summary>
        public bool NamesOtherServer() => location?["port"] != null;

        /// <summary>Builds the address, on the given host unless the answer names one.</summary>
        public void BuildUri(string defaultHost) =>
            Uri = new ServerUri(AddressFamily.Unknown, (string)location["host"] ?? defaultHost, null, (string)location["port"], (bool?)location["ssl"] ?? false);

        public override string ToString() => Uri?.ToString() ?? location?.ToString() ?? string.Empty;
    }

    public static class ErrorParser
    {
        /// <summary>Reads "errorCode" and "errorText" of an answer.</summary>
        public static string ReadError(JObject answer, out SioErrorCode errorCode, string defaultText)
        {
            if (!Enum.TryParse((string)answer["errorCode"], out errorCode))
                errorCode = SioErrorCode.Unknown;
            return (string)answer["errorText"] ?? defaultText;
        }
    }

    public static class EventSender
    {
        public static void Message(Socket socket, string eventName, JToken data) => socket.Emit(eventName, data);
    }

    public static class SessionId
    {
        private static readonly string Id = Guid.NewGuid().ToString();
        public static string Get() => Id;
    }

    /// <summary>
    /// Reconnect timing: Schedule runs the callback once after an interval that doubles up to 5 minutes.
    /// Disable (a session that is stopped) schedules nothing more until Enable (connected again).
    /// </summary>
    public class PingScheduler
    {
        private readonly ServiceSink callback;
        private readonly string name;
        private Timer timer;
        private int interval = 5000;
        private bool disabled;

        public PingScheduler(ServiceSink callback, string name)
        {
            this.callback = callback;
            this.name = name;
        }

        public void Enable() { Disable(); interval = 5000; disabled = false; }

        public void Disable()
        {
            lock (this) { timer?.Dispose(); timer = null; disabled = true; }
        }

        public void Schedule(int milliseconds)
        {
            lock (this)
            {
                timer?.Dispose();
                timer = disabled ? null : new Timer(_ => callback(), null, milliseconds, Timeout.Infinite);
            }
        }

        public int NextInterval()
        {
            int next = interval;
            interval = Math.Min(interval * 2, 300000);
            return next;
        }

    }

    public static class RemoteProtocol
    {
        public const string ClientHidValue = "clientTime";
        public const string ClientHidLegacy = "clientSessionId";

        public class RmEditAccountCredentials
        {
            public string Login { get; set; }
            public string Pass { get; set; }
        }

        public class RmEditAccountArgs
        {
            public RmEditAccountCredentials Credentials { get; set; }
        }
    }
}
