using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

/// <summary>
/// Docking of an auto-hide window (AutoExpandPanel) to an edge of the screen's work area. The
/// window given in LayoutState.HostWindow docks to an edge when a drag by the panel brings it
/// within LayoutState.Scale of that edge, and undocks (Center) when dragged away. Once docked and
/// not pinned, it slides out of the way (SlideOutPanelController over LayoutState.Anchor) when it
/// loses focus or the mouse leaves it, and slides back when it is activated again.
/// </summary>
public class DockHost : IDisposable
{
    private readonly LayoutState m_state;
    private readonly WindowBoundsAdapter m_bounds;
    private readonly SlideOutPanelController m_slideOut;
    private System.Drawing.Point? m_dragOrigin;
    private bool m_focused;

    public event EventHandler PlacementModeChanged;
    public event Action<object, PlacementMode> EdgeShowChanged;

    public DockHost(LayoutState state)
    {
        m_state = state;
        m_bounds = new WindowBoundsAdapter(state.HostWindow, state.Bounds);
        m_slideOut = new SlideOutPanelController(this, state.HostWindow, state.Anchor, state.Elements, state.Scale);
        state.HostWindow.LocationChanged += OnLocationChanged;
    }

    /// <summary>Docking is on (LayoutState.IsSelected).</summary>
    public bool IsEnabled { get { return m_state.IsSelected; } }

    public bool IsCollapsed { get { return m_slideOut.IsCollapsed(); } }

    public bool IsPinned { get { return m_state.IsPinned; } }

    public bool IsVertical { get; private set; }

    public PlacementMode Placement { get; private set; } = PlacementMode.Center;

    /// <summary>A pinned panel stays expanded; unpinning lets it slide out again unless it has the focus.</summary>
    public void SetIsPinned(bool value)
    {
        m_state.IsPinned = value;
        if (value)
        {
            if (IsCollapsed) m_slideOut.SetCollapseOnLeave(true);
            m_slideOut.SetEnabled(true);
        }
        else
        {
            m_slideOut.SetEnabled(false);
            m_slideOut.SetCollapseOnLeave(m_focused);
        }
    }

    /// <summary>The focused panel stays expanded; losing the focus slides a docked panel out.</summary>
    public void SetFocus(bool focused)
    {
        m_focused = focused;
        m_slideOut.SetCollapseOnLeave(focused);
    }

    public void SetOrientation(bool vertical)
    {
        IsVertical = vertical;
    }

    /// <summary>A drag by the panel starts at this screen point; docking follows the window until the button is released.</summary>
    public void SetDockPointsAllOriggins(System.Drawing.Point origin)
    {
        m_dragOrigin = origin;
    }

    /// <summary>Docks the restored window where it stands (the point lies just inside its top-left corner).</summary>
    public void SetInitialPlacementAbsolute(System.Drawing.Point point, bool isPinned)
    {
        var window = m_state.HostWindow;
        SetPlacement(PlacementAt(new Rect(point.X, point.Y, Math.Max(0, window.ActualWidth - 10), Math.Max(0, window.ActualHeight - 10))));
        SetIsPinned(isPinned);
    }

    /// <summary>Takes the panel off its edge: expanded and centred (free).</summary>
    public void UndockWindow()
    {
        if (IsCollapsed) m_slideOut.SetCollapseOnLeave(true);
        SetPlacement(PlacementMode.Center);
    }

    /// <summary>The mouse is over a collapsed panel's edge strip: activate it, which expands it.</summary>
    public void CheckActivate()
    {
        if (IsCollapsed && !m_slideOut.IsKeepCloseRequested() && !m_slideOut.IsBusy())
            m_bounds.Activate();
    }

    /// <summary>
    /// Called by SlideOutPanelController: Absolute while it animates (the window stays put), the
    /// docked edge after a collapse (the window is pushed against that edge).
    /// </summary>
    public void ExpandToPlacement(PlacementMode mode)
    {
        var window = m_state.HostWindow;
        var area = SystemParameters.WorkArea;
        switch (mode)
        {
            case PlacementMode.Left: window.Left = area.Left; break;
            case PlacementMode.Top: window.Top = area.Top; break;
            case PlacementMode.Right: window.Left = area.Right - window.ActualWidth; break;
            case PlacementMode.Bottom: window.Top = area.Bottom - window.ActualHeight; break;
        }
    }

    public void Dispose()
    {
        m_state.HostWindow.LocationChanged -= OnLocationChanged;
    }

    private void OnLocationChanged(object sender, EventArgs e)
    {
        if (m_dragOrigin == null || !IsEnabled) return;
        var window = m_state.HostWindow;
        SetPlacement(PlacementAt(new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight)));
        if (Mouse.LeftButton != MouseButtonState.Pressed)
            m_dragOrigin = null;
    }

    private PlacementMode PlacementAt(Rect window)
    {
        var area = SystemParameters.WorkArea;
        double edge = m_state.Scale;
        if (window.Left <= area.Left + edge) return PlacementMode.Left;
        if (window.Right >= area.Right - edge) return PlacementMode.Right;
        if (window.Top <= area.Top + edge) return PlacementMode.Top;
        if (window.Bottom >= area.Bottom - edge) return PlacementMode.Bottom;
        return PlacementMode.Center;
    }

    private void SetPlacement(PlacementMode placement)
    {
        if (placement == Placement) return;
        Placement = placement;
        m_slideOut.SetPrimaryPlacement(placement);
        m_slideOut.SetCurrentPlacement(placement);
        PlacementModeChanged?.Invoke(this, EventArgs.Empty);
        EdgeShowChanged?.Invoke(this, placement);
    }
}
