// Stand-in for the window, monitor, cursor, docking and clipboard wrappers of the maker's Windows API
// library (GalroLio.WinApi): only the members the client calls, answered from what .NET offers
// (WinForms screens, the WPF clipboard); docking to screen edges is not done.
using System;
using System.Drawing;
using System.Windows;

namespace GalroLio.WinApi
{
    /// <summary>A monitor: its working area and bounds in pixels, and its DPI scale.</summary>
    public class MonitorInfo
    {
        public Rectangle WorkingArea { get; set; }
        public Rectangle Bounds { get; set; }
        public double DpiX { get; set; } = 1.0;
        public double DpiY { get; set; } = 1.0;

        public Rectangle GetFullArea() => Bounds;
    }

    public class WindowHelper
    {
        /// <summary>The monitor of a window; this stand-in knows only the primary screen.</summary>
        public static MonitorInfo MonitorInfoFromWindow(IntPtr handle, NativeMethods.MonitorOptions options)
        {
            return new WindowHelper().CreateMonitorInfo();
        }

        /// <summary>The primary monitor.</summary>
        public MonitorInfo CreateMonitorInfo()
        {
            var screen = System.Windows.Forms.Screen.PrimaryScreen;
            return new MonitorInfo { WorkingArea = screen.WorkingArea, Bounds = screen.Bounds };
        }
    }

    public static class CursorHelper
    {
        /// <summary>The cursor position in screen pixels, given the point the window reported.</summary>
        public static System.Windows.Point GetCursorPos(System.Windows.Point reported) => reported;
    }

    /// <summary>Docks a window to screen edges, corners and other windows while it is dragged.</summary>
    public class DockWindow
    {
        private readonly Window m_window;

        public DockWindow(Window window)
        {
            m_window = window;
        }

        public bool EnabledCornerDocking { get; set; }
        public bool EnabledEdgeDocking { get; set; }
        public bool EnabledScreenDocking { get; set; }
        public bool EnabledWindowDocking { get; set; }

        /// <summary>A drag starts at this screen point (no window is moved here).</summary>
        public void MoveStartPoint(System.Windows.Point point)
        {
        }
    }

    public static class ClipboardManager
    {
        public static void Copy(string text) => Clipboard.SetText(text ?? string.Empty);
    }

    public static class WinApiClipboard
    {
        public static void SetText(string text) => ClipboardManager.Copy(text);
    }
}
