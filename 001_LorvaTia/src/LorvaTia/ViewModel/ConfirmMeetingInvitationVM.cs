/*
 * Meeting-invitation confirmation dialog using the shared invitation base unchanged.
 */
namespace LorvaTia.ViewModel
{
    using System.Reflection;

    [Obfuscation]
    public class ConfirmMeetingInvitationVM : ConfirmInvitationVMBase
    {
    }
}
