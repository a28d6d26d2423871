// Stands in for the engine's invitation calls as the client makes them (the service engine's
// CreateInvitation / ResolveInvitation / AcceptInvitation / StartAsInvitationClient and the responses
// it sends back: OnGenerateInvitationResponse, OnResolveInvitationResponse, OnStartAsInvitationClient,
// OnInvitationRefusal), and for the audio flag the meeting toolbar switches. Plain: the invitations
// live in this process; resolving finds one made here that has not expired, accepting starts the
// invitation client (the viewer's), refusing tells the maker. No network work.
using System;
using System.Collections.Generic;
using System.Linq;
using GalroLio.Common;

namespace GalroLio.Client
{
    public class InvitationClient
    {
        public static InvitationClient Instance { get; } = new InvitationClient();

        private readonly List<RaInvitationConfigInfo> m_invitations = new List<RaInvitationConfigInfo>();

        public event Action<bool, Invitation, string> GenerateInvitationResponse;
        public event Action<bool, InvitationDirection, InvitationType, string, RaSystemInfo, DateTime?, DateTime?, SioErrorCode, string> ResolveInvitationResponse;
        public event Action<Invitation> StartAsInvitationClient;
        /// <summary>(refusal message, invitation uri)</summary>
        public event Action<string, string> InvitationRefusal;

        public IList<RaInvitationConfigInfo> GetInvitations()
        {
            lock (m_invitations)
                return m_invitations.ToList();
        }

        public void CreateInvitation(InvitationType type, InvitationDirection direction, InvitationSettings settings)
        {
            var now = DateTime.Now;
            var info = new RaInvitationConfigInfo
            {
                Invitation = new Invitation { Uri = Guid.NewGuid().ToString("N"), Type = type, Direction = direction, ServerId = RaConfig.Instance.ServerConfig.Id },
                Application = settings.Application,
                CreationTime = now,
                ExpirationTime = now.AddMinutes(settings.LifetimeMinutes)
            };
            lock (m_invitations)
                m_invitations.Add(info);
            GenerateInvitationResponse?.Invoke(true, info.Invitation, null);
        }

        public void DeleteInvitation(string invitationUri)
        {
            lock (m_invitations)
                m_invitations.RemoveAll(i => i.Invitation.Uri == invitationUri);
        }

        public void ResolveInvitation(string invitationUri)
        {
            RaInvitationConfigInfo info = Find(invitationUri);
            if (info == null)
                ResolveInvitationResponse?.Invoke(false, default(InvitationDirection), default(InvitationType), invitationUri, null, null, null, SioErrorCode.InvalidId, invitationUri);
            else
                ResolveInvitationResponse?.Invoke(true, info.Direction, info.Type, info.Invitation.Uri, new RaSystemInfo(true), info.CreationTime, info.ExpirationTime, SioErrorCode.None, null);
        }

        public void AcceptInvitation(Invitation invitation)
        {
            RaInvitationConfigInfo info = Find(invitation.Uri);
            if (info == null)
                return;
            // A reverted invitation starts the maker's client, which reaches the computer that accepted.
            StartAsInvitationClient?.Invoke(info.Direction == InvitationDirection.In ? info.Invitation
                : new Invitation { Uri = info.Invitation.Uri, Type = info.Type, Direction = info.Direction, ServerId = RaConfig.Instance.ServerConfig.Id });
        }

        public void RefuseInvitation(string invitationUri, string message)
        {
            RaInvitationConfigInfo info = Find(invitationUri);
            if (info != null)
                InvitationRefusal?.Invoke(message, info.Invitation.Uri);
        }

        private RaInvitationConfigInfo Find(string invitationUri)
        {
            string id = Invitation.IdFromText(invitationUri);
            lock (m_invitations)
                return m_invitations.FirstOrDefault(i => i.Id == id && !i.IsExpired(DateTime.Now));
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
