/*
 * Code-behind for the main connection control. Its constructor overrides the tooltip show duration
 * for all dependency objects, and any exception from construction is logged rather than thrown.
 * The menu button and the surrounding grid flip IsMenuOpen and IsMainControlEnabled on the
 * ConnectionControlVM, while clicks inside the menu are kept from reaching the grid.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using LorvaTia;
using LorvaTia.Shared.WPF.Controls;
using LorvaTia.ViewModel;
using TorbeRo.Shared.WPF;
using System.Reflection;
using TorbeRo.Shared;
using Color = System.Windows.Media.Color;

namespace LorvaTia.Controls
{
    [global::System.Reflection.Obfuscation]
    public partial class MainControlQS : UserControl, INotifyPropertyChanged, ICastToolTipHost
    {
        /// <summary>
        /// This is the prefix for log entries, giving "MainControlQS.Ctor".
        /// </summary>
        private const string ClsName = "MainControlQS";
        public event PropertyChangedEventHandler PropertyChanged;

        public MainControlQS()
        {
            try
            {
                InitializeComponent();
                // This override applies process-wide to every DependencyObject. Int32.MaxValue
                // milliseconds keeps tooltips visible until the pointer leaves. WPF rejects a
                // second override for the same type, so a later instance would throw here after
                // InitializeComponent has run.
                ToolTipService.ShowDurationProperty.OverrideMetadata(
                    typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));
            }
            catch (Exception e)
            {
                // The exception is logged at info level and swallowed, so the control is still
                // created.
                LogHelper.LogInfo(String.Format("{0}.Ctor", ClsName), e);
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Both flags are negated independently, so they stay opposite only if they start opposite.
        /// Example: closed and enabled becomes open and disabled.
        /// </summary>
        private void tileMenuButton_OnClick(object sender, RoutedEventArgs e)
        {
            ((ConnectionControlVM)DataContext).IsMenuOpen = !((ConnectionControlVM)DataContext).IsMenuOpen;
            ((ConnectionControlVM)DataContext).ModalControls.IsMainControlEnabled =
                !((ConnectionControlVM)DataContext).ModalControls.IsMainControlEnabled;
        }

        /// <summary>
        /// A click on the grid always closes the menu and re-enables the main control, whatever the
        /// flags were before.
        /// </summary>
        private void MainMenuGrid_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            ((ConnectionControlVM)DataContext).IsMenuOpen = false;
            ((ConnectionControlVM)DataContext).ModalControls.IsMainControlEnabled = true;
        }

        private void MainMenu_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true; // block propagation of mouse event to MainMenuGrid_OnMouseDown => don't allow to close menu popup
        }

        /// <summary>
        /// This implements ICastToolTipHost by passing the control itself to the shared helper.
        /// </summary>
        public void ClearCastToolTip()
        {
            CastToolTipHelper.ClearCastToolTips(this);
        }
    }
}
