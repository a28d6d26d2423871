/*
 * Code-behind for a video player window that passes almost all window, mouse and keyboard events
 * to its view model, which it takes from the DataContext set during InitializeComponent. On
 * construction the window gets a new Guid and registers under it with VideoPlayerRegistry. Closing
 * unregisters it before the view model's own closing logic runs. The keyboard handler turns
 * shortcuts into view model calls and coordinates full-screen switching with the toolbox
 * animations. The right-click handler shows the personalization menu only outside the image area.
 */
namespace LorvaTia
{
    using System.Reflection;

    [Obfuscation]
    public partial class VideoPlayerWindow
    {
        private const string ClsName = "VideoPlayerWindow";

        /// <summary>
        /// Cast from DataContext after InitializeComponent, so it is set only if the XAML supplies
        /// a VideoPlayerWindowVM.
        /// </summary>
        private readonly LorvaTia.ViewModel.VideoPlayerWindowVM m_dataContext;

        private readonly System.Guid m_windowId;

        /// <summary>
        /// Set by the image's enter and leave handlers so that a right click over the image does
        /// not open the personalization menu.
        /// </summary>
        private bool m_mouseIsInImageArea;


        public VideoPlayerWindow(string videoFileName)
        {
            try
            {
                this.InitializeComponent();

                this.m_windowId = System.Guid.NewGuid();

                VideoPlayerRegistry.GetInstance().Register(this.m_windowId, this);

                this.m_dataContext = (LorvaTia.ViewModel.VideoPlayerWindowVM) this.DataContext;

                // The constructor runs before the Loaded event, so the view model has the file
                // name by the time OnLoaded is called.
                this.m_dataContext.PredefinedVideoFileName = videoFileName;
            }
            catch (System.Exception e)
            {
                LogHelper.LogInfo(string.Format("{0}.Ctor", ClsName), e);
            }
        }

        private void VideoPlayerWindow_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.m_dataContext.OnLoaded(sender, e);
        }

        private void VideoPlayerWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Removing the entry here means VideoPlayerRegistry.CloseAll no longer reaches this
            // window once it starts closing.
            VideoPlayerRegistry.GetInstance().Unregister(this.m_windowId);

            this.m_dataContext.Closing(sender, e);
        }

        private void VideoPlayerWindow_OnClosed(object sender, System.EventArgs e)
        {
            this.m_dataContext.Closed(sender, e);
        }

        private void VideoPlayerWindow_OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.m_dataContext.AnimationToolBox(e);
        }

        private void VideoPlayerWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Space toggles play/pause; in full screen it also replays the toolbox animation.
            bool l_tryToHandled = e.Key == System.Windows.Input.Key.Space;

            // Ctrl+Enter arrives in Key, but Alt+Enter arrives as a system key, so it is read from
            // SystemKey. Either combination counts as the full-screen toggle.
            bool l_FullScreenHotkeyPressed = e.Key == System.Windows.Input.Key.Return &&
                                             (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) ==
                                             System.Windows.Input.ModifierKeys.Control ||
                                             e.SystemKey == System.Windows.Input.Key.Return &&
                                             (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Alt) ==
                                             System.Windows.Input.ModifierKeys.Alt;

            // Computed before any mode change, so the same Ctrl+Enter that enters full screen
            // below is not also read as leaving it.
            bool l_escapeFromFullScreen = this.m_dataContext.FullScreenMode && (e.Key == System.Windows.Input.Key.Escape || l_FullScreenHotkeyPressed);

            // Right gives true and Left gives false, so Left calls Move(false); any other key
            // gives null and nothing moves.
            bool? l_tryToMove = e.Key == System.Windows.Input.Key.Right || e.Key == System.Windows.Input.Key.Left
                ? (e.Key == System.Windows.Input.Key.Right)
                : (bool?) null;
            if (l_tryToMove.HasValue)
            {
                this.m_dataContext.Move(l_tryToMove.Value);
            }

            if (e.Key == System.Windows.Input.Key.O && (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control)
            {
                this.m_dataContext.SelectFile(null);
            }

            if (e.Key == System.Windows.Input.Key.M && (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control)
            {
                this.m_dataContext.ShowVolumeControl(this.btnVolume);
            }

            if (!this.m_dataContext.FullScreenMode)
            {
                // Entering full screen returns early and skips the remaining checks for this key
                // press.
                if (l_FullScreenHotkeyPressed)
                {
                    this.m_dataContext.SetFullScreenMode(true);
                    this.m_dataContext.BeginAnimationToolBox(false, true);
                    return;
                }
            }

            if (this.m_dataContext.FullScreenMode)
            {
                if (l_escapeFromFullScreen)
                {
                    this.m_dataContext.SetFullScreenMode(false);
                }

                // Leaving full screen or pressing Space replays the toolbox animation with
                // BeginAnimationToolBox(true, true). Space also starts the after-close animation.
                if (l_escapeFromFullScreen || l_tryToHandled)
                {
                    this.m_dataContext.BeginAnimationToolBox(true, true);
                }

                if (l_tryToHandled)
                {
                    this.m_dataContext.BeginAfterCloseAnimationToolBox();
                }
            }

            // Runs in both windowed and full-screen mode; only the full-screen branch above adds
            // animations first.
            if (l_tryToHandled)
            {
                this.m_dataContext.TogglePlayPause();
            }
        }

        private void VideoPlayerWindow_OnLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // When keyboard focus leaves and the view model asks for a reset, full-screen video
            // mode is switched off.
            if (this.m_dataContext.ResetFullScreenModeRequired())
            {
                this.m_dataContext.SetFullScreenModeVideo(false);
            }
        }

        private void mainImage_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void videoBar_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            this.m_dataContext.SliderDragInProgress = true;
        }

        private void videoBar_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            this.m_dataContext.SliderDragInProgress = false;
        }

        private void MainImage_OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.m_mouseIsInImageArea = true;
        }

        private void MainImage_OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.m_mouseIsInImageArea = false;
        }

        private void ScrollViewer_OnMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A menu that is already open is closed first, so a right click over the image simply
            // dismisses it.
            if (this.cmnuPersonalization.IsOpen)
            {
                this.cmnuPersonalization.IsOpen = false;
            }

            if (this.m_mouseIsInImageArea)
            {
                return;
            }

            this.cmnuPersonalization.Visibility = System.Windows.Visibility.Visible;
            this.cmnuPersonalization.IsOpen = true;
        }

        private void cmnuPersonalization_OnClosed(object sender, System.Windows.RoutedEventArgs e)
        {
            // Hidden again on close, so the menu becomes visible only through the right-click
            // handler.
            this.cmnuPersonalization.Visibility = System.Windows.Visibility.Hidden;
        }

        private void VideoPlayerWindow_OnLocationChanged(object sender, System.EventArgs e)
        {
            this.m_dataContext.OnLocationChanged();
        }
    }
}
