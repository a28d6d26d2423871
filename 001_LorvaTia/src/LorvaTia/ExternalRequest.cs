using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GalroLio.Common;

namespace LorvaTia
{
    /// <summary>
    /// Listens for the service's requests to this client process (<see cref="ExternalRequests"/>): a
    /// loopback port, named in a file of the process id while the listener runs.
    /// </summary>
    public class ExternalRequest : IDisposable
    {
        private readonly TcpListener m_listener;
        private readonly string m_portFile = Path.Combine(ExternalRequests.Folder, Process.GetCurrentProcess().Id.ToString());

        public ExternalRequest(bool listen)
        {
            if (listen)
            {
                m_listener = new TcpListener(IPAddress.Loopback, 0);
            }
        }

        /// <summary>The service asks this process to restart (true: a restart, not a shutdown).</summary>
        public event Action<bool> DoRestart;
        /// <summary>The managed-system sign-in of the service changed.</summary>
        public event EventHandler AuthRequest;

        public void Start()
        {
            if (m_listener == null)
            {
                return;
            }
            m_listener.Start();
            Directory.CreateDirectory(ExternalRequests.Folder);
            File.WriteAllText(m_portFile, ((IPEndPoint)m_listener.LocalEndpoint).Port.ToString());
            new Thread(Listen) { IsBackground = true, Name = "ExternalRequest" }.Start();
        }

        private void Listen()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = m_listener.AcceptTcpClient())
                    {
                        ExternalRequestType type;
                        try
                        {
                            var reader = new BinaryReader(client.GetStream());
                            type = (ExternalRequestType)reader.ReadInt32();
                            LogHelper.LogDebug("External request {0} {1}", new object[] { type, reader.ReadString() });
                        }
                        catch (IOException ex)
                        {
                            LogHelper.LogInfo("ExternalRequest.Listen", ex);
                            continue;
                        }
                        if (type == ExternalRequestType.RestartApplication)
                        {
                            DoRestart?.Invoke(true);
                        }
                        else if (type == ExternalRequestType.ManagedSystemLoggedIn)
                        {
                            AuthRequest?.Invoke(this, EventArgs.Empty);
                        }
                    }
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                // Dispose stopped the listener.
            }
        }

        public void Dispose()
        {
            DoRestart = null;
            AuthRequest = null;
            if (m_listener != null)
            {
                m_listener.Stop();
                File.Delete(m_portFile);
            }
        }
    }
}
