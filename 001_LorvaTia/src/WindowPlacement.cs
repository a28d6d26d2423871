/*
 * Computes and applies screen positions for WPF windows as whole-number System.Drawing rectangles.
 * GetWindowRectangle reads a window's current rectangle; CenterOnOwner, CenterOnHandle or
 * ClampToCurrentScreen move it; and ApplyRectangle writes it back. The centering methods finish by
 * clamping into the work area of the monitor that holds the rectangle's top-left corner. Most
 * methods catch every exception, log it, and then return null or leave the rectangle or window as
 * it was at the failure.
 */
using System;
using System.Drawing;
using System.Windows;

public class WindowPlacement
{
    private const string ComponentName = "WindowPosition";

    /// <summary>
    /// With a null window, or when no monitor is found, the primary monitor's work area is used;
    /// any failure is logged and gives null.
    /// </summary>
    public static Rectangle? GetWindowBounds(Window window)
    {
        try
        {
            MonitorInfo monitor = null;
            if (window != null)
            {
                monitor = DisplayDriverProbe.MonitorInfoFromWindow(WpfInterop.AsWin32Window(window).Handle, MonitorHelper.MonitorDefault.MONITOR_DEFAULTTOPRIMARY);
            }
            if (monitor == null)
            {
                monitor = new DisplayDriverProbe().GetPrimaryScreenMonitorInfo();
            }
            return monitor.GetWorkArea();
        }
        catch (Exception ex)
        {
            LogHelper.LogInfo(string.Format(Localization.ActivationMessages.aI(), Localization.ActivationMessages.ai()), ex);
            return null;
        }
    }

    /// <summary>
    /// Unlike GetWindowBounds, there is no primary-monitor fallback here. A missing monitor returns
    /// null, and CenterOnHandle supplies its own fallback.
    /// </summary>
    public static Rectangle? GetHandleBounds(IntPtr handle)
    {
        try
        {
            MonitorInfo monitor = DisplayDriverProbe.MonitorInfoFromWindow(handle);
            if (monitor == null)
            {
                return null;
            }
            return monitor.GetWorkArea();
        }
        catch (Exception ex)
        {
            LogHelper.LogInfo(string.Format(Localization.ActivationMessages.aI(), Localization.ActivationMessages.ai()), ex);
            return null;
        }
    }

    /// <summary>
    /// Has no try block, so a null window throws from GetWindowRectangle; the clamping steps catch
    /// their own errors.
    /// </summary>
    public static void ClampWindowToScreen(Window window)
    {
        Rectangle rectangle = GetWindowRectangle(window);
        ClampToCurrentScreen(ref rectangle, window.ResizeMode);
        ApplyRectangle(window, rectangle);
    }

    public static void ClampToCurrentScreen(ref Rectangle rectangle, ResizeMode resizeMode)
    {
        try
        {
            DisplayDriverProbe probe = new DisplayDriverProbe();
            MonitorInfo monitor = probe.GetPrimaryScreenMonitorInfo();
            System.Drawing.Point point = new System.Drawing.Point(rectangle.X, rectangle.Y);
            // Only the top-left corner is tested, so a rectangle spanning two monitors is clamped
            // to the one holding that corner; if no work area contains it, the primary monitor is
            // kept.
            for (int i = 0; i < probe.GetMonitorCount(); i++)
            {
                MonitorInfo candidate = probe.GetMonitorInfo(i);
                if (candidate.GetWorkArea().Contains(point))
                {
                    monitor = candidate;
                    break;
                }
            }
            Rectangle screenBounds = monitor.GetWorkArea();
            ClampToBounds(ref rectangle, resizeMode, screenBounds);
        }
        catch (Exception ex)
        {
            LogHelper.LogInfo(string.Format(Localization.ActivationMessages.aJ(), Localization.ActivationMessages.ai()), ex);
        }
    }

    /// <summary>
    /// Example: bounds (0,0,1920,1040), a resizable 400x300 rectangle at (1800,-20) and zero
    /// margins. The size stays, Y is raised to 0, and since 1800+400 exceeds 1920, X becomes 1520.
    /// Size is only reduced for resizable modes.
    /// </summary>
    public static void ClampToBounds(ref Rectangle rectangle, ResizeMode resizeMode, Rectangle bounds, int marginX = 0, int marginY = 0)
    {
        try
        {
            if (resizeMode == ResizeMode.CanResize || resizeMode == ResizeMode.CanResizeWithGrip)
            {
                rectangle.Width = Math.Min(rectangle.Width, bounds.Width);
                rectangle.Height = Math.Min(rectangle.Height, bounds.Height);
            }
            rectangle.X = Math.Max(rectangle.X, bounds.X + marginX);
            rectangle.Y = Math.Max(rectangle.Y, bounds.Y + marginY);
            // The right and bottom checks run after the left and top ones, so for a rectangle
            // larger than the bounds they decide the final position.
            if (rectangle.X + rectangle.Width > bounds.Right - marginX)
            {
                rectangle.X = bounds.Right - marginX - rectangle.Width;
            }
            if (rectangle.Y + rectangle.Height > bounds.Bottom - marginY)
            {
                rectangle.Y = bounds.Bottom - marginY - rectangle.Height;
            }
        }
        catch (Exception ex)
        {
            LogHelper.LogInfo(string.Format(Localization.ActivationMessages.aj(), Localization.ActivationMessages.ai()), ex);
        }
    }

