// Stands in for the engine's invitation calls as the client makes them: creating, resolving and
// accepting go to the running service (ServiceChannel: CreateInvitation / ResolveInvitation /
// AcceptInvitation commands), whose answers come back as its events (GenerateInvitationEvent,
// ResolveInvitationEvent, StartAsInvitationClientEvent, InvitationRefusalEvent). The list and deletion
// of this computer's invitations and a refusal go to the maker's invitation service (PartnerDirectory,
// PartnerLink). And for the audio flag the meeting toolbar switches.
using System;
using System.Collections.Generic;
using GalroLio.Common;
using GalroLio.Server;
using Messages = Resources2.Messages;

namespace GalroLio.Client
{
    public class InvitationClient
    {
        private readonly ServiceChannel m_channel = ServiceChannel.Instance;

        public static InvitationClient Instance { get; } = new InvitationClient();

        private InvitationClient()
        {
            m_channel.Received += OnReceived;
        }

        public event Action<bool, Invitation, string> GenerateInvitationResponse;
        public event Action<bool, InvitationDirection, InvitationType, string, RaSystemInfo, DateTime?, DateTime?, SioErrorCode, string> ResolveInvitationResponse;
        public event Action<Invitation> StartAsInvitationClient;
        /// <summary>(refusal message, invitation uri)</summary>
        public event Action<string, string> InvitationRefusal;

        /// <summary>The active invitations this computer made, as the invitation service keeps them.</summary>
        public IList<RaInvitationConfigInfo> GetInvitations() => PartnerDirectory.GetInvitations(m_channel.GetServerId());

        public void CreateInvitation(InvitationType type, InvitationDirection direction, InvitationSettings settings)
        {
            var writer = new MessageWriter();
            writer.WriteByte((byte)type);
            writer.WriteByte((byte)direction);
            writer.WriteString(settings.ToString(), typeof(short));
            Send(Messages.CreateInvitationCommand(), writer);
        }

        public void DeleteInvitation(string invitationUri) => PartnerDirectory.DeleteInvitation(Invitation.IdFromText(invitationUri));

        public void ResolveInvitation(string invitationUri)
        {
            var writer = new MessageWriter();
            writer.WriteString(invitationUri, typeof(byte));
            Send(Messages.ResolveInvitationCommand(), writer);
        }

        public void AcceptInvitation(Invitation invitation)
        {
            var writer = new MessageWriter();
            writer.WriteString(invitation.ToString(), typeof(short));
            Send(Messages.AcceptInvitationCommand(), writer);
        }

        /// <summary>The computer that made the invitation is told it was refused, and why.</summary>
        public void RefuseInvitation(string invitationUri, string message)
        {
            RaInvitationConfigInfo info = PartnerDirectory.FindInvitation(Invitation.IdFromText(invitationUri), out RaSystemInfo systemInfo);
            using (PartnerLink link = info == null ? null : PartnerLink.Connect(info.Invitation.ServerId))
            {
                var writer = new MessageWriter();
                writer.WriteString(info?.Invitation.Uri, typeof(byte));
                writer.WriteString(message, typeof(int));
                link?.Send(PartnerLink.InvitationRefused, writer);
            }
        }

        private void Send(string text, MessageWriter writer)
        {
            m_channel.Connect();
            m_channel.Send(text, writer);
        }

        private void OnReceived(string text, byte[] data)
        {
            var reader = new MessageReader(data);
            if (text == Messages.GenerateInvitationEvent())
                GenerateInvitationResponse?.Invoke(reader.ReadBoolean(), Invitation.FromString(reader.ReadString(typeof(short))), reader.ReadString(typeof(int)));
            else if (text == Messages.ResolveInvitationEvent())
            {
                bool result = reader.ReadBoolean();
                var direction = (InvitationDirection)reader.ReadByte();
                var type = (InvitationType)reader.ReadByte();
                string invitationUri = reader.ReadString(typeof(byte));
                string systemInfo = reader.ReadString(typeof(int));
                long begin = reader.ReadInt64(), finished = reader.ReadInt64();
                ResolveInvitationResponse?.Invoke(result, direction, type, invitationUri, string.IsNullOrEmpty(systemInfo) ? null : RaSystemInfo.FromString(systemInfo),
                    begin == 0 ? (DateTime?)null : new DateTime(begin), finished == 0 ? (DateTime?)null : new DateTime(finished), (SioErrorCode)reader.ReadInt32(), reader.ReadString(typeof(int)));
            }
            else if (text == Messages.StartAsInvitationClientEvent())
                StartAsInvitationClient?.Invoke(Invitation.FromString(reader.ReadString(typeof(short))));
            else if (text == Messages.InvitationRefusalEvent())
                InvitationRefusal?.Invoke(reader.ReadString(typeof(short)), reader.ReadString(typeof(int)));
        }
    }
}

namespace GalroLio.Common
{
    public partial class RaAudio
    {
        /// <summary>Whether this computer's recorded sound goes out to the partners (the meeting's mute).</summary>
        public bool RecordedSoundOutEnabled { get; set; } = true;
    }
}
