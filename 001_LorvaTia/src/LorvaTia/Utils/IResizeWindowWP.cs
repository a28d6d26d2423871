using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace LorvaTia.Utils
{
    /// <summary>A window that reports its native resizing and moving (WM_WINDOWPOSCHANGING) before WPF does.</summary>
    public interface IResizeWindowWP
    {
        event Action<object, WINDOWPOS> ResizingWP;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPOS
    {
        public IntPtr hwnd;
        public IntPtr hwndInsertAfter;
        public int x;
        public int y;
        public int cx;
        public int cy;
        public uint flags;
    }

    /// <summary>A window whose size follows its orientation (Helper.CreateShadow sizes its shadow by the actual size).</summary>
    public interface IWindowOrientation
    {
        Orientation Orientation { get; }
    }
}
