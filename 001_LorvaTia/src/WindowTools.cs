/// <summary>
/// Static helpers for WPF windows: a right-to-left text window, a resizability check, delayed text
/// selection, a modifier-key test, and Win32 interop for reading and writing extended window
/// styles. The right-to-left window needs the native handle, so its style change waits for Loaded.
/// It then goes through SetWindowLongPtrChecked, which picks the 32-bit or 64-bit Win32 setter and
/// turns failures into exceptions.
/// </summary>
public class WindowTools
{
    private const string ClsName = "Helper";

    public static void ShowHelperWindow()
    {
        // A fixed 400×400 window whose only content is a wrapping right-to-left text block.
        var window = new System.Windows.Window {Width = 400, Height = 400};
        var panel = new System.Windows.Controls.TextBlock
        {
            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
            VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
            Text = LorvaTia.Properties.Resources.wincmdText,
            FlowDirection = System.Windows.FlowDirection.RightToLeft,
            TextWrapping = System.Windows.TextWrapping.Wrap
        };

        window.Content = panel;

        // Done in Loaded, by which point the window has the native handle that WindowInteropHelper
        // reads.
        window.Loaded += new System.Windows.RoutedEventHandler((sender, e) =>
        {
            System.Windows.Window s = (sender as System.Windows.Window);

            System.Windows.Interop.WindowInteropHelper wndHelper = new System.Windows.Interop.WindowInteropHelper(s);

            // The current extended style is read from GWL_EXSTYLE, and the right-to-left flags
            // are added to it before it is written back to GWL_EXSTYLE.
            int exStyle = (int)NativeMethods.GetWindowLong(wndHelper.Handle, (int)WindowLongIndex.GWL_EXSTYLE);

            NativeMethods.SetWindowLongPtrChecked(wndHelper.Handle, (int)WindowLongIndex.GWL_EXSTYLE, (System.IntPtr)(exStyle | (int)(ExtendedWindowStyles.WS_EX_RTLREADING | ExtendedWindowStyles.WS_EX_RIGHT)));
        });

        window.Show();
    }

    public static bool IsResizableWindow(System.Windows.Window wnd)
    {
        // A window counts as resizable only if it implements IResizeWindowWP.
        return wnd is LorvaTia.Utils.IResizeWindowWP;
    }

    public static void SelectTextAfterDelay(System.Windows.Controls.TextBox textBox)
    {
        // A 100 ms sleep runs on a thread pool thread, then SelectAll is scheduled back on the
        // calling context's scheduler. This must therefore be called from the UI thread;
        // FromCurrentSynchronizationContext throws if there is no current context.
        var taskfinishedOnUiThread =
            System.Threading.Tasks.Task.Factory.StartNew(Delay, System.Threading.CancellationToken.None,
                System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default);
        var uiScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();

        taskfinishedOnUiThread.ContinueWith(task => { textBox.SelectAll(); },
            System.Threading.CancellationToken.None, System.Threading.Tasks.TaskContinuationOptions.None, uiScheduler);
    }

    /// <summary>
    /// True when Control, Shift or both are held, regardless of other modifiers.
    /// </summary>
    public static bool IsCtrlOrShiftPressed()
    {
        if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control)
        {
            return true;
        }

        if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) == System.Windows.Input.ModifierKeys.Shift)
        {
            return true;
        }

        return false;
    }

    [System.Flags]
    public enum ExtendedWindowStyles
    {
        WS_EX_TOOLWINDOW = 0x00000080,
        WS_EX_RTLREADING = 0x00002000,
        WS_EX_RIGHT = 0x00001000
    }

    public enum WindowLongIndex
    {
        GWL_EXSTYLE = (-20),
    }

    public static class NativeMethods
    {
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern System.IntPtr GetWindowLong(System.IntPtr hWnd, int nIndex);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "SetLastError")]
        public static extern void SetLastError(int dwErrCode);

        public static System.IntPtr SetWindowLongPtrChecked(System.IntPtr hWnd, int nIndex, System.IntPtr dwNewLong)
        {
            // The last error is cleared first because zero is also a valid previous value. Only a
            // zero result with a nonzero error code counts as failure and raises Win32Exception.
            int errNo = 0;
            var intPtr = System.IntPtr.Zero;
            SetLastError(errNo);

            // In a 32-bit process user32 does not export SetWindowLongPtr, so the 32-bit
            // SetWindowLong is used with the value narrowed to an int.
            if (System.IntPtr.Size == 4)
            {
                // use SetWindowLong
                var tempResult = SetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));
                errNo = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                intPtr = new System.IntPtr(tempResult);
            }
            else
            {
                // use SetWindowLongPtr
                intPtr = SetWindowLongPtr(hWnd, nIndex, dwNewLong);
                errNo = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
            }

            if ((intPtr == System.IntPtr.Zero) && (errNo != 0))
            {
                throw new System.ComponentModel.Win32Exception(errNo);
            }
            // Returns the previous value of the window long.
            return intPtr;
        }

        private static int IntPtrToInt32(System.IntPtr intPtr)
        {
            // Keeps the low 32 bits; in a 32-bit process the pointer already fits.
            return (int)intPtr.ToInt64();
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        static extern System.IntPtr SetWindowLongPtr(System.IntPtr hWnd, int nIndex, System.IntPtr dwNewLong);

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        static extern int SetWindowLong(System.IntPtr hWnd, int nIndex, int dwNewLong);
    }

    private static void Delay()
    {
        // Blocks the calling thread pool thread for 100 ms; here it is only ever run on the thread
        // pool, never on the UI thread.
        System.Threading.Thread.Sleep(100);
    }
}
