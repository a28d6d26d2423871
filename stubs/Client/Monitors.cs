// Stands in for the monitor probes of the maker's libraries (GalroLio.Common.DisplayDriverProbe,
// MonitorHelper: Win32 MonitorFromWindow). Plain: no display is probed; every window is on one
// monitor (handle 1) and the driver reports no monitors of its own.
using System;

namespace GalroLio.Common
{
    public enum MonitorDefault { DefaultToNull, DefaultToPrimary, DefaultToNearest }

    public static class MonitorHelper
    {
        public static IntPtr MonitorFromWindow(IntPtr hwnd, MonitorDefault flags) => new IntPtr(1);
    }

    public class DisplayDriverProbe
    {
        public int GetMonitorCount() => 0;
    }
}
