/*
 * Code-behind for the management console control, whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace LorvaTia.Controls
{
    /// <summary>
    /// Interaction logic for ManagementConsoleControl.xaml
    /// </summary>
    [System.Reflection.Obfuscation]
    public partial class ManagementConsoleControl : UserControl
    {
        public ManagementConsoleControl()
        {
            InitializeComponent();
        }
    }
}
