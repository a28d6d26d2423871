/*
 * Code-behind for a WPF user control that only loads its XAML-defined content, with no state or
 * handlers of its own.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace LorvaTia.Controls
{
    /// <summary>
    /// Interaction logic for DiagnosticControl.xaml
    /// </summary>
    [Obfuscation]
    public partial class DiagnosticControl : UserControl
    {
        public DiagnosticControl()
        {
            InitializeComponent();
        }

    }

}
