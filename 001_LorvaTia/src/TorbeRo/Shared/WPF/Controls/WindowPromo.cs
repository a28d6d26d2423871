/*
 * A WPF window that, once loaded, hooks its own Win32 message handling and gives keyboard focus
 * back to ParentWindow when it gains focus or opens a popup menu, but only while that parent is
 * loaded, visible and not minimized. The hook is added on Loaded and removed on Closed; both steps
 * share the _hook field. It also swallows Alt+Space.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace TorbeRo.Shared.WPF.Controls
{
    [Obfuscation]
    class WindowPromo : Window
    {
        private const int WM_SETFOCUS = 0x0007;
        private const int WM_INITMENUPOPUP = 0x0117;

        public Window ParentWindow { get; set; }

        public WindowPromo()
        {
            // The HwndSource only exists once the window has a native handle, so the hook waits
            // for Loaded.
            this.Loaded += (s, e) => WireUpWndProc();
            this.Closed += (s, e) => RemoveWndProc();
        }

        private HwndSourceHook _hook;
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // While Alt is held, WPF reports the key in SystemKey rather than Key. Modifiers must
            // equal Alt exactly, so Alt+Shift+Space is not caught.
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.Space)
            {
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }


        private void WireUpWndProc()
        {
            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                // Kept in a field so RemoveWndProc removes the same delegate that was added.
                _hook = new HwndSourceHook(WndProc);
                source.AddHook(_hook);
            }
        }

        private void RemoveWndProc()
        {
            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.RemoveHook(_hook);
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam,
                                   ref Boolean handled)
        {
            IntPtr retInt = IntPtr.Zero;

            switch (msg)
            {
                case WM_SETFOCUS:
                    if (ParentWindow != null && ParentWindow.IsLoaded &&
                        ParentWindow.Visibility == Visibility.Visible &&
                        ParentWindow.WindowState != WindowState.Minimized)
                    {
                        // The 300 ms continuation is not bound to the UI thread, so the Focus call
                        // is routed through WpfInterop.InvokeOnUiThread.
                        Task.Delay(300).ContinueWith(t => WpfInterop.InvokeOnUiThread(new Action(() =>
                        {
                            ParentWindow.Focus();
                        })));
                    }
                    break;

                case WM_INITMENUPOPUP:
                    // For a popup menu, focus moves at once with no delay.
                    if (ParentWindow != null && ParentWindow.IsLoaded &&
                        ParentWindow.Visibility == Visibility.Visible &&
                        ParentWindow.WindowState != WindowState.Minimized)
                        ParentWindow.Focus();
                    break;
            }

            // handled is never set, so every message still goes on to WPF's normal processing.
            return retInt;
        }
    }
}
