/*
 * WPF code-behind for a user control whose constructor builds its visual content from XAML.
 */
namespace LorvaTia.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Reflection;

    [Obfuscation]
    public partial class MessageBoxControl : UserControl
    {
        public MessageBoxControl()
        {
            this.InitializeComponent();
        }
    }
}
