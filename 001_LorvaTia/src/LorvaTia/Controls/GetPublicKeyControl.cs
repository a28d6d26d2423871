/*
 * A WPF user control with no logic of its own: its constructor only loads the layout defined in
 * its XAML through InitializeComponent.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace LorvaTia.Controls
{
    /// <summary>
    /// Interaction logic for GetPublicKeyControl.xaml
    /// </summary>
    [Obfuscation]
    public partial class GetPublicKeyControl : UserControl
    {
        public GetPublicKeyControl()
        {
            InitializeComponent();
        }
    }
}
