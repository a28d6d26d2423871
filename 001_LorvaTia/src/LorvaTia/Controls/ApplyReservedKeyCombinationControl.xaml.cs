/*
 * Code-behind for a WPF control; its constructor only loads the content defined in its XAML
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using GalroLio.Common;
using LorvaTia.Properties;

namespace LorvaTia.Controls
{
    /// <summary>
    /// Interaction logic for ApplyReservedKeyCombinationControl.xaml
    /// </summary>
    public partial class ApplyReservedKeyCombinationControl
    {
        /// <summary>
        /// No other setup happens here.
        /// </summary>
        public ApplyReservedKeyCombinationControl()
        {
            InitializeComponent();
        }
    }
}
