/*
 * The constructor only loads the control's XAML content through InitializeComponent. This
 * code-behind holds no other logic.
 */
using System.Reflection;

namespace LorvaTia.Controls
{
    [Obfuscation(Feature = Features.Obfuscation + "," + Features.ControlFlowAll + "," + Features.Renaming + ","
                           + Features.RenamingForCecil + ",!ApplyToMembers," + Features.Tamper, Exclude = false, ApplyToMembers = false)]
    public partial class LoginAttemptsInfoControl
    {
        public LoginAttemptsInfoControl()
        {
            InitializeComponent();
        }
    }
}
