using System;
using System.Diagnostics;

namespace GalroLio.CommonHelpers.SystemInfo
{
    /// <summary>
    /// Texts for the environment report of a problem report.
    /// </summary>
    public static class ReportFormatting
    {
        private static readonly string[] SizeUnits = { "B", "KB", "MB", "GB", "TB" };

        public static string FormatStorageSizeString(this ulong size)
        {
            double value = size;
            var unit = 0;
            while (value >= 1024 && unit < SizeUnits.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return string.Format("{0:0.##} {1}", value, SizeUnits[unit]);
        }

        public static string FormatTimeSpanString(this TimeSpan span)
        {
            return string.Format("{0}d {1:00}:{2:00}:{3:00}", span.Days, span.Hours, span.Minutes, span.Seconds);
        }

        public static string FormatReportString(this FileVersionInfo info)
        {
            return string.Format("{0} ({1})", info.FileVersion, info.ProductVersion);
        }
    }
}
