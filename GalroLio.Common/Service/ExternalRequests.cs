using System;
using System.IO;
using System.Net.Sockets;

namespace GalroLio.Common
{
    public enum ExternalRequestType { None = 0, OpenTicketById = 1, RestartApplication = 2, ManagedSystemLoggedIn = 10 }

    /// <summary>
    /// Requests of the service to the desktop client's processes. A listening client process keeps its
    /// loopback port in a file named by its process id in <see cref="Folder"/>; a request is one
    /// connection to that port carrying the Int32 type and the data's text.
    /// </summary>
    public static class ExternalRequests
    {
        public static string Folder => Path.Combine(RaLicenseSettings.Folder, "Requests");

        /// <summary>Sends the request to every listening client process.</summary>
        public static void Send(ExternalRequestType type, object data)
        {
            if (Directory.Exists(Folder))
            {
                foreach (string file in Directory.GetFiles(Folder))
                    SendTo(file, type, data);
            }
        }

        /// <summary>Asks one client process to restart (an update waits for it).</summary>
        public static void RequestRestart(int processId) => SendTo(Path.Combine(Folder, processId.ToString()), ExternalRequestType.RestartApplication, null);

        private static void SendTo(string file, ExternalRequestType type, object data)
        {
            try
            {
                using (var client = new TcpClient("127.0.0.1", int.Parse(File.ReadAllText(file))))
                using (var writer = new BinaryWriter(client.GetStream()))
                {
                    writer.Write((int)type);
                    writer.Write(data?.ToString() ?? string.Empty);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is FormatException)
            {
                ServiceLog.InfoException(string.Format("External request {0} to {1}", type, Path.GetFileName(file)), ex);
            }
        }
    }
}
