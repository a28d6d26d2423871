using System;
using System.IO;
using System.Reflection;
using GalroLio.Common;
using Xunit;

namespace GalroLio.Tests.Client
{
    /// <summary>The client's connection-state texts (StateTextProvider in LorvaTia.exe, no WPF type).</summary>
    public class StateTextTests
    {
        private static string DetailedStateText(SioState state)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var configuration = dir.Parent.Name;
            while (!Directory.Exists(Path.Combine(dir.FullName, "001_LorvaTia"))) dir = dir.Parent;
            var exe = Assembly.LoadFrom(Path.Combine(dir.FullName, "001_LorvaTia", "bin", configuration, "net48", "LorvaTia.exe"));
            var provider = exe.GetType("StateTextProvider", true);
            return (string)provider.GetMethod("GetDetailedStateText").Invoke(null, new object[] { state });
        }

        [Fact]
        public void DetailedStateTextNamesTheProductAndFallsBackToTheStateName()
        {
            Assert.Equal("State client unattended access remote started " + RaConfigStatic.ProductDisplayName,
                DetailedStateText(SioState.UnattendedAccessRemoteStarted));
            Assert.Equal("Idle", DetailedStateText(SioState.Idle));
        }
    }
}
