/*
 * A control whose layout comes from its XAML and that exposes a bool IsProgress dependency
 * property. The property defaults to false and is stored by the dependency system.
 */
using System.Reflection;
using System.Windows;

namespace TorbeRo.Shared.WPF.Controls
{
    /// <summary>
    /// Interaction logic for RoundProgressBar.xaml
    /// </summary>
    [Obfuscation]
    public partial class RoundProgressBar
    {
        /// <summary>
        /// The property is registered with UIPropertyMetadata, so its default is false and
        /// OnIsProgressChanged runs on each change.
        /// </summary>
        public static readonly DependencyProperty IsProgressProperty = DependencyProperty.Register(
            "IsProgress",
            typeof(bool),
            typeof(RoundProgressBar), new UIPropertyMetadata(default(bool), OnIsProgressChanged));

        public RoundProgressBar()
        {
            InitializeComponent();
        }

        public bool IsProgress
        {
            get { return (bool)GetValue(IsProgressProperty); }
            set { SetValue(IsProgressProperty, value); }
        }

        private static void OnIsProgressChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
