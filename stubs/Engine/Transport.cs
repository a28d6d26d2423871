// Stands in for the maker's loopback transport (GalroLio.DirectConnection: NetworkListener, MessageChannel,
// ChannelDescriptor, ChannelHandler): a small working replacement over TCP on 127.0.0.1, one client at a time.
// A frame is: Int32 channel key, string text (BinaryWriter), Int32 data length (-1 = none), data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GalroLio.DirectConnection
{
    public enum RaChannelConnectionType { Tcp }

    public class ChannelDescriptor
    {
        public RaChannelConnectionType Type { get; }
        public object Key { get; }

        public ChannelDescriptor(RaChannelConnectionType type, object key)
        {
            Type = type;
            Key = key;
        }

        public bool Matches(int channelKey) => channelKey == (int)Type;
    }

    public delegate void ChannelCallback(string remoteDeviceId, string text, byte[] buffer, object[] userState);

    public class ChannelHandler
    {
        public ChannelDescriptor Channel { get; set; }
        public ChannelCallback Callback { get; set; }
    }

    public class ListenerMessage
    {
        public string Text { get; set; }
        public byte[] Data { get; set; }
    }

    public class ListenerPacket
    {
        public int ChannelKey { get; set; }
        public int SenderId { get; set; }
        public ListenerMessage Message { get; set; }
    }

    public class ListenerMessageEventArgs : EventArgs
    {
        public ListenerPacket Packet { get; set; }
    }

    public delegate void MessageReceivedHandler(object sender, ListenerMessageEventArgs e);

    public class NetworkListener
    {
        private readonly object sync = new object();
        private TcpListener listener;
        private TcpClient client;
        private bool clientReady;
        private int clientCount;
        private event MessageReceivedHandler MessageReceived;
        private event EventHandler Disconnected;

        public NetworkListener(bool singleClient)
        {
        }

        public void AddMessageHandler(MessageReceivedHandler handler) => MessageReceived += handler;

        public void AddDisconnectHandler(EventHandler handler) => Disconnected += handler;

        public void Listen(IPAddress address, int port, string serverId, string prefix)
        {
            listener = new TcpListener(address, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = prefix + serverId }.Start();
        }

        public void Close()
        {
            lock (sync)
            {
                listener?.Stop();
                client?.Close();
                client = null;
            }
        }

        public bool IsConnected() { lock (sync) return client != null; }

        /// <summary>Connected, and the client has sent at least one frame.</summary>
        public bool IsClientReady() { lock (sync) return client != null && clientReady; }

        public IPEndPoint GetLocalEndPoint() => (IPEndPoint)listener?.LocalEndpoint;

        /// <summary>Sends to the connected client; with none connected the message is dropped.</summary>
        public void Send(ChannelDescriptor channel, ListenerMessage message, object state)
        {
            lock (sync)
            {
                if (client == null)
                    return;
                try
                {
                    WriteFrame(client.GetStream(), (int)channel.Type, message);
                }
                catch (IOException)
                {
                    client.Close();
                }
            }
        }

        public static void WriteFrame(Stream stream, int channelKey, ListenerMessage message)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(channelKey);
            writer.Write(message.Text ?? string.Empty);
            writer.Write(message.Data == null ? -1 : message.Data.Length);
            if (message.Data != null)
                writer.Write(message.Data);
            writer.Flush();
        }

        public static ListenerPacket ReadFrame(Stream stream)
        {
            var reader = new BinaryReader(stream);
            var packet = new ListenerPacket { ChannelKey = reader.ReadInt32(), Message = new ListenerMessage { Text = reader.ReadString() } };
            int length = reader.ReadInt32();
            packet.Message.Data = length < 0 ? null : reader.ReadBytes(length);
            return packet;
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient accepted = listener.AcceptTcpClient();
                    lock (sync)
                    {
                        client?.Close();
                        client = accepted;
                        clientReady = false;
                    }
                    int senderId = Interlocked.Increment(ref clientCount);
                    new Thread(() => ReadLoop(accepted, senderId)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // Close stopped the listener.
            }
        }

        private void ReadLoop(TcpClient connection, int senderId)
        {
            try
            {
                while (true)
                {
                    ListenerPacket packet = ReadFrame(connection.GetStream());
                    packet.SenderId = senderId;
                    lock (sync) clientReady = client == connection;
                    MessageReceived?.Invoke(this, new ListenerMessageEventArgs { Packet = packet });
                }
            }
            catch (Exception)
            {
                bool current;
                lock (sync)
                {
                    current = client == connection;
                    if (current)
                        client = null;
                }
                connection.Close();
                if (current)
                    Disconnected?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class NotReceivedResponseException : Exception
    {
        public NotReceivedResponseException(string message) : base(message)
        {
        }
    }

    /// <summary>A response carries the text ResponsePrefix + request id (for a request sent without id, its text).</summary>
    public static class ChannelRequests
    {
        public const string ResponsePrefix = "Response:";

        public static string NewRequestId() => Guid.NewGuid().ToString("N");

        public static bool IsResponse(string text) => text != null && text.StartsWith(ResponsePrefix, StringComparison.Ordinal);

        public static string ResponseText(string requestId) => ResponsePrefix + requestId;
    }

    public delegate bool ChannelSendHandler(string text, byte[] data);

    /// <summary>Blocking requests over a send delegate; responses come back through HandleResponse.</summary>
    public class MessageChannel
    {
        private class Pending
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public byte[] Data;
        }

        private readonly string name;
        private readonly ChannelSendHandler send;
        private readonly Dictionary<string, Pending> pending = new Dictionary<string, Pending>();
        private bool closed;

        public MessageChannel(string name, ChannelSendHandler send)
        {
            this.name = name;
            this.send = send;
        }

        /// <summary>Null when the channel is or gets closed; throws NotReceivedResponseException on timeout.</summary>
        public byte[] SendRequest(string text, string requestId, byte[] payload, int timeoutMs)
        {
            var request = new Pending();
            lock (pending)
            {
                if (closed)
                    return null;
                pending[requestId] = request;
            }
            send(text, payload);
            if (!request.Done.Wait(timeoutMs))
            {
                lock (pending) pending.Remove(requestId);
                throw new NotReceivedResponseException(name + ": " + text);
            }
            return request.Data;
        }

        public byte[] SendRequest(string text, int timeoutMs) => SendRequest(text, text, null, timeoutMs);

        public void HandleResponse(string text, byte[] buffer)
        {
            Pending request;
            lock (pending)
            {
                string id = text.Substring(ChannelRequests.ResponsePrefix.Length);
                if (!pending.TryGetValue(id, out request))
                    return;
                pending.Remove(id);
            }
            request.Data = buffer;
            request.Done.Set();
        }

        public void Close()
        {
            lock (pending)
            {
                closed = true;
                foreach (Pending request in pending.Values)
                    request.Done.Set();
                pending.Clear();
            }
        }
    }
}
