/*
 * Meeting invitation confirmation dialog that keeps its base's computer-name title and OK/Cancel
 * dialog results unchanged.
 */
using System.Windows;
using TorbeRo.Shared.WPF;
using GalroLio.Common;
using LorvaTia.ViewModel.Invitations;

namespace LorvaTia.ViewModel.Meeting
{
    [System.Reflection.Obfuscation]
    public class ConfirmMeetingInvitationVM : ConfirmInvitationVMBase
    {
        public ConfirmMeetingInvitationVM()
        {

        }
    }
}
