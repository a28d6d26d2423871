using System;

namespace GalroLio.Common
{
    /// <summary>An invitation this computer made, as the list of active invitations shows it.</summary>
    public class RaInvitationConfigInfo
    {
        public Invitation Invitation { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime ExpirationTime { get; set; }

        public string Id => Invitation.IdFromText(Invitation.Uri);
        public InvitationType Type => Invitation.Type;
        public InvitationDirection Direction => Invitation.Direction;
        public string Application { get; set; }

        public bool IsExpired(DateTime now) => now >= ExpirationTime;
    }
}
