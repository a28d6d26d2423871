// Stands in for the maker's desktop and Explorer wrappers (GalroLio.WinApi: desktop icon layout,
// auto-arrange state, shell refresh, selecting items in an Explorer window) that place files pasted
// from a partner. Plain: icon positions are kept in this process; selecting in Explorer opens
// Explorer on the first item where there is one.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace GalroLio.WinApi
{
    public static class DesktopIconTypes
    {
        public struct IconPosition
        {
            public int X;
            public int Y;
        }

        public struct IconBounds
        {
            public int Left, Top, Right, Bottom;
        }
    }

    public static class DesktopIconState
    {
        /// <summary>Where the first placed icon goes (the last click on the desktop); false when unknown.</summary>
        public static bool GetIconFirstPosition(out DesktopIconTypes.IconPosition position)
        {
            position = default(DesktopIconTypes.IconPosition);
            return false;
        }

        public static void OpenSysTray()
        {
        }
    }

    public static class ShellRefresher
    {
        public static void Refresh()
        {
        }
    }

    public class IconLayoutManager
    {
        private static readonly Dictionary<string, DesktopIconTypes.IconPosition> s_positions = new Dictionary<string, DesktopIconTypes.IconPosition>();
        private const int IconWidth = 80, IconHeight = 90;

        public DesktopIconTypes.IconBounds GetBounds(int index) => new DesktopIconTypes.IconBounds { Right = IconWidth, Bottom = IconHeight };

        public DesktopIconTypes.IconBounds GetBounds(string name)
        {
            s_positions.TryGetValue(name, out var p);
            return new DesktopIconTypes.IconBounds { Left = p.X, Top = p.Y, Right = p.X + IconWidth, Bottom = p.Y + IconHeight };
        }

        public void SetItemPosition(string name, DesktopIconTypes.IconPosition position) => s_positions[name] = position;

        public void SelectItems(List<string> names, bool deselectOthers)
        {
        }
    }

    public static class WinApiExplorer
    {
        public static bool DesktopIconsAutoArrangeIsSet() => true;

        public static void SetExplorerSelectedItems(List<string> fullNames)
        {
            if (fullNames.Count > 0 && Environment.OSVersion.Platform == PlatformID.Win32NT && File.Exists(fullNames[0]) | Directory.Exists(fullNames[0]))
                Process.Start("explorer.exe", "/select,\"" + fullNames[0] + "\"");
        }
    }
}
