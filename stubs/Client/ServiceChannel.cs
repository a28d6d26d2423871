// Stands in for the client end of the engine's loopback link to the service: the control channel that
// the service's RaServerHost serves on 127.0.0.1 (its port from IRaService.GetRaServerPort). It starts
// the session with this process's id, sends the client's commands, waits for the answers to its
// requests, and hands the service's events and requests on to CoreServer and InvitationClient, which
// answer them. It keeps no state of the service's.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using GalroLio.Common;
using GalroLio.DirectConnection;
using GalroLio.ServiceContract;
using Messages = Resources2.Messages;

namespace GalroLio.Server
{
    public class ServiceChannel
    {
        private const int RequestTimeout = 20000;

        private readonly object m_sync = new object();
        private TcpClient m_client;
        private MessageChannel m_requests;
        private Task m_events = Task.CompletedTask;

        public static ServiceChannel Instance { get; } = new ServiceChannel();

        /// <summary>An event or a request of the service: its message name and data (in order, off the reading thread).</summary>
        public event Action<string, byte[]> Received;

        /// <summary>Connects to the running service's control server once; false when the service can't be reached.</summary>
        public bool Connect()
        {
            lock (m_sync)
            {
                if (m_client != null)
                    return true;
                try
                {
                    IRaService service = RaServiceEndpoint.Connect();
                    int port = service.GetRaServerPort();
                    ((ICommunicationObject)service).Close();
                    m_client = new TcpClient("127.0.0.1", port);
                }
                catch (Exception ex) when (ex is CommunicationException || ex is SocketException || ex is TimeoutException)
                {
                    ServiceLog.InfoException("ServiceChannel.Connect", ex);
                    return false;
                }
                TcpClient client = m_client;
                m_requests = new MessageChannel(Messages.ServiceName(), (text, data) => Write(client, text, data));
                new Thread(() => ReadLoop(client)) { IsBackground = true, Name = "ServiceChannel" }.Start();
            }
            var start = new MessageWriter();
            start.WriteInt32(Process.GetCurrentProcess().Id);
            Send(Messages.StartSessionCommand(), start);
            return true;
        }

        public void Send(string text, MessageWriter data = null)
        {
            TcpClient client;
            lock (m_sync)
                client = m_client;
            if (client != null)
                Write(client, text, data?.ToArray());
        }

        /// <summary>
        /// Sends a request whose data is the name of its answer; null when the service can't be reached.
        /// </summary>
        public MessageReader Request(string text)
        {
            if (!Connect())
                return null;
            string requestId = ChannelRequests.NewRequestId();
            var request = new MessageWriter();
            request.WriteString(ChannelRequests.ResponseText(requestId), typeof(byte));
            byte[] answer = m_requests.SendRequest(text, requestId, request.ToArray(), RequestTimeout);
            return answer == null ? null : new MessageReader(answer);
        }

        /// <summary>This machine's id at the service; null when it can't be reached.</summary>
        public string GetServerId()
        {
            MessageReader reader = Request(Messages.ServerIdentityRequest());
            return reader == null ? null : JsonText.Parse<SioServerIdentity>(reader.ReadString(typeof(int))).Id;
        }

        /// <summary>Answers a request of the service (its id came first in the request).</summary>
        public void Reply(string requestId, MessageWriter data) => Send(ChannelRequests.ResponseText(requestId), data);

        private bool Write(TcpClient client, string text, byte[] data)
        {
            try
            {
                lock (client)
                    NetworkListener.WriteFrame(client.GetStream(), (int)RaChannelConnectionType.Tcp, new ListenerMessage { Text = text, Data = data });
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is ObjectDisposedException)
            {
                return false;
            }
        }

        private void ReadLoop(TcpClient client)
        {
            try
            {
                while (true)
                {
                    ListenerPacket packet = NetworkListener.ReadFrame(client.GetStream());
                    if (ChannelRequests.IsResponse(packet.Message.Text))
                        m_requests.HandleResponse(packet.Message.Text, packet.Message.Data);
                    else
                        m_events = m_events.ContinueWith(t => Received?.Invoke(packet.Message.Text, packet.Message.Data));
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is ObjectDisposedException)
            {
                ServiceLog.InfoException("ServiceChannel: the service closed the link", ex);
            }
            lock (m_sync)
            {
                m_requests.Close();
                m_client = null;
            }
            client.Close();
        }
    }
}
