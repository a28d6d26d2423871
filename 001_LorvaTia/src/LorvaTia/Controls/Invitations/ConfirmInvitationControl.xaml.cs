/*
 * Code-behind for the invitation confirmation user control; it only loads its XAML, so all content
 * and behaviour come from the markup and bindings.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using LorvaTia.ViewModel.Invitations;

namespace LorvaTia.Controls.Invitations
{
    /// <summary>
    /// Interaction logic for ConfirmInvitationControl.xaml
    /// </summary>
    [Obfuscation]
    public partial class ConfirmInvitationControl : UserControl
    {
        public ConfirmInvitationControl()
        {
            InitializeComponent();
        }
    }
}
