/*
 * A borderless, transparent window that shows a soft drop shadow for an owner window and stays out
 * of the taskbar. The constructor builds the shadow content and parks the window off-screen. Init
 * then sizes it from the owner's current actual size, leaves it collapsed and moves it just past
 * the top-left of the origin. IsBeforeResize and IsBeforeLocation are one-shot flags: reading
 * either one clears it. Setting IsClosed to true also clears IsAfterShadowShowing.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace LorvaTia.Shared.WPF.Controls
{
    [Obfuscation]
    public class ShadowWindow : Window
    {
        private bool m_isClosed;

        public bool IsClosed
        {
            get { return m_isClosed; }
            // Setting true also clears IsAfterShadowShowing, while setting false leaves it
            // unchanged.
            set
            {
                m_isClosed = value;
                if (m_isClosed)
                {
                    IsAfterShadowShowing = false;
                }
            }
        }

        private bool m_isBeforeResize;

        public bool IsBeforeResize
        {
            // The getter consumes the flag: after a set to true, the first read returns true and
            // later reads return false until it is set again.
            get
            {
                var value = m_isBeforeResize;
                m_isBeforeResize = false;
                return value;
            }
            set { m_isBeforeResize = value; }
        }

        private bool m_isBeforeLocation;

        public bool IsBeforeLocation
        {
            // Same read-and-reset rule as IsBeforeResize, so each set to true is reported by a
            // single read only.
            get
            {
                var value = m_isBeforeLocation;
                m_isBeforeLocation = false;
                return value;
            }
            set { m_isBeforeLocation = value; }
        }

        public bool IsAfterShadowShow
        {
            get; set;
        }

        public bool IsAfterShadowShowing
        {
            get; set;
        }

        public Window ParentShadow
        {
            get; set;
        }

        public override string ToString()
        {
            // WindowInteropHelper.Handle is zero if the owner's native window has not been created
            // yet.
            return ParentShadow != null ? $"Owner Window: '{ParentShadow.Title}'  ({ParentShadow.Name} {new WindowInteropHelper(ParentShadow).Handle})" : base.ToString();
        }

        #region Constructors

        public ShadowWindow(Window owner, double size)
        {
            // The margin is size on the left, right and bottom but 0 on top, so the shadow
            // rectangle sits inside the window on those three sides.
            var shadowGrid = new Grid
            {
                Margin = new Thickness(size, 0, size, size),
                Background = new SolidColorBrush(Colors.White),
                Effect = new DropShadowEffect
                {
                    Color = Colors.Black,
                    ShadowDepth = 3,
                    BlurRadius = 20,
                },
                Opacity = 0.3
            };
            Left = -2000;
            Top = -2000;

            ResizeMode = ResizeMode.CanResize;
            AllowsTransparency = true;
            ShowInTaskbar = false;
            WindowStyle = WindowStyle.None;
            Content = shadowGrid;
            Background = null;
            Focusable = false;
            // Topmost is copied from the owner only once, here.
            Topmost = owner.Topmost;
            ParentShadow = owner;
        }

        #endregion

        public void Init(Window owner, double size)
        {
            var w = owner.ActualWidth;
            var h = owner.ActualHeight;

            // With an owner of 800x600 and size 10, this gives 820x610, matching the margins:
            // extra width on both sides, extra height only at the bottom.
            Width = w + size * 2;
            Height = h + size;
            // With negative width and height as the position, the window's bottom-right corner
            // lands on the origin, so it stays off-screen.
            Left = -Width;
            Top = -Height;
            Visibility = Visibility.Collapsed;
        }
    }
}
