/*
 * WPF code-behind for a control whose constructor only loads its XAML-defined content.
 */
namespace LorvaTia.Controls.Meeting
{
    using System.Windows.Controls;
    using System.Windows;
    using System.Reflection;


    [Obfuscation]
    public partial class MeetingsControl
    {
        public MeetingsControl()
        {
            this.InitializeComponent();
        }
    }
}
