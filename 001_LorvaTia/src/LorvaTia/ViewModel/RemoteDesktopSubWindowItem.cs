/*
 * Creates and shows one remote desktop sub-window for a given monitor index, tied to the main
 * window's view model. Show builds the window and its view model on the UI thread and blocks the
 * calling thread until that work signals completion, so SubWindow and DataContext are set when it
 * returns. IsReady reports whether a view model exists. Close tears a shown window down on the UI
 * thread and clears both references.
 */
using RemoteDesktopWindowViewModel = LorvaTia.ViewModel.RemoteDesktopWindowVM;
using System;
using System.Threading;
using GalroLio.Common;
using System.Reflection;

namespace LorvaTia.ViewModel
{
    [Obfuscation]
    public class RemoteDesktopSubWindowItem
    {
        RemoteDesktopSubWindow m_subWindow;
        public RemoteDesktopSubWindow SubWindow
        {
            get { return m_subWindow; }
        }

        RemoteDesktopSubWindowVM m_dataContext;
        public RemoteDesktopSubWindowVM DataContext
        {
            get { return m_dataContext; }
        }


        ManualResetEvent m_asyncOperationCompletedEvent;
        public void Show(int monitorIndex, RemoteDesktopWindowViewModel mainWindow)
        {
            // A fresh event is made on each call. The UI work sets it at its end, and the calling
            // thread waits on it below and then closes it.
            m_asyncOperationCompletedEvent = new ManualResetEvent(false);
            WpfInterop.InvokeOnUiThread(() =>
            {
                m_subWindow = new RemoteDesktopSubWindow();
                // The window creates its own view model, and the cast requires it to be a
                // RemoteDesktopSubWindowVM.
                m_dataContext = (RemoteDesktopSubWindowVM)m_subWindow.DataContext;
                m_dataContext.Init(monitorIndex, mainWindow);
                m_dataContext.SetSourceConfig();
                m_dataContext.RestoreWindowLocationOnStart(
                    m_subWindow,
                    WpfInterop.AsWin32Window(mainWindow.GetOwnerWindow()).Handle);
                m_subWindow.Show();

                //windows loads without canvas, if we use fullscreen mode
                if (RaConfig.Instance.ClientConfig.FullScreenMode)
                {
                    IntPtr mainMonitor = MonitorHelper.MonitorFromWindow(
                        WpfInterop.AsWin32Window(mainWindow.GetOwnerWindow()).Handle,
                        MonitorDefault.DefaultToPrimary);
                    IntPtr subMonitor = MonitorHelper.MonitorFromWindow(m_dataContext.Handle, MonitorDefault.DefaultToPrimary);
                    // Full-screen mode is switched on only when the sub-window sits on a different
                    // monitor from the main window. On the same monitor the sub-window stays
                    // windowed.
                    if (!mainMonitor.Equals(subMonitor))
                    {
                        m_dataContext.SetFullScreenMode(true);
                    }
                }
                m_asyncOperationCompletedEvent.Set();
            });
            m_asyncOperationCompletedEvent.WaitOne();
            m_asyncOperationCompletedEvent.Close();
        }

        public bool IsReady
        {
            get { return m_dataContext != null; }
        }

        public void Close()
        {
            if (m_subWindow == null)
                return;

            // A window that exists but whose view model does not report it as shown is left open,
            // and its references are kept.
            if (!m_dataContext.Shown)
                return;

            WpfInterop.InvokeOnUiThread(() =>
            {
                m_subWindow.Close();
                // Clearing both references makes IsReady false again and turns a later Close into
                // a no-op.
                m_subWindow = null;
                m_dataContext = null;
            });
        }
    }
}
