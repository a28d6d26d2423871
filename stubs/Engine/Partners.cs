// Stands in for the maker's network between two installations: the id server that finds a partner by
// its id, the invitation service, the notices sent to a computer, and the engine's link to a partner. On
// this machine a partner's entry is a port on 127.0.0.1 named in a file of its id (LorvaTia/Partners in
// the common application data folder), invitations (with the id of the computer that accepted each) and
// the notices posted for a computer are kept beside it, and a link is one TCP connection carrying frames
// of the loopback transport (NetworkListener.WriteFrame): a message name and its MessageWriter data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using GalroLio.Common;
using GalroLio.DirectConnection;
using Newtonsoft.Json;

namespace GalroLio.Server
{
    public static class PartnerDirectory
    {
        private class InvitationEntry
        {
            public RaInvitationConfigInfo Info { get; set; }
            public RaSystemInfo SystemInfo { get; set; }
            /// <summary>The id of the computer that accepted the invitation; null until one did.</summary>
            public string AcceptorId { get; set; }
        }

        private static string Folder => Path.Combine(RaLicenseSettings.Folder, "Partners");

        private static string InvitationFolder => Path.Combine(Folder, "Invitations");

        private static string InvitationPath(string id) => Path.Combine(InvitationFolder, id);

        /// <summary>The partner with this id takes connections on the port.</summary>
        public static void Register(string id, int port)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, id), port.ToString());
        }

        public static void Unregister(string id) => File.Delete(Path.Combine(Folder, id));

        /// <summary>The entry port of the partner with this id; 0 when none is known.</summary>
        public static int FindPort(string id)
        {
            string file = Path.Combine(Folder, id ?? string.Empty);
            return !string.IsNullOrEmpty(id) && File.Exists(file) && int.TryParse(File.ReadAllText(file), out int port) ? port : 0;
        }

        public static void SaveInvitation(RaInvitationConfigInfo info)
        {
            Directory.CreateDirectory(InvitationFolder);
            File.WriteAllText(InvitationPath(info.Id), JsonConvert.SerializeObject(new InvitationEntry { Info = info, SystemInfo = new RaSystemInfo(true) }));
        }

        /// <summary>The invitation with this id that has not expired, and the system of the computer that made it; null when none.</summary>
        public static RaInvitationConfigInfo FindInvitation(string id, out RaSystemInfo systemInfo)
        {
            InvitationEntry entry = FindEntry(id);
            systemInfo = entry?.SystemInfo;
            return entry?.Info;
        }

        private static InvitationEntry FindEntry(string id)
        {
            string file = InvitationPath(id ?? string.Empty);
            if (string.IsNullOrEmpty(id) || !File.Exists(file))
                return null;
            var entry = JsonConvert.DeserializeObject<InvitationEntry>(File.ReadAllText(file));
            return entry.Info.IsExpired(DateTime.Now) ? null : entry;
        }

        /// <summary>The computer with the acceptor's id accepted the invitation with this id (when it has not expired).</summary>
        public static void AcceptInvitation(string id, string acceptorId)
        {
            InvitationEntry entry = FindEntry(id);
            if (entry == null)
                return;
            entry.AcceptorId = acceptorId;
            File.WriteAllText(InvitationPath(id), JsonConvert.SerializeObject(entry));
        }

        /// <summary>Whether one of the two computers made an invitation, not expired, that the other accepted.</summary>
        public static bool IsInvitationBetween(string id, string partnerId)
        {
            return Directory.Exists(InvitationFolder) && Directory.GetFiles(InvitationFolder).Select(file => FindEntry(Path.GetFileName(file)))
                .Any(entry => entry?.AcceptorId != null && (entry.Info.Invitation.ServerId == id && entry.AcceptorId == partnerId
                    || entry.Info.Invitation.ServerId == partnerId && entry.AcceptorId == id));
        }

        /// <summary>The invitations of the computer with this id that have not expired.</summary>
        public static List<RaInvitationConfigInfo> GetInvitations(string serverId)
        {
            return !Directory.Exists(InvitationFolder) ? new List<RaInvitationConfigInfo>() : Directory.GetFiles(InvitationFolder)
                .Select(file => FindInvitation(Path.GetFileName(file), out RaSystemInfo systemInfo))
                .Where(info => info != null && info.Invitation.ServerId == serverId).ToList();
        }

        public static void DeleteInvitation(string id) => File.Delete(InvitationPath(id));

        /// <summary>
        /// The notices posted for the computer with this id (ExternalNotification as JSON, a file NAME.json in
        /// Notifications/ID), oldest first; each is taken once.
        /// </summary>
        public static List<ExternalNotification> TakeNotifications(string id)
        {
            var notifications = new List<ExternalNotification>();
            string folder = Path.Combine(Folder, "Notifications", id ?? string.Empty);
            if (string.IsNullOrEmpty(id) || !Directory.Exists(folder))
                return notifications;
            foreach (string file in Directory.GetFiles(folder, "*.json").OrderBy(File.GetLastWriteTimeUtc))
            {
                try
                {
                    notifications.Add(JsonText.Parse<ExternalNotification>(File.ReadAllText(file)));
                }
                catch (JsonException ex)
                {
                    ServiceLog.InfoException("Notification " + file, ex);
                }
                File.Delete(file);
            }
            return notifications;
        }
    }

    /// <summary>One link between a viewer and a partner's entry: messages both ways, read on a thread of its own.</summary>
    public class PartnerLink : IDisposable
    {
        public const string Login = "Login", LoginResult = "LoginResult", Chat = "Chat", Typing = "Typing", Clipboard = "Clipboard",
            Control = "Control", InvitationAccepted = "InvitationAccepted", InvitationRefused = "InvitationRefused";

        private readonly TcpClient m_client;
        private readonly object m_sync = new object();

        public PartnerLink(TcpClient client)
        {
            m_client = client;
        }

        /// <summary>A message came: its name and data.</summary>
        public event Action<string, MessageReader> Received;
        /// <summary>The link ended (either side closed it).</summary>
        public event Action Closed;

        /// <summary>A link to the partner with this id; null when no partner with that id takes connections here.</summary>
        public static PartnerLink Connect(string partnerId)
        {
            int port = PartnerDirectory.FindPort(partnerId);
            try
            {
                return port == 0 ? null : new PartnerLink(new TcpClient("127.0.0.1", port));
            }
            catch (SocketException ex)
            {
                ServiceLog.InfoException("PartnerLink.Connect " + partnerId, ex);
                return null;
            }
        }

        public void Start() => new Thread(ReadLoop) { IsBackground = true, Name = "PartnerLink" }.Start();

        /// <summary>Does nothing when the link is closed.</summary>
        public void Send(string text, MessageWriter data = null)
        {
            try
            {
                lock (m_sync)
                    NetworkListener.WriteFrame(m_client.GetStream(), 0, new ListenerMessage { Text = text, Data = data?.ToArray() });
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is ObjectDisposedException)
            {
            }
        }

        private void ReadLoop()
        {
            try
            {
                while (true)
                {
                    ListenerPacket packet = NetworkListener.ReadFrame(m_client.GetStream());
                    Received?.Invoke(packet.Message.Text, new MessageReader(packet.Message.Data));
                }
            }
            catch (Exception ex)
            {
                if (!(ex is IOException || ex is InvalidOperationException || ex is ObjectDisposedException))
                    ServiceLog.InfoException("PartnerLink", ex);
            }
            m_client.Close();
            Closed?.Invoke();
        }

        public void Dispose() => m_client.Close();
    }
}
