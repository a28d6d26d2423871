/*
 * Hosts a user control in a window that can be dragged to the edges of the screen, where a
 * DockHost docks it, and that can switch its layout between horizontal and vertical. The
 * constructor stores the dialog view model and sets the content. From an optional
 * ParamAutoExpanPanel it then collects the title elements to hide when vertical, and clones a mini
 * toolbar pattern into four edge copies, each with its own view model. On Loaded the view model is
 * notified, DockInit builds the DockHost and wires mouse handlers on the edge and tool grids, and
 * a shadow window is created. The saved or default location is then applied and the window is
 * clamped to the monitor's work area. While a left-button drag started on those grids is under
 * way, moving near a work-area edge can rotate the layout and set PlacementModePopup, and DockHost
 * events toggle the edge flags, the shadow and the mini toolbar stacking. On close the location is
 * saved and the DockHost disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using GalroLio.Common;
using LorvaTia.ViewModel;
using Microsoft.Win32;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;

namespace LorvaTia.Shared.WPF.Controls
{
    [Obfuscation]
    public partial class AutoExpandPanel : Window, INotifyPropertyChanged, LorvaTia.Utils.IWindowOrientation
    {
        /// <summary>
        /// Prefix for most of the log messages this window writes.
        /// </summary>
        private const string ClsName = "AutoExpanPanel";
        /// <summary>
        /// Dialog view model, also used as DataContext; it supplies the window handle and config
        /// name, receives the Loaded and Closing calls, and gets the IsDocking and Topmost flags.
        /// Only the parameterized constructor sets it.
        /// </summary>
        private readonly DialogWindowVM m_dataContextDialog;

        /// <summary>
        /// Created by DockInit during Loaded and disposed in the Closed handler; null before
        /// Loaded.
        /// </summary>
        private DockHost m_dockWindow;
        /// <summary>
        /// Shadow window from ShadowBuilder, created on the first Loaded; EventEdgeShowChanged
        /// casts it to ShadowWindow to show it or move it off screen.
        /// </summary>
        private Window m_thisShadow;
        private FrameworkElement m_ContentControlPresenter;
        /// <summary>
        /// Named elements of the content, resolved once in InitToolElement; they are collapsed in
        /// vertical orientation and shown again in horizontal orientation.
        /// </summary>
        private readonly List<FrameworkElement> m_LisElementsToolTitle = new List<FrameworkElement>();
        /// <summary>
        /// Optional panel from the parameters; its Orientation follows the window's orientation.
        /// </summary>
        private WrapPanel m_ToolRotatePanel;
        /// <summary>
        /// When true, win_MouseMove switches orientation as a drag nears a work-area edge; when
        /// false, orientation comes only from the saved config.
        /// </summary>
        private bool m_isRotatePanel;
        /// <summary>
        /// Backing value for PlacementModePopup; it starts at Top until a DockHost placement or an
        /// edge drag changes it.
        /// </summary>
        private PlacementMode m_placementModePopup = PlacementMode.Top;
        /// <summary>
        /// The four edge copies of the mini toolbar, in Left, Right, Top, Bottom order. It is null
        /// when no pattern was given, and it is handed to the DockHost as its elements.
        /// </summary>
        private List<FrameworkElement> m_listMiniToolBarControls;
        /// <summary>
        /// Set after DragMove is called from a mouse down on the edge or tool grids, and cleared on
        /// mouse up. Together with a held left button it gates the edge-rotation logic.
        /// </summary>
        private bool m_IsMouseCapture;

        /// <summary>
        /// Hosted content, with change notification. InitToolElement looks names up through it, so
        /// it must be set before that call, as the constructor does.
        /// </summary>
        public FrameworkElement ContentControlPresenter
        {
            get { return m_ContentControlPresenter; }
            set
            {
                m_ContentControlPresenter = value;
                OnPropertyChanged("ContentControlPresenter");
            }
        }

        /// <summary>
        /// Public backing field; writing it directly skips the change notification, and the same
        /// holds for the other three edge copies.
        /// </summary>
        public FrameworkElement m_ContentMiniToolBarControlLeft;
        public FrameworkElement ContentMiniToolBarControlLeft
        {
            get { return m_ContentMiniToolBarControlLeft; }
            set
            {
                m_ContentMiniToolBarControlLeft = value;
                OnPropertyChanged("ContentMiniToolBarControlLeft");
            }
        }

        public FrameworkElement m_ContentMiniToolBarControlRight;
        public FrameworkElement ContentMiniToolBarControlRight
        {
            get { return m_ContentMiniToolBarControlRight; }
            set
            {
                m_ContentMiniToolBarControlRight = value;
                OnPropertyChanged("ContentMiniToolBarControlRight");
            }
        }

        public FrameworkElement m_ContentMiniToolBarControlTop;
        public FrameworkElement ContentMiniToolBarControlTop
        {
            get { return m_ContentMiniToolBarControlTop; }
            set
            {
                m_ContentMiniToolBarControlTop = value;
                OnPropertyChanged("ContentMiniToolBarControlTop");
            }
        }

        public FrameworkElement m_ContentMiniToolBarControlBotton;
        public FrameworkElement ContentMiniToolBarControlBotton
        {
            get { return m_ContentMiniToolBarControlBotton; }
            set
            {
                m_ContentMiniToolBarControlBotton = value;
                OnPropertyChanged("ContentMiniToolBarControlBotton");
            }
        }

        /// <summary>
        /// The content as a UserControl, or null when the content is some other element type.
        /// </summary>
        public UserControl UserControl
        {
            get { return ContentControlPresenter as UserControl; }
        }

        /// <summary>
        /// Reads the DockHost's state and is false before DockInit. Writing does not change the
        /// dock state: true enables the mini toolbar copies and false disables them.
        /// </summary>
        public bool IsCollapsed
        {
            get { return m_dockWindow != null && m_dockWindow.IsCollapsed; }
            set
            {
                if (value)
                {
                    SetMiniToolBarControlIsEnabled(true);
                }
                else
                {
                    SetMiniToolBarControlIsEnabled(false);
                }
            }
        }

        private void SetMiniToolBarControlIsEnabled(bool value)
        {
            // Does nothing when no mini toolbar pattern was supplied.
            if (m_listMiniToolBarControls == null) return;
            foreach (var controlMini in m_listMiniToolBarControls)
            {
                controlMini.IsEnabled = value;
            }
        }

        /// <summary>
        /// Set by the Closed handler. Afterwards the orientation changes, the edge visibility
        /// setters and the edge events do nothing.
        /// </summary>
        public bool IsClosed { get; set; }

        /// <summary>
        /// The getter reads the DockHost directly, so DockInit must have run first; the setter is
        /// ignored until then.
        /// </summary>
        public bool IsPinned
        {
            get
            {
                return m_dockWindow.IsPinned;
            }
            set
            {
                if (m_dockWindow == null) return;
                m_dockWindow.SetIsPinned(value);
            }
        }

        /// <summary>
        /// Current layout orientation, written by VerticalOrientation and HorizontalOrientation; it
        /// raises no change notification.
        /// </summary>
        public Orientation Orientation { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means an unsubscribe between the null check and
            // the call can't leave a null delegate.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public AutoExpandPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: the content is assigned before InitToolElement because that method
        /// resolves names through ContentControlPresenter.FindName.
        /// </summary>
        public AutoExpandPanel(DialogWindowVM viewModel, UserControl userControl, ParamAutoExpanPanel param = null) : this()
        {
            m_dataContextDialog = viewModel;
            DataContext = viewModel;
            ContentControlPresenter = userControl;
            InitToolElement(param);
        }

        /// <summary>
        /// With null parameters nothing is configured: no title elements, no rotate panel, rotation
        /// off and no mini toolbar.
        /// </summary>
        private void InitToolElement(ParamAutoExpanPanel p_param)
        {
            if (p_param != null)
            {
                // Obtengo los FrameworkElements Padres que no se deben acortar al panelizar la window
                if (p_param.ListElementNameToolTitle != null)
                {
                    foreach (string nameElement in p_param.ListElementNameToolTitle)
                    {
                        // Names that are not found are skipped, as are found objects that are not
                        // FrameworkElements.
                        var control = ContentControlPresenter.FindName(nameElement);
                        if (control != null)
                        {
                            var element = control as FrameworkElement;
                            if (element != null) m_LisElementsToolTitle.Add(element);
                        }
                    }
                }

                // Configuro el panel de imágenes del Width
                m_ToolRotatePanel = p_param.ToolRotatePanel;
                m_isRotatePanel = p_param.IsRotatePanel;

                // Creates the four mini toolbar copies, or does nothing when the pattern is null.
                InitMiniToolBar(p_param.MiniToolBarControlPattern, p_param.MiniToolBarViewModelPattern);
                // Creo e inicializo del view del mini toolbar el ModelView del win actual
                if (p_param.MiniToolBarControlPattern != null)
                {
                    // The delegate receives the view model pattern and the source control, and is
                    // called only when a control pattern exists.
                    p_param.InitFieldsViewModelMiniToolBar(p_param.MiniToolBarViewModelPattern, p_param.MiniToolBarViewModelSourceControl);
                }
            }
        }

        /// <summary>
        /// Only the types of the two patterns are used. Each type is instantiated with
        /// Activator.CreateInstance, so both need public parameterless constructors, and
        /// viewModelPattern must not be null when a control pattern is given. Each of the four
        /// copies is named for its edge and gets its own new view model instance as DataContext.
        /// </summary>
        public void InitMiniToolBar(FrameworkElement p_ControlPattern, object viewModelPattern)
        {
            if (p_ControlPattern == null)
            {
                return;
            }
            var controlType = p_ControlPattern.GetType();
            var viewModelType = viewModelPattern.GetType();
            if (controlType != null)
            {
                ContentMiniToolBarControlLeft = Activator.CreateInstance(controlType) as FrameworkElement;
                ContentMiniToolBarControlLeft.Name = "contentMiniToolBarLeft";

                ContentMiniToolBarControlRight = Activator.CreateInstance(controlType) as FrameworkElement;
                ContentMiniToolBarControlRight.Name = "contentMiniToolBarRight";

                ContentMiniToolBarControlTop = Activator.CreateInstance(controlType) as FrameworkElement;
                ContentMiniToolBarControlTop.Name = "contentMiniToolBatTop";

                ContentMiniToolBarControlBotton = Activator.CreateInstance(controlType) as FrameworkElement;
                ContentMiniToolBarControlBotton.Name = "contentMiniToolBarBotton";
            }
            m_listMiniToolBarControls = new List<FrameworkElement>();
            m_listMiniToolBarControls.Add(ContentMiniToolBarControlLeft);
            m_listMiniToolBarControls.Add(ContentMiniToolBarControlRight);
            m_listMiniToolBarControls.Add(ContentMiniToolBarControlTop);
            m_listMiniToolBarControls.Add(ContentMiniToolBarControlBotton);
            foreach (FrameworkElement controlMini in m_listMiniToolBarControls)
            {
                // Removing before adding keeps at most one MouseEnter subscription per control.
                controlMini.MouseEnter -= MiniToolBarControlMouseEnter;
                controlMini.MouseEnter += MiniToolBarControlMouseEnter;
                // A new instance per copy, so the four toolbars don't share state through their
                // DataContext.
                var viewModelInstance = Activator.CreateInstance(viewModelType);
                controlMini.DataContext = viewModelInstance;
            }
        }

        /// <summary>
        /// Moves the window without resizing it, so that its visible area lies in the work area of
        /// the monitor nearest the dialog's handle, falling back to the primary monitor. It runs
        /// after placement on Loaded and on every display settings change.
        /// </summary>
        private void FitWindowToScreen()
        {
            // default to monitor associated with window
            var monitorInfo = DisplayDriverProbe.MonitorInfoFromWindow(m_dataContextDialog.Handle, MonitorHelper.MonitorDefault.MONITOR_DEFAULTTONEAREST);

            if (monitorInfo == null)
            {
                LogHelper.LogError("{0}.FitWindowToScreen: MonitorInfoFromWindow failed, error={1}", new object[] { ClsName, Marshal.GetLastWin32Error() });
                // default to primary monitor as whole screen
                var screenInfo = new DisplayDriverProbe();
                monitorInfo = screenInfo.GetPrimaryScreenMonitorInfo();
            }

            // The visible size leaves out the margins around panelShadow, so that margin area may
            // extend past the screen.
            int w = (int)ActualWidth - ((int)panelShadow.Margin.Left + (int)panelShadow.Margin.Right);
            int h = (int)ActualHeight - ((int)panelShadow.Margin.Top + (int)panelShadow.Margin.Bottom);

            var location = new Rectangle((int)Left, (int)Top, w, h);

            // The work area is converted from device pixels to WPF units by dividing by the DPI
            // scale. Example: rcWork 0,0,2880,1560 at scale 1.5 becomes a 1920 by 1040 rectangle.
            var screen = new Rect(monitorInfo.rcWork.left / monitorInfo.dpiScaleX, monitorInfo.rcWork.top / monitorInfo.dpiScaleY, (monitorInfo.rcWork.right - monitorInfo.rcWork.left) / monitorInfo.dpiScaleX, (monitorInfo.rcWork.bottom - monitorInfo.rcWork.top) / monitorInfo.dpiScaleY);

            // Left and top are clamped first, then right and bottom, so a window larger than the
            // work area keeps its right and bottom edges on screen. Example: with screen.Right
            // 1920, width 400 and Left 1700, the sum 2100 exceeds 1920, so X becomes 1520.
            location.X = Math.Max(location.Left, (int)screen.Left);
            location.Y = Math.Max(location.Top, (int)screen.Top);
            if (screen.Right < location.Width + location.Left)
            {
                location.X = (int)screen.Right - location.Width;
            }
            if (screen.Bottom < location.Height + location.Top)
            {
                location.Y = (int)screen.Bottom - location.Height;
            }

            // Only the position is applied; the rectangle's size is not written back to the
            // window.
            Left = location.X;
            Top = location.Y;

        }

        /// <summary>
        /// Uses the first saved WindowConfig whose Name matches the view model's config name. With
        /// a config, it applies the saved orientation, restores the location, then seeds the
        /// DockHost placement. Any exception is logged at info level and leaves the window where it
        /// was.
        /// </summary>
        private void RestoreWindowLocation()
        {
            // if a saved window config can't be found, set the window placement
            // to the center, bottom of the screen - move the Left setting half the window width to the left
            // and the top setting the full window height to the top
            try
            {

                WindowConfig windowConfig = RaConfig.Instance.WindowsSettings.FirstOrDefault(a => a.Name == m_dataContextDialog.WindowConfigName);

                // No preferences for this window, so center it on primary monitor
                if (windowConfig == null)
                {
                    MonitorInfo primaryMonitor = new DisplayDriverProbe().GetPrimaryScreenMonitorInfo();
                    Rectangle r = primaryMonitor.GetWorkArea();
                    // Centered horizontally and flush with the work-area bottom, measured from 0
                    // rather than r.Left. Example: a 2880 px width at scale 1.5 is 1920 units;
                    // with ActualWidth 400, Left is 760. A bottom of 1560 at 1.5 is 1040; with
                    // ActualHeight 200, Top is 840. (Width and Height are NaN: SizeToContent.)
                    Left = (((r.Right - r.Left) / primaryMonitor.dpiScaleX) - ActualWidth) / 2;
                    Top = r.Bottom / primaryMonitor.dpiScaleY - ActualHeight;

                    // Only the path without a config sets Topmost, and it sets it on the view
                    // model, not on the window.
                    m_dataContextDialog.Topmost = true;
                }
                else
                {
                    // Orientation is stored as an int and compared with the enum value; any value
                    // other than Vertical gives horizontal.
                    if (windowConfig.Orientation == (int)Orientation.Vertical)
                    {
                        VerticalOrientation();
                    }
                    else
                    {
                        HorizontalOrientation();
                    }

                    BaseDialogExtension.RestoreWindowLocation(this, m_dataContextDialog);
                    // Runs a layout pass after the location is restored and before the DockHost
                    // placement is computed.
                    UpdateLayout();
                    if (m_dockWindow.IsEnabled && m_dockWindow != null)
                    {
                        // The DockHost gets a point 10 units inside the top-left corner, plus the
                        // saved pinned state. Example: Left 300 and Top 200 give (310, 210).
                        var p = new System.Drawing.Point((int)Left + 10, (int)Top + 10);
                        m_dockWindow.SetInitialPlacementAbsolute(p, windowConfig.IsPinned);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.LogInfo(string.Format("{0}.SetWindowPosition", ClsName), e);
            }
        }

        /// <summary>
        /// Starts a drag only when WindowStyle is None and the left button was pressed; a
        /// collapsed, enabled DockHost blocks the drag. The press point, converted to screen
        /// coordinates, goes to the DockHost before DragMove. DragMove throws when the left button
        /// is no longer down, and the catch logs it.
        /// </summary>
        private void dialogWindow_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (WindowStyle != WindowStyle.None) return;
            if (m_dockWindow.IsEnabled && m_dockWindow.IsCollapsed) return;

            if (e.ChangedButton == MouseButton.Left)
            {
                try
                {
                    m_dockWindow.SetDockPointsAllOriggins(WindowBoundsAdapter.ToDrawingPoint(PointToScreen(e.GetPosition(this))));
                    DragMove();
                    m_IsMouseCapture = true;
                }
                catch (Exception exception)
                {
                    LogHelper.LogInfo("Error on dialogWindow_OnMouseDown", exception);
                }
            }
        }

        /// <summary>
        /// Order matters: DockInit runs before RestoreWindowLocation, which uses the DockHost, and
        /// FitWindowToScreen runs last so that a restored position is pulled back onto the current
        /// work area. An exception skips the remaining steps and is logged.
        /// </summary>
        private void DialogWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                m_dataContextDialog.OnLoaded(sender, e);

                DockInit();

                if (m_thisShadow == null)
                {
                    var sb = new ShadowBuilder();
                    m_thisShadow = sb.CreateShadow(this);
                }
                RestoreWindowLocation();
                FitWindowToScreen();
                SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            }
            catch (Exception exception)
            {
                LogHelper.LogInfo(string.Format("{0}.Loaded", ClsName), exception);
            }
        }

        /// <summary>
        /// Re-clamps the window when monitors or resolution change; subscribed in Loaded and
        /// removed in Closed.
        /// </summary>
        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            FitWindowToScreen();
        }

        private void DialogWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The view model receives the CancelEventArgs, so it can cancel the close.
                m_dataContextDialog.Closing(sender, e);
            }
            catch (Exception exception)
            {
                LogHelper.LogInfo(string.Format("{0}.Closing", ClsName), exception);
            }
        }

        /// <summary>
        /// Saves the location first, then detaches from the static SystemEvents event so the closed
        /// window is no longer referenced by it. It then marks IsClosed, so later edge events and
        /// orientation changes are ignored, and disposes the DockHost if one was created.
        /// </summary>
        private void AutoExpanPanel_OnClosed(object sender, EventArgs e)
        {
            try
            {
                BaseDialogExtension.SaveWindowLocation(this, m_dataContextDialog);
                SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
                IsClosed = true;
                if (m_dockWindow != null)
                    m_dockWindow.Dispose();
            }
            catch (Exception exception)
            {
                LogHelper.LogInfo(string.Format("{0}.Closed", ClsName), exception);
            }
        }

        /// <summary>
        /// Entering a mini toolbar copy while collapsed sets KeepWindowClose; entering any edge or
        /// tool grid clears it again through MiniToolBarControlMouseLeave.
        /// </summary>
        private void MiniToolBarControlMouseEnter(object sender, MouseEventArgs e)
        {
            if (IsCollapsed)
            {
                KeepWindowClose = true;
            }
        }

        public bool IsPopupOpen { get; set; }

        private void MiniToolBarControlMouseLeave(object sender, MouseEventArgs e)
        {
            if (KeepWindowClose)
            {
                KeepWindowClose = false;
            }
        }

        private bool m_keepWindowOpen;

        /// <summary>
        /// When true, deactivation leaves the DockHost's focus state as it is.
        /// </summary>
        public bool KeepWindowOpen
        {
            get { return m_keepWindowOpen; }
            set { m_keepWindowOpen = value; }
        }

        private bool m_keepWindowClose;

        public bool KeepWindowClose
        {
            get { return m_keepWindowClose; }
            // Writes of the current value are ignored; a change has no other effect.
            set
            {
                if (m_keepWindowClose == value) return;
                m_keepWindowClose = value;
            }
        }

        public void SetIsFocused(bool focused)
        {
            // Ignored until DockInit has created the DockHost.
            if (m_dockWindow != null) m_dockWindow.SetFocus(focused);
        }

        private void AutoExpanPanel_OnDeactivated(object sender, EventArgs e)
        {
            if (KeepWindowOpen) return;
            // else reduce window
            SetIsFocused(false);
        }

        private void AutoExpanPanel_OnActivated(object sender, EventArgs e)
        {
            SetIsFocused(true);
        }

        /// <summary>
        /// Side on which the popup opens, with change notification. During an edge drag it points
        /// away from the edge the cursor is near, for example Left near the right edge.
        /// </summary>
        public PlacementMode PlacementModePopup
        {
            get { return m_placementModePopup; }
            set
            {
                m_placementModePopup = value;
                OnPropertyChanged("PlacementModePopup");
            }
        }

        private void DialogWindow_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clears the drag flag, so later mouse moves no longer rotate the window.
            m_IsMouseCapture = false;
        }

        /// <summary>
        /// Runs on every DockHost placement change, and once directly from DockInit. Center and
        /// Absolute count as not docking; every other placement marks the view model as docking.
        /// Top and Bottom reach the popup only when horizontal, and Left and Right only when
        /// vertical; Center and Absolute always pass through.
        /// </summary>
        private void PlacementModeChanged(object sender, EventArgs args)
        {
            var dw = sender as DockHost;
            if (dw == null)
            {
                return;
            }
            var placement = dw.Placement;

            m_dataContextDialog.IsDocking = placement != PlacementMode.Center && placement != PlacementMode.Absolute;

            // throw away these placements
            if (placement == PlacementMode.Top || placement == PlacementMode.Bottom)
            {
                if (dw.IsVertical) return;
            }
            if (placement == PlacementMode.Left || placement == PlacementMode.Right)
            {
                if (!dw.IsVertical) return;
            }
            PlacementModePopup = placement;
        }

        /// <summary>
        /// Builds the DockHost with an empty bounds rectangle, gridExpand as anchor, the SizeEdge
        /// resource as scale (20 when that resource is not a double) and the mini toolbar copies.
        /// FindResource throws when the key is missing; the catch then leaves the DockHost null and
        /// skips InitEvents.
        /// </summary>
        private void DockInit()
        {
            try
            {
                //Defino la región o tamaño docking en los bordes del win
                var regionDocking = new Rectangle(0, 0, 0, 0);
                var sizeEdge = FindResource("SizeEdge");
                double sizeGridEde = sizeEdge is double ? (double)sizeEdge : 20;

                LayoutState dockProperties = new LayoutState();
                dockProperties.HostWindow = this;
                dockProperties.Bounds = regionDocking;
                dockProperties.Anchor = gridExpand;
                dockProperties.IsSelected = true;
                dockProperties.Scale = sizeGridEde;
                dockProperties.Elements = m_listMiniToolBarControls;

                m_dockWindow = new DockHost(dockProperties);
                m_dockWindow.PlacementModeChanged += PlacementModeChanged;
                // Called directly so that IsDocking and PlacementModePopup reflect the initial
                // placement before any change event arrives.
                PlacementModeChanged(m_dockWindow, EventArgs.Empty);

                // EdgeShowChanged is subscribed only when the DockHost is enabled, so edge flags
                // and the shadow stay unchanged otherwise.
                if (m_dockWindow.IsEnabled)
                    m_dockWindow.EdgeShowChanged += EventEdgeShowChanged;

                InitEvents();
            }
            catch (Exception e)
            {
                LogHelper.LogInfo(string.Format("{0}.DockInit", ClsName), e);
            }
        }

        /// <summary>
        /// The four edge grids and the tool grid share the same move, down, up and enter handlers,
        /// so a drag can start from any of them.
        /// </summary>
        private void InitEvents()
        {
            gridLeftEdge.MouseMove += win_MouseMove;
            gridTopEdge.MouseMove += win_MouseMove;
            gridRightEdge.MouseMove += win_MouseMove;
            gridBottonEdge.MouseMove += win_MouseMove;
            gridTool.MouseMove += win_MouseMove;

            gridLeftEdge.MouseDown += dialogWindow_OnMouseDown;
            gridTopEdge.MouseDown += dialogWindow_OnMouseDown;
            gridRightEdge.MouseDown += dialogWindow_OnMouseDown;
            gridBottonEdge.MouseDown += dialogWindow_OnMouseDown;
            gridTool.MouseDown += dialogWindow_OnMouseDown;
            
            gridLeftEdge.MouseUp += DialogWindow_OnMouseUp;
            gridTopEdge.MouseUp += DialogWindow_OnMouseUp;
            gridRightEdge.MouseUp += DialogWindow_OnMouseUp;
            gridBottonEdge.MouseUp += DialogWindow_OnMouseUp;
            gridTool.MouseUp += DialogWindow_OnMouseUp;

            // Entering any of these grids clears KeepWindowClose.
            gridLeftEdge.MouseEnter += MiniToolBarControlMouseLeave; 
            gridTopEdge.MouseEnter += MiniToolBarControlMouseLeave;
            gridRightEdge.MouseEnter += MiniToolBarControlMouseLeave; 
            gridBottonEdge.MouseEnter += MiniToolBarControlMouseLeave; 
            gridTool.MouseEnter += MiniToolBarControlMouseLeave; 
        }

        /// <summary>
        /// At most one edge flag is true after each event: all four are cleared, then the one that
        /// matches the placement is set. Center keeps the shadow's after-show flag on. Any other
        /// placement, Absolute included, moves the shadow off screen by its own size and hides it,
        /// but only while the shadow is loaded and not closed. Mini toolbar stacking is updated
        /// last.
        /// </summary>
        private void EventEdgeShowChanged(object sender, PlacementMode edgePlacementMode)
        {
            try
            {
                if (IsClosed) return;

                // Hide
                IsVisibleLeftEdge = false;
                IsVisibleRightEdge = false;
                IsVisibleTopEdge = false;
                IsVisibleBottonEdge = false;
                bool IsVisibleCenter = false;
                // Show
                switch (edgePlacementMode)
                {
                    case PlacementMode.Left:
                        IsVisibleLeftEdge = true;
                        break;
                    case PlacementMode.Right:
                        IsVisibleRightEdge = true;
                        break;
                    case PlacementMode.Top:
                        IsVisibleTopEdge = true;
                        break;
                    case PlacementMode.Bottom:
                        IsVisibleBottonEdge = true;
                        break;
                    case PlacementMode.Center:
                        IsVisibleCenter = true;
                        break;
                }

                // Set shadow visibility
                if (m_thisShadow != null && m_thisShadow.IsLoaded && !((ShadowWindow)m_thisShadow).IsClosed)
                {

                    if (IsVisibleCenter)
                    {
                        ((ShadowWindow) m_thisShadow).IsAfterShadowShow = true;
                    }
                    else
                    {
                        ((ShadowWindow) m_thisShadow).IsAfterShadowShow = false;
                        // Offsets equal to its own size put the shadow fully above and to the left
                        // of the coordinate origin.
                        m_thisShadow.Left = -m_thisShadow.Width;
                        m_thisShadow.Top = -m_thisShadow.Height;
                        m_thisShadow.Visibility = Visibility.Hidden;
                    }
                }
                UpdateOrientationMiniToolBar(edgePlacementMode);
            }
            catch (Exception e)
            {
                LogHelper.LogInfo(string.Format("{0}.EventEdgeShowChanged", ClsName), e);
            }
        }

        /// <summary>
        /// Left and Right stack each copy vertically; any other placement stacks them horizontally.
        /// </summary>
        private void UpdateOrientationMiniToolBar(PlacementMode edgePlacementMode)
        {
            if (m_listMiniToolBarControls == null) return;
            bool isRightLeft = edgePlacementMode == PlacementMode.Left || edgePlacementMode == PlacementMode.Right;
            foreach (FrameworkElement controlMini in m_listMiniToolBarControls)
            {
                // Copies that are not UserControls whose Content is a StackPanel are skipped.
                var panelRotateMiniToolBar = GetpPanelRotateMiniToolBar(controlMini);
                if (panelRotateMiniToolBar == null) continue;
                panelRotateMiniToolBar.Orientation = isRightLeft ? Orientation.Vertical : Orientation.Horizontal;
            }
        }

        private StackPanel GetpPanelRotateMiniToolBar(FrameworkElement p_element)
        {
            var userCException = p_element as UserControl;
            if (userCException == null) return null;
            return userCException.Content as StackPanel;
        }

        /// <summary>
        /// Restarts a drag after an orientation change. It undocks, then hands the DockHost a
        /// screen point 50 right and 20 down from the cursor before calling DragMove. It acts only
        /// while the left button is held and a drag from the grids is active, and errors are
        /// logged.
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
                    m_dockWindow.UndockWindow();
                    // Example: a cursor at (10, 5) in window coordinates becomes (60, 25) before
                    // conversion to screen coordinates.
                    var point = Mouse.GetPosition(this);
                    point.X = point.X + 50;
                    point.Y = point.Y + 20;
                    m_dockWindow.SetDockPointsAllOriggins(WindowBoundsAdapter.ToDrawingPoint(PointToScreen(point)));
                    DragMove();
                    m_IsMouseCapture = true;
                }
            }catch(Exception exception)
                {
                    LogHelper.LogInfo("Error on DragWin", exception);
                }
        }

        /// <summary>
        /// Each move over the edge or tool grids asks an enabled DockHost to check activation.
        /// Rotation runs only when the parameters enable it and a drag is active. The first
        /// matching edge in the order right, left, bottom, top wins, and orientation changes only
        /// if it differs: capture is released, the layout flips, and the drag restarts.
        /// </summary>
        private void win_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_dockWindow.IsEnabled)
                m_dockWindow.CheckActivate();
            if (m_isRotatePanel)
            {
                if (Mouse.LeftButton != MouseButtonState.Pressed || !m_IsMouseCapture) return;

                var monitorInfo = DisplayDriverProbe.MonitorInfoFromWindow(m_dataContextDialog.Handle, MonitorHelper.MonitorDefault.MONITOR_DEFAULTTONEAREST);

                // The cursor is compared with the monitor's work area in device pixels, without DPI
                // scaling. Thresholds: within 50 of the right or the left, within 100 of the bottom,
                // or within 25 of the top (50 / 2 in integer division). Example:
                // rcWork.right 1920 turns vertical once cursor X exceeds 1870.
                double w = monitorInfo.rcWork.right;
                double h = monitorInfo.rcWork.bottom;

                int MovValue = 50;
                // Cursor position in screen pixels, the same units as rcWork.
                System.Drawing.Point cursor = CursorPosition.GetCursorPosition();
                if (cursor.X > w - MovValue)
                {
                    if (!m_dockWindow.IsVertical)
                    {
                        Mouse.Capture(null);
                        VerticalOrientation();
                        DragWin();
                    }
                    PlacementModePopup = PlacementMode.Left;
                }
                else if (cursor.X < monitorInfo.rcWork.left + MovValue)
                {
                    if (!m_dockWindow.IsVertical)
                    {
                        Mouse.Capture(null);
                        VerticalOrientation();
                        DragWin();
                    }
                    PlacementModePopup = PlacementMode.Right;
                }
                else if (cursor.Y > h - (MovValue * 2))
                {
                    if (m_dockWindow.IsVertical)
                    {
                        Mouse.Capture(null);
                        HorizontalOrientation();
                        DragWin();
                    }
                    PlacementModePopup = PlacementMode.Top;
                }
                else if (cursor.Y < monitorInfo.rcWork.top + (MovValue / 2))
                {
                    if (m_dockWindow.IsVertical)
                    {
                        Mouse.Capture(null);
                        HorizontalOrientation();
                        DragWin();
                    }
                    PlacementModePopup = PlacementMode.Bottom;
                }
            }
        }

        /// <summary>
        /// Sets the DockHost, Orientation and rotate panel to vertical and collapses the title
        /// elements. It then forces a layout pass so the actual size reflects the new shape. It
        /// does nothing after close, and it uses the DockHost without a null check, so DockInit
        /// must run first.
        /// </summary>
        private void VerticalOrientation()
        {
            if (IsClosed)
                return;

            m_dockWindow.SetOrientation(true);
            Orientation = Orientation.Vertical;
            if (m_ToolRotatePanel != null)
            {
                m_ToolRotatePanel.Orientation = Orientation.Vertical;
            }
            foreach (var element in m_LisElementsToolTitle)
            {
                element.Visibility = Visibility.Collapsed;
            }
            UpdateLayout();
        }

        /// <summary>
        /// Counterpart of VerticalOrientation: switches everything back to horizontal and shows the
        /// title elements again.
        /// </summary>
        private void HorizontalOrientation()
        {
            if (IsClosed)
                return;

            m_dockWindow.SetOrientation(false);
            Orientation = Orientation.Horizontal;
            if (m_ToolRotatePanel != null)
            {
                m_ToolRotatePanel.Orientation = Orientation.Horizontal;
            }
            foreach (var element in m_LisElementsToolTitle)
            {
                element.Visibility = Visibility.Visible;
            }
            UpdateLayout();
        }

        private bool m_IsVisibleLeftEdge;
        /// <summary>
        /// Like the other three edge flags, it ignores writes once closed and otherwise notifies on
        /// every write, even when the value is unchanged.
        /// </summary>
        public bool IsVisibleLeftEdge
        {
            get { return m_IsVisibleLeftEdge; }
            set
            {
                if (IsClosed)
                    return;
                m_IsVisibleLeftEdge = value;
                OnPropertyChanged("IsVisibleLeftEdge");
            }
        }

        private bool m_IsVisibleRightEdge;
        public bool IsVisibleRightEdge
        {
            get { return m_IsVisibleRightEdge; }
            set
            {
                if (IsClosed)
                    return;
                m_IsVisibleRightEdge = value;
                OnPropertyChanged("IsVisibleRightEdge");
            }
        }

        private bool m_IsVisibleTopEdge;
        public bool IsVisibleTopEdge
        {
            get { return m_IsVisibleTopEdge; }
            set
            {
                if (IsClosed)
                    return;
                m_IsVisibleTopEdge = value;
                OnPropertyChanged("IsVisibleTopEdge");
            }
        }

        private bool m_IsVisibleBottonEdge;
        public bool IsVisibleBottonEdge
        {
            get { return m_IsVisibleBottonEdge; }
            set
            {
                if (IsClosed)
                    return;
                m_IsVisibleBottonEdge = value;
                OnPropertyChanged("IsVisibleBottonEdge");
            }
        }

        #region CLASSES
        /// <summary>
        /// Constructor options. Title element names are looked up in the content, and only the
        /// types of the control and view model patterns are used. The
        /// InitFieldsViewModelMiniToolBar delegate is called with the view model pattern and the
        /// source control after the copies are created.
        /// </summary>
        [Obfuscation]
        public class ParamAutoExpanPanel
        {
            // Handler delegate method handling to assign the data to the commands
            public System.Action<Object, Object> InitFieldsViewModelMiniToolBar;
            
            /// <summary>
            /// Backing field for IsRotatePanel; it is false unless set, which leaves edge rotation
            /// off.
            /// </summary>
            bool m_IsRotatePanel;

            /// <summary>
            /// Panel whose Orientation is switched along with the window's; may be null.
            /// </summary>
            public WrapPanel ToolRotatePanel { get; set; }

            public IEnumerable<string> ListElementNameToolTitle { get; set; }

            public FrameworkElement MiniToolBarControlPattern { get; set; }

            // Model base
            public Object MiniToolBarViewModelPattern { get; set; }

            public Object MiniToolBarViewModelSourceControl { get; set; }

            public bool IsRotatePanel
            {
                get { return m_IsRotatePanel; }
                set { m_IsRotatePanel = value; }
            }
        }
        #endregion
    }
}
