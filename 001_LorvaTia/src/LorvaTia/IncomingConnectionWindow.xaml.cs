/*
 * Code-behind for a dialog that takes its view model from the DataContext set in XAML. On Loaded
 * it hands control to the view model, then places the window at a saved location or at the bottom
 * of the screen, then pulls it inside the monitor working area. The same fit runs again whenever
 * display settings change. On Closing it tells the view model, drops the static SystemEvents
 * handler and saves the location. A borderless window can be dragged with the left button, and
 * DockWindow receives the drag start point.
 */
using GalroLio.Common;
using GalroLio.WinApi;
using LorvaTia.Dialogs;
using LorvaTia.ViewModel;
using Microsoft.Win32;
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;

namespace LorvaTia
{
  /// <summary>
  /// Interaction logic for IncomingConnectionWindow.xaml
  /// </summary>
  [Obfuscation]
  public partial class IncomingConnectionWindow : Window
  {
    #region Private Members
    private const string ClsName = "IncomingConnectionWindow";
    /// <summary>
    /// Read once, right after InitializeComponent. If the XAML sets no IncomingConnectionWindowVM,
    /// the cast fails and the constructor throws.
    /// </summary>
    private readonly IncomingConnectionWindowVM m_dataContext;
    /// <summary>
    /// Created in SetWindowPosition during Loaded, so dragging relies on Loaded having run first.
    /// </summary>
    private DockWindow m_dockWindow;
    #endregion

    public IncomingConnectionWindow()
    {
      InitializeComponent();
      m_dataContext = (IncomingConnectionWindowVM)DataContext;
    }

    private void button_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
    }

    private void button_OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
    }

    private void menuButton_OnClick(object sender, RoutedEventArgs e)
    {
      var button = sender as Button;
      if (button == null)
        return;

      button.ContextMenu.IsEnabled = true;
      button.ContextMenu.PlacementTarget = button;
      // No Placement is set here, so this menu keeps whatever placement it already has.
      button.ContextMenu.IsOpen = true;
    }

    private void mainMenuButton_OnClick(object sender, RoutedEventArgs e)
    {
      var button = sender as Button;
      if (button == null)
        return;

      button.ContextMenu.IsEnabled = true;
      button.ContextMenu.PlacementTarget = button;
      button.ContextMenu.Placement = PlacementMode.Bottom;
      button.ContextMenu.IsOpen = true;
    }


    private void dialogWindow_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
      if (WindowStyle != WindowStyle.None) return;
      if (e.ChangedButton == MouseButton.Left)
      {
        // DragMove runs until the mouse button is released, so DockWindow must get the start point
        // before the call.
        m_dockWindow.MoveStartPoint(CursorHelper.GetCursorPos(PointToScreen(e.GetPosition(this))));
        DragMove();
      }
    }

    private void DialogWindow_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        m_dataContext.OnLoaded(sender, e);

        // Positioning runs before fitting, so the clamp acts on the restored or computed position.
        SetWindowPosition();
        FitWindowToScreen();

        // SystemEvents is static and would keep a reference to this window. Closing removes the
        // handler.
        SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
      }
      catch (Exception ex)
      {
        Logger.Error(string.Format("{0}.Loaded", ClsName), ex);
      }
    }

    private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
    {
      FitWindowToScreen();
    }

    private void FitWindowToScreen()
    {
      // MONITOR_DEFAULTTOPRIMARY falls back to the primary monitor. If the result is still null,
      // the Win32 error is logged and a default monitor info is used.
      var appScreen = WindowHelper.MonitorInfoFromWindow(m_dataContext.Handle, NativeMethods.MonitorOptions.MONITOR_DEFAULTTOPRIMARY);
      if (appScreen == null)
      {
        Logger.ErrorFormat("{0}.FitWindowToScreen: MonitorInfoFromWindow failed, error={1}", ClsName, Marshal.GetLastWin32Error());
        appScreen = new WindowHelper().CreateMonitorInfo();
      }

      // Casts truncate fractional positions and sizes. The actual size: Width/Height are NaN under SizeToContent.
      var wndRect = new Rectangle((int)Left, (int)Top, (int)ActualWidth, (int)ActualHeight);
      // The working area is divided by DpiX and DpiY so it uses the same units as Left and Top.
      // For example, with DpiX 1.25, a right edge of 1920 becomes 1536.
      var screenWorkingArea = new Rect(appScreen.WorkingArea.Left / appScreen.DpiX,
                                      appScreen.WorkingArea.Top / appScreen.DpiY,
                                      (appScreen.WorkingArea.Right - appScreen.WorkingArea.Left) / appScreen.DpiX,
                                      ((appScreen.WorkingArea.Bottom - appScreen.WorkingArea.Top) / appScreen.DpiY));

      // First the top-left corner is pushed inside the area, then the right and bottom edges are
      // pulled back. Example: area 0..1280, Left 1200, width 300 gives 1500 > 1280, so X becomes
      // 980. If the window is larger than the area, the right and bottom edges win.
      wndRect.X = Math.Max(wndRect.Left, (int)screenWorkingArea.Left);
      wndRect.Y = Math.Max(wndRect.Top, (int)screenWorkingArea.Top);

      if (screenWorkingArea.Right < wndRect.Width + wndRect.Left)
        wndRect.X = (int)screenWorkingArea.Right - wndRect.Width;

      if (screenWorkingArea.Bottom < wndRect.Height + wndRect.Top)
        wndRect.Y = (int)screenWorkingArea.Bottom - wndRect.Height;

      Left = wndRect.X;
      Top = wndRect.Y;
    }

    private void SetWindowPosition()
    {
      try
      {
        m_dockWindow = new DockWindow(this)
        {
          EnabledCornerDocking = true,
          EnabledEdgeDocking = true,
          EnabledScreenDocking = true,
          EnabledWindowDocking = true
        };

        var windowConfigs = RaConfig.Instance.WindowsSettings;
        // Matched by WindowConfigName. If names are duplicated, the first match is used.
        var windowConfig = windowConfigs.FirstOrDefault(a => a.Name == m_dataContext.WindowConfigName);
        if (windowConfig == null)
        {
          var appScreen = new WindowHelper().CreateMonitorInfo();
          var screenWorkingArea = appScreen.GetFullArea();
          // With no saved settings, the window is centred across the full area width and its
          // bottom edge sits on the area bottom. Example: width 1920, DpiX 1, ActualWidth 400
          // gives Left 760. The fit that follows then pulls it inside the working area.
          Left = ((screenWorkingArea.Right - screenWorkingArea.Left) / appScreen.DpiX - ActualWidth) / 2;
          Top = screenWorkingArea.Bottom / appScreen.DpiY - ActualHeight;
          m_dataContext.Topmost = true;
        }
        else
        {
          this.RestoreWindowLocation(m_dataContext);
        }
      }
      catch (Exception ex)
      {
        Logger.Error(string.Format("{0}.SetWindowPosition", ClsName), ex);
      }
    }

    private void DialogWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      try
      {
        // All three steps share one try block, so if an earlier step throws, the later steps are
        // skipped and the error is only logged.
        m_dataContext.Closing(sender, e);

        SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;

        this.SaveWindowLocation(m_dataContext);
      }
      catch (Exception ex)
      {
        Logger.Error(string.Format("{0}.Closing", ClsName), ex);
      }
    }

    private void dialogWindow_Activated(object sender, EventArgs e)
    {
    }
  }
}
