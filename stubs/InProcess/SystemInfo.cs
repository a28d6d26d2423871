// Stand-in for the maker's WMI system probes (GalroLio.CommonHelpers.SystemInfo): the members the
// code calls, filled from .NET's own environment and drive information instead of WMI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GalroLio.CommonHelpers.SystemInfo
{
    public class SystemOsInfo
    {
        public SystemOsInfo(bool load)
        {
            if (!load)
                return;
            Caption = Environment.OSVersion.VersionString;
            var boot = DateTime.Now.AddMilliseconds(-(Environment.TickCount & int.MaxValue));
            LastBootUpTime = boot.ToString("yyyyMMddHHmmss.ffffff") +
                             ((int)TimeZoneInfo.Local.GetUtcOffset(boot).TotalMinutes).ToString("+000;-000");
        }

        public string Caption { get; private set; }

        /// <summary>WMI DMTF date-time text.</summary>
        public string LastBootUpTime { get; private set; }

        /// <summary>Not probed by this stand-in.</summary>
        public ulong TotalPhysicalMemory { get; private set; }

        public ulong TotalVirtualMemory { get; private set; }

        public ulong FreePhysicalMemory { get; private set; }
    }

    public class SystemProcessorsInfo
    {
        public string Model { get; set; }
        public string Family { get; set; }

        public static List<SystemProcessorsInfo> GetList()
        {
            return new List<SystemProcessorsInfo>
            {
                new SystemProcessorsInfo
                {
                    Model = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER"),
                    Family = Environment.Is64BitOperatingSystem ? "x64" : "x86"
                }
            };
        }
    }

    public class DiskDriveInfo
    {
        public string Name { get; set; }
        public long TotalSize { get; set; }
        public long FreeSpace { get; set; }

        public string GetReportString()
        {
            return string.Format("{0}: {1} free of {2} bytes", Name, FreeSpace, TotalSize);
        }

        public static IEnumerable<DiskDriveInfo> GetDrives(out long totalSize, out long totalFreeSpace)
        {
            var drives = DriveInfo.GetDrives().Where(d => d.IsReady && d.DriveType == DriveType.Fixed)
                .Select(d => new DiskDriveInfo { Name = d.Name, TotalSize = d.TotalSize, FreeSpace = d.TotalFreeSpace })
                .ToList();
            totalSize = drives.Sum(d => d.TotalSize);
            totalFreeSpace = drives.Sum(d => d.FreeSpace);
            return drives;
        }
    }

    /// <summary>Antivirus products from the Security Center; none is registered here.</summary>
    public class WmiAntivirusInfo
    {
        public string DisplayName { get; set; }
        public string ProductState { get; set; }

        public string GetReportString()
        {
            return string.Format("{0} ({1})", DisplayName, ProductState);
        }

        public static List<WmiAntivirusInfo> GetList(bool includeDisabled)
        {
            return new List<WmiAntivirusInfo>();
        }
    }
}
