using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace LorvaTia.Controls.FileTransfer
{
    /// <summary>
    /// Interaction logic for FileTransferManagerMiniControl.xaml
    /// </summary>
    [System.Reflection.Obfuscation]
    public partial class FileTransferManagerMiniControl
    {
        public FileTransferManagerMiniControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Opens the menu only for a click on a row or empty grid space; the walk up the visual
        /// tree stops at a row or a column header.
        /// </summary>
        private void DgridFileTransfer_OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DependencyObject dep = e.OriginalSource as DependencyObject;

                while ((dep != null) && !(dep is DataGridRow) && !(dep is System.Windows.Controls.Primitives.DataGridColumnHeader))
                {
                    dep = VisualTreeHelper.GetParent(dep);
                }

                // A right-click on a column header shows no menu.
                if (dep is System.Windows.Controls.Primitives.DataGridColumnHeader)
                {
                    return;
                }

                // detect if context menu is opened, it is better to close it first, then try to open again
                if (cmnuItems.IsOpen)
                {
                    cmnuItems.IsOpen = false;
                }

                // Prevent flashing toolbar for the next time it will be opened
                cmnuItems.Visibility = Visibility.Visible;

                cmnuItems.IsOpen = true;
            }
            catch
            {
            }
        }

        private void CMnuToolbar_OnClosed(object sender, RoutedEventArgs e)
        {
            // Kept hidden while closed and made visible just before IsOpen, so it does not show
            // until it is deliberately opened.
            cmnuItems.Visibility = Visibility.Hidden;
        }
    }
}
