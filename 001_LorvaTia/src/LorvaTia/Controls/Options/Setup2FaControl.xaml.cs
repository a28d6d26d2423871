/*
 * The constructor only loads the XAML-defined content of this setup control through
 * InitializeComponent. No event handlers or state live here.
 */
using System.Reflection;

namespace LorvaTia.Controls.Options
{
    [Obfuscation(Feature = Features.Obfuscation + "," + Features.ControlFlowAll + "," + Features.Renaming + ","
                           + Features.RenamingForCecil + ",!ApplyToMembers," + Features.Tamper, Exclude = false, ApplyToMembers = false)]
    public partial class Setup2FaControl
    {
        public Setup2FaControl()
        {
            InitializeComponent();
        }
    }
}
