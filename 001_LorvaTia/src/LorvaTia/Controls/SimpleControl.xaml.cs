/*
 * Code-behind for a user control whose buttons open their context menus on a left click and never
 * on a right click. Clicking the security picture runs GetPublicKeyCommand on the
 * ConnectionControlVM data context. A failure in construction is logged and not rethrown.
 */
using GalroLio.Common;
using LorvaTia.Dialogs;
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ContextMenu = System.Windows.Controls.ContextMenu;
using TextBox = System.Windows.Controls.TextBox;

namespace LorvaTia.Controls
{
  /// <summary>
  /// Interaction logic for SimpleControl.xaml
  /// </summary>
  [Obfuscation]
  public partial class SimpleControl : UserControl
  {
    #region Private Members
    private const string ClsName = "SimpleControl";
    #endregion

    public SimpleControl()
    {
      try
      {
        InitializeComponent();

        // Не закрывать Tooltip, пока он виден 
        ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));
      }
      catch (Exception ex)
      {
        Logger.Error(string.Format("{0}.Ctor", ClsName), ex);
      }
    }

    private void button_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Marking the preview event handled also marks the bubbling right-button event, so a right
      // click cannot open the button's context menu.
      e.Handled = true;
    }

    private void button_OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
    }

    private void mainMenuButton_OnClick(object sender, RoutedEventArgs e)
    {
      var button = sender as Button;
      if (button == null)
        return;

      // The button must already have a ContextMenu from XAML. A menu opened from code needs its
      // PlacementTarget set before it can appear below the button.
      button.ContextMenu.IsEnabled = true;
      button.ContextMenu.PlacementTarget = button;
      button.ContextMenu.Placement = PlacementMode.Bottom;
      button.ContextMenu.IsOpen = true;
    }

    private void menuButton_OnClick(object sender, RoutedEventArgs e)
    {
      var button = sender as Button;
      if (button == null)
        return;

      button.ContextMenu.IsEnabled = true;
      button.ContextMenu.PlacementTarget = button;
      button.ContextMenu.Placement = PlacementMode.Bottom;
      button.ContextMenu.IsOpen = true;
    }

    private void securityPicture_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      ((ViewModel.ConnectionControlVM)DataContext).GetPublicKeyCommand.Execute(null);
    }

    private void btnSessionParticipantsDebug_OnClick(object sender, RoutedEventArgs e)
    {
    }
  }
}