    /// <summary>
    /// With no owner, CenterOnOwner centers on the primary monitor's work area.
    /// </summary>
    public static void ClampWindow(Window window)
    {
        ClampWindowToOwner(window, null);
    }

    public static void ClampWindowToHandle(Window window, IntPtr handle)
    {
        try
        {
            Rectangle rectangle = GetWindowRectangle(window);
            CenterOnHandle(ref rectangle, window.ResizeMode, handle);
            ApplyRectangle(window, rectangle);
        }
        catch (Exception ex)
        {
            LogHelper.LogInfo(string.Format(Localization.ActivationMessages.aK(), Localization.ActivationMessages.ai()), ex);
        }
    }

    public static void ClampWindowToOwner(Window window, Window owner)
    {
        try
        {
            Rectangle rectangle = GetWindowRectangle(window);
            CenterOnOwner(ref rectangle, window.ResizeMode, owner);
            ApplyRectangle(window, rectangle);
        }
        catch (Exception ex)
        {
            LogHelper.LogInfo(string.Format(Localization.ActivationMessages.ak(), Localization.ActivationMessages.ai()), ex);
        }
    }

    public static void CenterOnOwner(ref Rectangle rectangle, ResizeMode resizeMode, Window owner)
    {
        try
        {
            // A hidden or null owner falls back to GetWindowBounds(null), which gives the primary
            // work area. Example: an owner at (100,100) sized 800x600 and a 400x300 window give X
            // = 100 + (800-400)/2 = 300 and Y = 100 + (600-300)/2 = 250; integer division drops
            // any half pixel.
            Rectangle? bounds = (owner != null && owner.Visibility == Visibility.Visible) ? new Rectangle?(GetWindowRectangle(owner)) : GetWindowBounds(null);
            if (bounds.HasValue)
            {
                rectangle.X = bounds.Value.Left + (bounds.Value.Width - rectangle.Width) / 2;
                rectangle.Y = bounds.Value.Top + (bounds.Value.Height - rectangle.Height) / 2;
            }
            ClampToCurrentScreen(ref rectangle, resizeMode);
        }
        catch (Exception ex)
        {
            LogHelper.LogInfo(string.Format(Localization.ActivationMessages.aL(), Localization.ActivationMessages.ai()), ex);
        }
    }

    /// <summary>
    /// ActualWidth and ActualHeight are zero before layout, so the declared Width and Height are
    /// used instead; the int casts drop fractions.
    /// </summary>
    public static Rectangle GetWindowRectangle(Window window)
    {
        Rectangle rectangle = new Rectangle((int)window.Left, (int)window.Top, (int)window.ActualWidth, (int)window.ActualHeight);
        if (rectangle.Width == 0)
        {
            rectangle.Width = (int)window.Width;
        }
        if (rectangle.Height == 0)
        {
            rectangle.Height = (int)window.Height;
        }
        return rectangle;
    }

    public static void CenterOnHandle(ref Rectangle rectangle, ResizeMode resizeMode, IntPtr handle)
    {
        try
        {
            Rectangle? bounds;
            bounds = null;
            // A zero handle skips the lookup and goes straight to the primary monitor's work area.
            if (handle != IntPtr.Zero)
            {
                bounds = GetHandleBounds(handle);
            }
            if (!bounds.HasValue)
            {
                bounds = new DisplayDriverProbe().GetPrimaryScreenMonitorInfo().GetWorkArea();
            }
            rectangle.X = bounds.Value.Left + (bounds.Value.Width - rectangle.Width) / 2;
            // A window larger than the bounds gives a negative centered offset; pinning X and Y to
            // the left and top keeps them from starting before the bounds' origin.
            if (rectangle.X < bounds.Value.Left)
            {
                rectangle.X = bounds.Value.Left;
            }
            rectangle.Y = bounds.Value.Top + (bounds.Value.Height - rectangle.Height) / 2;
            if (rectangle.Y < bounds.Value.Top)
            {
                rectangle.Y = bounds.Value.Top;
            }
            ClampToCurrentScreen(ref rectangle, resizeMode);
        }
        catch (Exception ex)
        {
            LogHelper.LogInfo(string.Format(Localization.ActivationMessages.aL(), Localization.ActivationMessages.ai()), ex);
        }
    }

    public static void ApplyRectangle(Window window, Rectangle rectangle)
    {
        try
        {
            // The four setters run in order; if one throws, the earlier values stay applied and
            // the error is only logged.
            window.Left = rectangle.Left;
            window.Top = rectangle.Top;
            window.Width = rectangle.Width;
            window.Height = rectangle.Height;
        }
        catch (Exception ex)
        {
            LogHelper.LogInfo(string.Format(Localization.ActivationMessages.al(), Localization.ActivationMessages.ai()), ex);
        }
    }
}
