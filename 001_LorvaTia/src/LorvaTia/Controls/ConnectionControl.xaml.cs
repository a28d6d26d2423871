/*
 * Code-behind for a connection control. Clicking a button opens that button's context menu just
 * below it. A left click on the security picture runs the view model's public key command. A
 * multi-value converter turns a count and a flag into a visibility value for the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using LorvaTia.ViewModel;
using System;
using System.Globalization;
using System.Reflection;


namespace LorvaTia.Controls
{
    /// <summary>
    /// Логика взаимодействия для ConnectionControl.xaml
    /// </summary>
    [Obfuscation]
    public partial class ConnectionControl
    {
        private const string ClsName = "ConnectionControl";

        #region Конструктор
        public ConnectionControl()
        {
            try
            {
                InitializeComponent();
                // Sets the default tooltip display time for every DependencyObject to
                // Int32.MaxValue milliseconds, so tooltips stay open while the pointer is over
                // them. Any exception in this block is logged rather than thrown.
                ToolTipService.ShowDurationProperty.OverrideMetadata(
                    typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.Ctor", ClsName), ex);
            }
        }
        #endregion

        private void menuButton_OnClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (null == button)
            {
                return;
            }

            // The menu is enabled and anchored to the clicked button before IsOpen is set, so it
            // opens directly under that button.
            button.ContextMenu.IsEnabled = true;
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.Placement = PlacementMode.Bottom;
            button.ContextMenu.IsOpen = true;
        }

        private void securityPicture_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Casts DataContext straight to ConnectionControlVM and runs the command with no
            // parameter.
            var ctx = (ConnectionControlVM) DataContext;
            ctx.GetPublicKeyCommand.Execute(null);
        }
    }

    /// <summary>
    /// Converts a server id count and a boolean flag to visibility
    /// </summary>
    [Obfuscation]
    public class ServerIdVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] must be an int and values[1] a bool. A true flag hides the element
            // whatever the count: (3, true) gives Hidden, (0, false) gives Hidden, and (3, false)
            // gives Visible.
            if((bool)values[1])
            {
                return Visibility.Hidden;
            }
            return (int)values[0] == 0 ? Visibility.Hidden : Visibility.Visible;
        }

        // No need to implement converting back on a one-way binding 
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("AndConverterVisibility.ConvertBack");
        }
    }
}
