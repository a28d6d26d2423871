using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace GalroLio.Tests.Client
{
    /// <summary>
    /// The session window's monitors menu, run in this process from the built LorvaTia.exe (the
    /// classes of this path that touch no WPF type).
    /// </summary>
    public class SessionWindowTests
    {
        private static Assembly Client()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var configuration = dir.Parent.Name;
            while (!Directory.Exists(Path.Combine(dir.FullName, "001_LorvaTia"))) dir = dir.Parent;
            return Assembly.LoadFrom(Path.Combine(dir.FullName, "001_LorvaTia", "bin", configuration, "net48", "LorvaTia.exe"));
        }

        /// <summary>
        /// The monitors menu of a partner with two monitors shown in separate windows: both monitors are
        /// checked, both layouts are offered with the active one checked, and the title names it.
        /// </summary>
        [Fact]
        public void MonitorsMenuForSeparateWindows()
        {
            var create = Client().GetType("LorvaTia.MonitorsList").GetMethod("Create");
            var configType = create.GetParameters()[0].ParameterType;
            var modeType = configType.GetProperty("MultiMonitorMode").PropertyType;
            var config = Activator.CreateInstance(configType);
            configType.GetProperty("MonitorsCount").SetValue(config, 2);
            configType.GetProperty("MultiMonitorMode").SetValue(config, Enum.Parse(modeType, "ShowEveryMonitorInSeparateWindow"));
            configType.GetMethod("SelectAllMonitors").Invoke(config, null);

            var args = new object[] { config, false, true, false, null, null };
            var list = ((IEnumerable)create.Invoke(null, args)).Cast<object>().ToList();

            Func<object, string, object> get = (item, name) => item.GetType().GetProperty(name).GetValue(item);
            Assert.Equal(new object[] { true, true }, list.Take(2).Select(item => get(item, "IsChecked")));
            Assert.Null(list[2]);
            Assert.Equal(new object[] { false, true }, list.Skip(3).Select(item => get(item, "IsChecked")));
            Assert.Equal("Multiple monitors in separate windows", args[5]);
        }
    }
}
