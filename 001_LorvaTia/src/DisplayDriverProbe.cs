using System;
using System.Runtime.InteropServices;

/// <summary>Work area and DPI scale of a monitor (device pixels).</summary>
public class MonitorInfo
{
    public MonitorHelper.RECT rcWork;
    public double dpiScaleX = 1.0;
    public double dpiScaleY = 1.0;

    public System.Drawing.Rectangle GetWorkArea()
    {
        return System.Drawing.Rectangle.FromLTRB(rcWork.left, rcWork.top, rcWork.right, rcWork.bottom);
    }

    public double DpiScaleX { get { return dpiScaleX; } }
    public double DpiScaleY { get { return dpiScaleY; } }
}

/// <summary>Monitor lookups of the window-placement code (user32/shcore).</summary>
public class DisplayDriverProbe
{
    /// <summary>The monitor of a window, or null when Windows finds none (see GetLastWin32Error).</summary>
    public static MonitorInfo MonitorInfoFromWindow(IntPtr hwnd, MonitorHelper.MonitorDefault flags)
    {
        return Read(MonitorHelper.MonitorFromWindow(hwnd, flags));
    }

    /// <summary>The monitors Windows reports.</summary>
    public int GetMonitorCount()
    {
        return System.Windows.Forms.Screen.AllScreens.Length;
    }

    public MonitorInfo GetPrimaryScreenMonitorInfo()
    {
        return Read(MonitorHelper.MonitorFromPoint(new MonitorHelper.POINT(), MonitorHelper.MonitorDefault.MONITOR_DEFAULTTOPRIMARY));
    }

    /// <summary>The monitor of a window, or null.</summary>
    public static MonitorInfo MonitorInfoFromWindow(IntPtr hwnd)
    {
        return MonitorInfoFromWindow(hwnd, MonitorHelper.MonitorDefault.MONITOR_DEFAULTTONULL);
    }

    /// <summary>The monitor at this index of the screens Windows reports.</summary>
    public MonitorInfo GetMonitorInfo(int index)
    {
        var bounds = System.Windows.Forms.Screen.AllScreens[index].Bounds;
        return Read(MonitorHelper.MonitorFromPoint(new MonitorHelper.POINT { x = bounds.Left, y = bounds.Top }, MonitorHelper.MonitorDefault.MONITOR_DEFAULTTONEAREST));
    }

    public MonitorInfo GetPrimaryMonitorInfo()
    {
        return GetPrimaryScreenMonitorInfo();
    }

    private static MonitorInfo Read(IntPtr monitor)
    {
        if (monitor == IntPtr.Zero) return null;
        var info = new MonitorHelper.MONITORINFO { cbSize = Marshal.SizeOf(typeof(MonitorHelper.MONITORINFO)) };
        if (!MonitorHelper.GetMonitorInfo(monitor, ref info)) return null;
        var result = new MonitorInfo { rcWork = info.rcWork };
        try
        {
            uint dpiX, dpiY;
            if (MonitorHelper.GetDpiForMonitor(monitor, 0, out dpiX, out dpiY) == 0)
            {
                result.dpiScaleX = dpiX / 96.0;
                result.dpiScaleY = dpiY / 96.0;
            }
        }
        catch (Exception)
        {
            // Before Windows 8.1 there is no per-monitor DPI: scale 1.
        }
        return result;
    }
}

public static class MonitorHelper
{
    public enum MonitorDefault : uint
    {
        MONITOR_DEFAULTTONULL = 0,
        MONITOR_DEFAULTTOPRIMARY = 1,
        MONITOR_DEFAULTTONEAREST = 2
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT { public int left, top, right, bottom; }

    [StructLayout(LayoutKind.Sequential)]
    public struct POINT { public int x, y; }

    [StructLayout(LayoutKind.Sequential)]
    public struct MONITORINFO { public int cbSize; public RECT rcMonitor; public RECT rcWork; public uint dwFlags; }

    [DllImport("user32.dll", SetLastError = true)]
    public static extern IntPtr MonitorFromWindow(IntPtr hwnd, MonitorDefault dwFlags);

    public static IntPtr MonitorFromWindow(IntPtr hwnd, GalroLio.Common.MonitorDefault flags)
    {
        return MonitorFromWindow(hwnd, (MonitorDefault)flags);
    }

    [DllImport("user32.dll", SetLastError = true)]
    public static extern IntPtr MonitorFromPoint(POINT pt, MonitorDefault dwFlags);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

    [DllImport("shcore.dll")]
    public static extern int GetDpiForMonitor(IntPtr hMonitor, int dpiType, out uint dpiX, out uint dpiY);
}

/// <summary>The mouse cursor's screen position (device pixels).</summary>
public static class CursorPosition
{
    public static System.Drawing.Point GetCursorPosition()
    {
        return System.Windows.Forms.Cursor.Position;
    }
}

namespace GalroLio.Common
{
    /// <summary>MonitorFromWindow's fallbacks under the session code's names.</summary>
    public enum MonitorDefault : uint { DefaultToNull, DefaultToPrimary, DefaultToNearest }
}
