/*
 * WPF code-behind for a user control that loads its XAML layout and raises property-change
 * notifications so data bindings can refresh.
 */
namespace LorvaTia.Controls.Meeting
{
    using System.Windows.Controls;
    using System.ComponentModel;
    using System.Windows;
    using System.Runtime.CompilerServices;
    using System.Reflection;
    using GalroLio.CommonHelpers;

    [Obfuscation]
    public partial class StartMeetingControl : UserControl, INotifyPropertyChanged
    {
        private const string ClsName = "StartMeetingControl";
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The event is copied into a local first, so a handler removed between the null check
            // and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public StartMeetingControl()
        {
            this.InitializeComponent();
        }
    }
}
