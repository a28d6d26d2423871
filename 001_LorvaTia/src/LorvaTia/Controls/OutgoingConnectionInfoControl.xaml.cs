/*
 * Code-behind for the outgoing connection info user control; the constructor only loads the XAML,
 * with no further logic.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace LorvaTia.Controls
{
    /// <summary>
    /// Interaction logic for OutgoingConnectionInfoControl.xaml
    /// </summary>
	[Obfuscation]
    public partial class OutgoingConnectionInfoControl : UserControl
    {

        public OutgoingConnectionInfoControl()
        {
            InitializeComponent();
        }

    }
}
