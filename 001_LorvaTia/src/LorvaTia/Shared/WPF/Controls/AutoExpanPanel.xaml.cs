/*
 * Hosts a user control, or another window's content, in a borderless window that works with a
 * DockWindow to dock at screen edges, auto-hide and turn its toolbar. On Loaded it runs the view
 * model's load hook and builds the DockWindow in DockInit. It then creates the shadow window once,
 * restores the saved orientation and position, and pushes the window back inside the monitor work
 * area. Display-setting changes repeat that last step. A left-button drag starts a dock capture,
 * and while rotation is enabled, mouse moves near a work-area edge switch between vertical and
 * horizontal layout and set PlacementModePopup. Closing saves the location, unsubscribes from
 * display events, sets IsClose so guarded setters stop changing state, and destroys the
 * DockWindow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GalroLio.Common;
using LorvaTia.ViewModel;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using LorvaTia.Controls;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using Point = System.Windows.Point;
using Window = System.Windows.Window;

namespace LorvaTia.Shared.WPF.Controls
{   /// <summary>
    /// AutoExpanPanel.xaml 的交互逻辑
    /// </summary>
    [System.Reflection.Obfuscation]
    public partial class AutoExpanPanel : Window, INotifyPropertyChanged, ICanSetPlacementModeChanged
    {
        /// <summary>
        /// Prefix for every log message written by this class.
        /// </summary>
        private const string ClsName = @"AutoExpanPanel";
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Backing field for the hosted content; InitToolElement searches it by name and DockInit
        /// hands it to the dock info as an IContentAutoHidePanel.
        /// </summary>
        private FrameworkElement m_ContentControlPresenter;

        /// <summary>
        /// Supplies the native Handle for monitor lookups, WindowConfigName for saved settings,
        /// Topmost, and the load and close hooks.
        /// </summary>
        private readonly DialogWindowVM m_dataContextDialog;
        /// <summary>
        /// Assigned only in DockInit, which runs from Loaded, so it is null until the window has
        /// loaded.
        /// </summary>
        private DockWindow m_dockWindow;

        /// <summary>
        /// Created once in DockWindow_Loaded; EventEdgeShowChanged hides it or lets it show again.
        /// </summary>
        private Window m_thisShadow;

        /// <summary>
        /// Toolbar panel whose Orientation is flipped by VerticalOrientation and
        /// HorizontalOrientation; null when no parameters are given.
        /// </summary>
        private WrapPanel m_ToolRotatePanel;
        /// <summary>
        /// Copied from the parameters; when false, win_MouseMove never changes orientation.
        /// </summary>
        private bool m_isRotatePanel;
        /// <summary>
        /// Set in AutoExpanPanel_OnClosed; the edge-visibility setters and both orientation methods
        /// return early once it is true.
        /// </summary>
        public bool IsClose { get; set; }
        /// <summary>
        /// Options read once by InitToolElement during construction and not kept afterwards.
        /// </summary>
        [System.Reflection.Obfuscation]
        public class ParamAutoExpanPanel
        {
            /// <summary>
            /// Toolbar旋转容器
            /// </summary>
            public WrapPanel ToolRotatePanel { get; set; }
            /// <summary>
            /// Names looked up with FindName in the hosted content; the matching elements are
            /// hidden in vertical layout and shown in horizontal layout.
            /// </summary>
            public IEnumerable<string> ListElementNameToolTitle { get; set; }
            bool m_IsRotatePanel;
            /// <summary>
            /// Copied into m_isRotatePanel to turn on edge-driven rotation while dragging.
            /// </summary>
            public bool IsRotatePanel
            {
                get { return m_IsRotatePanel; }
                set { m_IsRotatePanel = value; }
            }
        }

        /// <summary>
        /// WPF bindings treat a null or empty property name as a change to all properties.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Always NaN, which WPF sizing treats as automatic size.
        /// </summary>
        public double SizeWidthEdge
        {
            get
            {
                return Double.NaN;
            }
        }

        /// <summary>
        /// The setter is ignored until DockInit has created the dock window.
        /// </summary>
        public bool IsPinned
        {
            get { return m_dockWindow.GetIsPinned(); }
            set
            {
                if (m_dockWindow != null)
                {
                    m_dockWindow.SetPinned(value);
                }
            }
        }

        ///<param name="viewModel">viewModel</param>
        public AutoExpanPanel(DialogWindowVM viewModel)
        {
            InitializeComponent();
            m_dataContextDialog = viewModel;
            // XAML bindings resolve against the view model, not against this window.
            DataContext = viewModel;
        }
        public FrameworkElement ContentControlPresenter
        {
            get { return m_ContentControlPresenter; }
            set
            {
                m_ContentControlPresenter = value;
                OnPropertyChanged(nameof(ContentControlPresenter));
            }
        }

        /// <summary>
        /// Null when the content is not a UserControl, for example content taken from a window that
        /// is some other FrameworkElement.
        /// </summary>
        public UserControl UserControl { get { return ContentControlPresenter as UserControl; } }

        /// <summary>
        /// Set by the orientation methods; it raises no change notification.
        /// </summary>
        public Orientation Orientation
        {
            get;
            set;
        }
        /// <summary>
        /// Title elements collected by InitToolElement; a name listed twice adds the same element
        /// twice.
        /// </summary>
        private readonly List<FrameworkElement> m_LisElementsToolTitle = new List<FrameworkElement>();

        ///<param name="viewModel">viewModel</param>
        ///<param name="userControl">把userControl设置框体中，start时显示</param>
        ///<param name="param">附属参数</param>
        public AutoExpanPanel(DialogWindowVM viewModel, UserControl userControl, ParamAutoExpanPanel param = null) : this(viewModel)
        {
            // The content must be set before InitToolElement, because the name lookup runs inside
            // it.
            ContentControlPresenter = userControl;
            InitToolElement(param);
        }
        ///<param name="viewModel">viewModel</param>
        ///<param name="window">把window类型设置框体中，start时显示</param>
        ///<param name="param">附属参数</param>
        public AutoExpanPanel(DialogWindowVM viewModel, Window window, ParamAutoExpanPanel param = null) : this(viewModel)
        {
            // Only FrameworkElement content is adopted; any other window content leaves the
            // presenter unset.
            if (window.Content is FrameworkElement)
                ContentControlPresenter = (FrameworkElement)window.Content;
            InitToolElement(param);
        }

        /// <summary>
        /// With a null parameter object there are no title elements, no rotate panel and no
        /// rotation; names that are not found or do not resolve to a FrameworkElement are skipped.
        /// </summary>
        private void InitToolElement(ParamAutoExpanPanel p_param)
        {
            if (p_param != null)
            {
                if (p_param.ListElementNameToolTitle != null)
                {
                    foreach (var sName in p_param.ListElementNameToolTitle)
                    {
                        var v_element = ContentControlPresenter.FindName(sName);
                        if (v_element != null)
                        {
                            FrameworkElement v_FrameworkElement = v_element as FrameworkElement;
                            if (v_FrameworkElement != null) m_LisElementsToolTitle.Add(v_FrameworkElement);
                        }
                    }
                }
                m_ToolRotatePanel = p_param.ToolRotatePanel;
                m_isRotatePanel = p_param.IsRotatePanel;
            }
        }

        /// <summary>
        /// Work-area coordinates are divided by the DPI scale so they match WPF units. Left and top
        /// are raised to the work-area edges, and then overflow on the right or bottom shifts the
        /// window back. For example, with a work area of 0 to 1920 at scale 1, a width of 300 and
        /// Left 1800: X stays 1800, 2100 exceeds 1920, so X becomes 1620. A window wider than the
        /// work area ends up left of its left edge.
        /// </summary>
        private void FitWindowToScreen()
        {
            // Figure out which monitor the window is on.
            MonitorInfo monitorInfo = DpiHelper.MonitorInfoFromWindow(m_dataContextDialog.Handle, MonitorOpts.MONITOR_DEFAULTTONEAREST);//不知道是否可以解决arrow frame mouse窗体无法移动到另外一个屏幕问题

            // If the monitor lookup fails, the Win32 error is logged and the primary monitor's
            // measurements are used instead.
            if (monitorInfo == null)
            {
                LogManager.Error("{0}.FitWindowToScreen: MonitorInfoFromWindow failed, error={1}", ClsName, Marshal.GetLastWin32Error());
                monitorInfo = new DpiHelper().PrimaryMonitorSize();
            }
            // The shadow panel's margins are subtracted so the transparent shadow border does not
            // count toward the size being fitted.
            var v_width = (int)ActualWidth - ((int)panelShadow.Margin.Left + (int)panelShadow.Margin.Right);
            var v_height = (int)ActualHeight - ((int)panelShadow.Margin.Top + (int)panelShadow.Margin.Bottom);
            //获取frm透明区域大小
            Rectangle v_rcWindow = new Rectangle((int)Left, (int)Top, (int)v_width, (int)v_height);

            Rect rcWorkArea = new Rect(
                   monitorInfo.rcWork.Left / monitorInfo.DpiScaleX,
                   monitorInfo.rcWork.Top / monitorInfo.DpiScaleY,
                   (monitorInfo.rcWork.Right - monitorInfo.rcWork.Left) / monitorInfo.DpiScaleX,
                   (monitorInfo.rcWork.Bottom - monitorInfo.rcWork.Top) / monitorInfo.DpiScaleY);
            //to pixels.
            v_rcWindow.X = Math.Max(v_rcWindow.Left, (int)rcWorkArea.Left);
            v_rcWindow.Y = Math.Max(v_rcWindow.Top, (int)rcWorkArea.Top);
            // This runs after the left/top clamp, so the right-edge shift takes priority over it.
            if (rcWorkArea.Right < v_rcWindow.Width + v_rcWindow.Left)
            {
                v_rcWindow.X = (int)rcWorkArea.Right - v_rcWindow.Width;
            }

            if (rcWorkArea.Bottom < v_rcWindow.Height + v_rcWindow.Top)
            {
                v_rcWindow.Y = (int)rcWorkArea.Bottom - v_rcWindow.Height;
            }

            // Rectangle holds ints, so fractional Left and Top values are truncated here.
            Left = v_rcWindow.X;
            Top = v_rcWindow.Y;
        }
        /// <summary>
        /// 窗体初始位置
        /// </summary>
        private void RestoreWindowLocation()
        {
            try
            {
                // The first saved entry whose Name matches the view model's WindowConfigName is
                // used; null means the window has never been saved.
                var v_winCfg = RaConfig.Instance.WindowsSettings.FirstOrDefault(window => window.Name == m_dataContextDialog.WindowConfigName);
                //第一次初始化窗体大小
                if (v_winCfg == null)
                {
                    // The window is centred horizontally in the primary work area and
                    // bottom-aligned. For example, a work area 1920 px wide at scale 1.5 is 1280
                    // units, so a width of 400 gives Left = (1280 - 400) / 2 = 440, and Top =
                    // Bottom / 1.5 - Height.
                    var monitorInfo = new DpiHelper().PrimaryMonitorSize();
                    Rectangle rcWp = monitorInfo.GetWorkArea();
                    Left = ((rcWp.Right - rcWp.Left) / monitorInfo.DpiScaleX - Width) / 2;
                    Top = rcWp.Bottom / monitorInfo.DpiScaleY - Height;
                    //默认该窗口处于最顶层

                    m_dataContextDialog.Topmost = true;
                }
                else
                {
                    // The saved orientation is applied before the saved position, so the layout
                    // already has its saved shape when it is placed.
                    if (v_winCfg.Orientation == Orientation.Vertical)
                    {
                        VerticalOrientation();
                    }
                    else
                    {
                        HorizontalOrientation();
                    }
                    // Calls the overload that takes the view model; UpdateLayout then measures the
                    // restored layout before any pin point is set.
                    this.RestoreWindowLocation(m_dataContextDialog);
                    UpdateLayout();
                    if (m_dockWindow.IsPinned())
                    {
                        if (m_dockWindow != null)
                        {
                            // The pin point is set 10 units inside the window's top-left corner
                            // and paired with the saved pinned state.
                            var vlb_Point = new System.Drawing.Point((int)Left + 10, (int)Top + 10);
                            m_dockWindow.SetPinnedPoint(vlb_Point, v_winCfg.IsPinned);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, leaving the window at the position it already had.
                LogManager.Error(string.Format("{0}.SetWindowPosition", ClsName), ex);
            }
        }

        /// <summary>
        /// Dragging applies only to borderless windows and is blocked while the window is pinned
        /// and showing at an edge.
        /// </summary>
        private void dialogWindow_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (WindowStyle != WindowStyle.None)
            {
                return;
            }
            if (m_dockWindow.IsPinned() && m_dockWindow.IsHaveEdgeShow())
            {
                return;
            }
            if (e.ChangedButton == MouseButton.Left)
                try
                {
                    // The dock window is told the screen point where the capture began before the
                    // drag starts.
                    m_dockWindow.BeginCapturePanel(ScreenHelper.AsToScreen(PointToScreen(e.GetPosition(this))));
                    // DragMove returns once the button is released; the capture flag is then set,
                    // and DialogWindow_OnMouseUp clears it.
                    DragMove();
                    m_IsMouseCapture = true;
                }
                catch (Exception ex)
                {
                    LogManager.Error(@"Error on dialogWindow_OnMouseDown", ex);
                }
        }

        /// <summary>
        /// Order matters: DockInit must create the dock window before RestoreWindowLocation uses
        /// it, and FitWindowToScreen corrects whatever position was restored.
        /// </summary>
        private void DialogWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                m_dataContextDialog.OnLoaded(sender, e);
                DockInit();
                //显示阴影
                if (m_thisShadow == null)
                {
                    ShadowBuilder shadow = new ShadowBuilder();
                    m_thisShadow = shadow.CreateShadow(this);
                }
                RestoreWindowLocation();
                //解决框体自动退出屏幕问题
                FitWindowToScreen();

                #region 从x86系统或vm开发环境 转到x64系统， 分辨率变化事情.

                // SystemEvents events are static, so this subscription is removed in
                // AutoExpanPanel_OnClosed.
                SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

                #endregion 从x86系统或vm开发环境 转到x64系统， 分辨率变化事情.

            }
            catch (Exception ex)
            {
                LogManager.Error(string.Format("{0}.Loaded", ClsName), ex);
            }
        }

        /// <summary>
        /// Pulls the window back into the work area after resolution or monitor changes.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            FitWindowToScreen();
        }

        /// <summary>
        /// The view model receives the CancelEventArgs, so it can act on the close request; its
        /// exceptions are logged and not rethrown.
        /// </summary>
        private void DialogWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                m_dataContextDialog.Closing(sender, e);
            }
            catch (Exception ex)
            {
                LogManager.Error(string.Format("{0}.Closing", ClsName), ex);
            }
        }
        /// <summary>
        /// The location is saved first, and IsClose is set before Destroy so any later edge or
        /// orientation change returns early.
        /// </summary>
        private void AutoExpanPanel_OnClosed(object sender, EventArgs e)
        {

            try
            {
                this.SaveWindowLocation(m_dataContextDialog);
                // A new delegate still removes the handler, because delegates compare equal by
                // target and method.
                SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
                IsClose = true;
                if (m_dockWindow != null)
                {
                    m_dockWindow.Destroy();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(string.Format("{0}.Closed", ClsName), ex);
            }
        }

        /// <summary>
        /// Starts as Top; every assignment raises PropertyChanged.
        /// </summary>
        private PlacementMode m_placementModePopup = PlacementMode.Top;
        public PlacementMode PlacementModePopup
        {
            get { return m_placementModePopup; }
            set { m_placementModePopup = value; OnPropertyChanged(nameof(PlacementModePopup)); }
        }

        /// <summary>
        /// Clearing the flag stops win_MouseMove rotation and DragWin until the next drag starts.
        /// </summary>
        private void DialogWindow_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            m_IsMouseCapture = false;
        }

        /// <summary>
        /// The dock window's mode is accepted only when it fits the current orientation: Top or
        /// Bottom only when horizontal, Left or Right only when vertical. Any other mode, such as
        /// Center, is passed through.
        /// </summary>
        private void PlacementModeChanged(object sender, EventArgs args)
        {
            var v_DockWindow = sender as DockWindow;
            if (v_DockWindow == null)
            {
                return;
            }
            var v_placementMode = v_DockWindow.GetPlacementModePopup();
            if (v_placementMode == PlacementMode.Top || v_placementMode == PlacementMode.Bottom)
                if (v_DockWindow.IsVertical())
                {
                    return;
                }
            if (v_placementMode == PlacementMode.Left || v_placementMode == PlacementMode.Right)
            {
                if (!v_DockWindow.IsVertical())
                {
                    return;
                }
            }
            PlacementModePopup = v_placementMode;
        }

        /// <summary>
        /// The dock info gets a zero edge margin, gridExpand as the dock host, the owner's shadow
        /// shown, and the edge size from the "SizeEdge" resource, which must be a double; a null
        /// lookup result falls back to 20.
        /// </summary>
        private void DockInit()
        {
            try
            {
                Rectangle v_edgeMargin = new Rectangle(0, 0, 0, 0);
                object v_edgeSize = FindResource("SizeEdge");
                double edgeSize = v_edgeSize == null ? 20 : (double)v_edgeSize;
                DockInfo v_dockInfo = new DockInfo();
                v_dockInfo.SetOwner(this);
                v_dockInfo.SetEdgeMargin(v_edgeMargin);
                v_dockInfo.SetDockHostFrameworkElement(gridExpand);
                v_dockInfo.SetOwnerShadowShow(true);
                v_dockInfo.SetEdgeSize(edgeSize);//20像素
                v_dockInfo.SetIContentAutoHidePanel(ContentControlPresenter as IContentAutoHidePanel);

                m_dockWindow = new DockWindow(v_dockInfo);
                // The edge-show callback is registered only if the dock window reports pinned at
                // this point.
                m_dockWindow.RegisterPlacementModeChangedCallBack(PlacementModeChanged);
                //init pin
                if (m_dockWindow.IsPinned())
                {
                    m_dockWindow.SetCallBackEventEdgeShowChanged(EventEdgeShowChanged);
                }
                // MouseMove is hooked only after the dock window exists, because win_MouseMove
                // calls it straight away.
                this.MouseMove += new MouseEventHandler(win_MouseMove);
            }
            catch (Exception ex)
            {
                LogManager.Error(string.Format("{0}.DockInit", ClsName), ex);
            }
        }

        /// <summary>
        /// All four edge flags are cleared, then the one matching the mode is set. Center allows
        /// the shadow to show again; every other mode hides the shadow. For example, Left sets only
        /// IsVisibleLeftEdge and hides the shadow, while Absolute or Relative leave every flag
        /// false.
        /// </summary>
        private void EventEdgeShowChanged(object sender, PlacementMode edgePlacementMode)
        {
            try
            {
                if (IsClose)
                {
                    return;
                }
                IsVisibleLeftEdge = false;
                IsVisibleRightEdge = false;
                IsVisibleTopEdge = false;
                IsVisibleBottonEdge = false;
                // True only for the Center mode.
                bool v_popup = false;//以前旧版本，最外层是popup控件
                switch (edgePlacementMode)
                {
                    case PlacementMode.Left: IsVisibleLeftEdge = true; break;
                    case PlacementMode.Right: IsVisibleRightEdge = true; break;
                    case PlacementMode.Top: IsVisibleTopEdge = true; break;
                    case PlacementMode.Bottom: IsVisibleBottonEdge = true; break;
                    case PlacementMode.Center: v_popup = true; break;
                    case PlacementMode.Absolute:break;
                    case PlacementMode.Relative:break;
                }
                #region 阴影
                // The shadow is touched only while it is loaded and its own close flag is not set.
                if (m_thisShadow != null && m_thisShadow.IsLoaded && !((ShadowWindow)m_thisShadow).IsClose)
                {
                    if (v_popup)
                    {
                        ((ShadowWindow)m_thisShadow).IsAfterShadowShow = true;
                    }
                    else
                    {
                        ((ShadowWindow)m_thisShadow).IsAfterShadowShow = false;
                        // Moving the shadow by minus its own size places it fully outside the
                        // visible area before hiding it.
                        m_thisShadow.Left = -m_thisShadow.Width;
                        m_thisShadow.Top = -m_thisShadow.Height;
                        m_thisShadow.Visibility = Visibility.Hidden;
                    }
                }
                #endregion 阴影
            }
            catch (Exception ex)
            {
                LogManager.Error(string.Format("{0}.EventEdgeShowChanged", ClsName), ex);
            }
        }

        /// <summary>
        /// Restarts a drag after an orientation switch, and only while the left button is down
        /// during a captured drag. The old dock capture is ended, and a new one begins at the
        /// cursor offset by (50, 20) units inside the window and converted to screen coordinates.
        /// </summary>
        private void DragWin()
        {
            try
            {
                if (Mouse.LeftButton == MouseButtonState.Pressed && m_IsMouseCapture)
                {
                    if (m_ToolRotatePanel != null)
                    {
                        m_ToolRotatePanel.UpdateLayout();
                    }
                    m_dockWindow.EndCapture();
                    var v_Point = Mouse.GetPosition(this);
                    v_Point.X = v_Point.X + 50;
                    v_Point.Y = v_Point.Y + 20;
                    var v_mousposition = this.PointToScreen(v_Point);
                    m_dockWindow.BeginCapturePanel(ScreenHelper.AsToScreen(v_mousposition));
                    DragMove();
                    m_IsMouseCapture = true;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(@"Error on DragWin", ex);
            }
        }

        /// <summary>
        /// While pinned, the dock location is refreshed on every move. Rotation checks run only
        /// during a captured left-button drag and test the right, left, bottom and top bands in
        /// that order; the first match wins. For example, with the work area's right edge at 1920,
        /// a cursor at X 1880 is beyond 1870 and turns the layout vertical.
        /// </summary>
        private void win_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_dockWindow.IsPinned())
            {
                m_dockWindow.SetnDockInfoLocation();
            }
            if (m_isRotatePanel)
            {
                if (Mouse.LeftButton != MouseButtonState.Pressed || !m_IsMouseCapture)
                {
                    return;
                }

                // The monitor is looked up on each move, so dragging onto another monitor uses
                // that monitor's work area.
                var v_monitorInfo = DpiHelper.MonitorInfoFromWindow(m_dataContextDialog.Handle, MonitorOpts.MONITOR_DEFAULTTONEAREST);
                double v_rcWorkRight = v_monitorInfo.rcWork.Right;
                double v_rcWorkBottom = v_monitorInfo.rcWork.Bottom;
                double v_rcWorkLeft = v_monitorInfo.rcWork.Left;
                double v_rcWorkTop = v_monitorInfo.rcWork.Top;
                var v_CursorXOffset = 50;
                var v_PointMousePosition = MouseAPI.GetMousePosition();

                if (v_PointMousePosition.X > (v_rcWorkRight - v_CursorXOffset))
                {
                    if (!m_dockWindow.IsVertical())
                    {
                        // Mouse capture is released before the layout is rotated and the drag is
                        // restarted.
                        Mouse.Capture(null);
                        VerticalOrientation();
                        DragWin();
                    }
                    // Near the right edge the popup opens Left; this is set even when the layout
                    // was already vertical.
                    PlacementModePopup = PlacementMode.Left;
                    return;
                }

                // This is measured from the work area's left side.
                if (v_PointMousePosition.X < (v_rcWorkLeft + v_CursorXOffset))
                {
                    if (!m_dockWindow.IsVertical())
                    {
                        Mouse.Capture(null);
                        VerticalOrientation();
                        DragWin();
                    }
                    // Near the left edge the popup opens Right, toward the screen interior.
                    PlacementModePopup = PlacementMode.Right;
                    return;
                }

                // The bottom band is twice as deep, at 100 pixels from the work-area bottom; the
                // top band below is half as deep, within 25 pixels of the work-area top.
                if (v_PointMousePosition.Y > (v_rcWorkBottom - v_CursorXOffset * 2))
                {
                    // Layout switches back to horizontal only if it is currently vertical; the
                    // popup then opens Top.
                    if (m_dockWindow.IsVertical())
                    {
                        Mouse.Capture(null);
                        HorizontalOrientation();
                        DragWin();
                    }
                    PlacementModePopup = PlacementMode.Top;
                    return;
                }

                if (v_PointMousePosition.Y < (v_rcWorkTop + v_CursorXOffset / 2))
                {
                    if (m_dockWindow.IsVertical())
                    {
                        Mouse.Capture(null);
                        HorizontalOrientation();
                        DragWin();
                    }
                    // Near the top edge the popup opens Bottom.
                    PlacementModePopup = PlacementMode.Bottom;
                    return;
                }
            }//end if m_isRotatePanel
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the title elements' layout space. UpdateLayout makes the
        /// new size current before DragWin or the position restore use it.
        /// </summary>
        private void VerticalOrientation()
        {
            if (IsClose)
            {
                return;
            }
            m_dockWindow.SetShowVertical(true);
            Orientation = Orientation.Vertical;

            if (m_ToolRotatePanel != null)
            {
                m_ToolRotatePanel.Orientation = Orientation.Vertical;
            }
            foreach (var v_element in m_LisElementsToolTitle)
            {
                v_element.Visibility = Visibility.Hidden;
            }

            this.UpdateLayout();
        }

        /// <summary>
        /// Reverses VerticalOrientation and shows the title elements again; it does nothing once
        /// the window is closed.
        /// </summary>
        private void HorizontalOrientation()
        {
            if (IsClose)
            {
                return;
            }
            m_dockWindow.SetShowVertical(false);
            Orientation = Orientation.Horizontal;
            if (m_ToolRotatePanel != null)
            {
                m_ToolRotatePanel.Orientation = Orientation.Horizontal;
            }
            foreach (var v_element in m_LisElementsToolTitle)
            {
                v_element.Visibility = Visibility.Visible;
            }
            this.UpdateLayout();
        }

        /// <summary>
        /// True after a drag has started and false after mouse up; it gates both rotation and
        /// DragWin.
        /// </summary>
        private bool m_IsMouseCapture = false;
        #region 边缘显示控制
        private bool m_IsVisibleLeftEdge = false;
        /// <summary>
        /// Each edge flag ignores writes once IsClose is set, and raises PropertyChanged even when
        /// the value is unchanged.
        /// </summary>
        public bool IsVisibleLeftEdge
        {
            get { return m_IsVisibleLeftEdge; }
            set
            {
                if (IsClose)
                {
                    return;
                }
                m_IsVisibleLeftEdge = value;
                OnPropertyChanged(nameof(IsVisibleLeftEdge));
            }
        }

        private bool m_IsVisibleRightEdge = false;
        public bool IsVisibleRightEdge
        {
            get { return m_IsVisibleRightEdge; }
            set
            {
                if (IsClose)
                {
                    return;
                }
                m_IsVisibleRightEdge = value; OnPropertyChanged(nameof(IsVisibleRightEdge));
            }
        }

        private bool m_IsVisibleTopEdge = false;

        public bool IsVisibleTopEdge
        {
            get { return m_IsVisibleTopEdge; }
            set
            {
                if (IsClose)
                {
                    return;
                }
                m_IsVisibleTopEdge = value; OnPropertyChanged(nameof(IsVisibleTopEdge));
            }
        }
        private bool m_IsVisibleBottonEdge = false;
        public bool IsVisibleBottonEdge
        {
            get { return m_IsVisibleBottonEdge; }
            set
            {
                if (IsClose)
                {
                    return;
                }
                m_IsVisibleBottonEdge = value;
                OnPropertyChanged(nameof(IsVisibleBottonEdge));
            }
        } 
        #endregion
        /// <summary>
        /// Write-only; it is forwarded only when the hosted UserControl implements
        /// IContentAutoHidePanel, and otherwise has no effect.
        /// </summary>
        public bool IsNotClosing
        {
            set
            {
                IContentAutoHidePanel les = UserControl as IContentAutoHidePanel;
                if (les != null)
                    les.IsNotClosing = value;
            }
        }
    }// end class
}
