/*
 * Copies its text to the clipboard when the box is clicked or Enter is pressed, and shows short
 * popup messages around that action. The constructor defers setup to Loaded, where Init hooks the
 * parent's mouse events and the box's focus, mouse and key handlers, applies styles and builds the
 * hover tooltip. Copy and focus handlers share m_castToolTip, a single popup that ClearCastToolTip
 * closes before a new one opens. They also share m_isMouseDownClipboardSetText, which a mouse copy
 * sets so that the focus events following the click leave the copy confirmation open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ExtensionMethods = TorbeRo.Shared.WPF.Extensions;
using UiCommon = LorvaTia.UiCommon;

namespace LorvaTia.Shared.WPF.Controls
{
    [System.Reflection.Obfuscation]
    public class TextBoxClipboard : TextBox
    {
        /// <summary>
        /// Filled in Init with the parent control, whose mouse-down and mouse-leave close the popup
        /// when the user clicks elsewhere in it or leaves it; if it is null only the box's own
        /// handlers close the popup.
        /// </summary>
        private UserControl m_ParentControl { get; set; }
        /// <summary>
        /// The one popup opened by focus or by a copy; it is null when none is open.
        /// </summary>
        private ToolTip m_castToolTip;
        /// <summary>
        /// When true, copied text loses every space, so "12 34 " becomes "1234"; the Trim that
        /// follows then strips only other whitespace at the ends, such as tabs or line breaks.
        /// </summary>
        private bool m_IsTrimSpace;

        public bool IsTrimSpace
        {
            get { return m_IsTrimSpace; }
            set { m_IsTrimSpace = value; }
        }

        /// <summary>
        /// When true, focusing the box shows no Enter hint; the copy confirmation still appears.
        /// </summary>
        private bool m_IsHidePromt;
        public bool IsHidePromt
        {
            get { return m_IsHidePromt; }
            set { m_IsHidePromt = value; }
        }
        /// <summary>
        /// Set by a mouse copy and cleared by the next GotKeyboardFocus; while it is set, focus
        /// loss and parent clicks leave the popup open.
        /// </summary>
        private bool m_isMouseDownClipboardSetText;
        
        public TextBoxClipboard()
        {
            // Only records the choice; the watermark style is applied in Init, because the
            // resource lookup needs the box to be in its element tree.
            m_IsDefaultSyle = true;
            Loaded += (s, e) =>
            {
                Init();
            };
            // Keeps the hover tooltip hidden while the box is empty; before Init runs, ToolTip is
            // null and nothing happens.
            TextChanged += (s, e) =>
            {
                ToolTip toolTip = (ToolTip)ToolTip;
                if (toolTip != null)
                {
                    toolTip.Visibility = string.IsNullOrEmpty(Text) ? Visibility.Collapsed : Visibility.Visible;
                }
            };
        }

        private bool m_IsDefaultSyle;
        public bool IsDefaultSyle
        {
            get
            {
                return m_IsDefaultSyle;
            }
            set
            {
                // Only a change from true to false clears Style; setting it back to true restores
                // no style until Init runs again on Loaded.
                if (m_IsDefaultSyle != value && !value)
                {
                    this.Style = null;
                }
                m_IsDefaultSyle = value;
            }
        }

        private void Init()
        {
            // Looked up at Loaded rather than in the constructor, since ancestors exist only once
            // the box is placed in the tree.
            m_ParentControl = this.GetAncestorByType<UserControl>();
            if (m_ParentControl != null)
            {
                m_ParentControl.PreviewMouseDown += new MouseButtonEventHandler(ucontrol_PreviewMouseDown);
                m_ParentControl.MouseLeave += new MouseEventHandler(ucontrol_MouseLeave);
            }

            LostKeyboardFocus += new KeyboardFocusChangedEventHandler(tbx_LostKeyboardFocus);
            GotKeyboardFocus += new KeyboardFocusChangedEventHandler(tbx_GotKeyboardFocus);
            PreviewMouseDown += new MouseButtonEventHandler(tbx_PreviewMouseDown);
            PreviewKeyDown += new KeyEventHandler(tbx_PreviewKeyDown);
            if (IsDefaultSyle)
            {
                this.Style = this.FindResource("TextBoxClipboardWaterMarkStyle") as Style;
            }
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            // The hover tooltip starts with the same empty-text visibility rule that the
            // TextChanged handler keeps afterwards.
            TorbeRo.Shared.WPF.Controls.ToolTipCustom toolTip = new TorbeRo.Shared.WPF.Controls.ToolTipCustom();
            toolTip.Style = this.FindResource("ToolTipStyle") as Style;
            toolTip.Margin = new Thickness(10);
            toolTip.SetValue(ExtensionMethods.TextValueProperty, Properties.Resources.strClickToCopy);
            toolTip.Visibility = string.IsNullOrEmpty(Text) ? Visibility.Collapsed : Visibility.Visible;
            
            this.ToolTip = toolTip;
        }

        /// <summary>
        /// If the focus change comes from a mouse copy, the confirmation stays open and the flag
        /// stays set for GotKeyboardFocus to consume.
        /// </summary>
        private void tbx_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (m_isMouseDownClipboardSetText)
            {
                return;
            }
            else
            {
                ClearCastToolTip();
            }
        }

        /// <summary>
        /// A focus gain caused by a mouse copy only clears the flag, so the "copied" popup is not
        /// replaced by the Enter hint; any other focus gain closes the popup and, unless
        /// IsHidePromt is set, opens the hint above the box using the hover tooltip's style.
        /// </summary>
        private void tbx_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (m_isMouseDownClipboardSetText)
            {
                m_isMouseDownClipboardSetText = false;
                return;
            }
            ClearCastToolTip();
            if (m_IsHidePromt)
            {
                return;
            }
            TextBox tbx = sender as TextBox;

            ToolTip tt = (ToolTip)tbx.ToolTip;
            m_castToolTip = new ToolTip();
            m_castToolTip.Style = tt.Style;
            m_castToolTip.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#3C454F");
            m_castToolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            m_castToolTip.PlacementTarget = tbx;
            m_castToolTip.SetValue(ExtensionMethods.TextValueProperty, Properties.Resources.strPressEnterToCopy);
            m_castToolTip.IsOpen = true;
        }

        /// <summary>
        /// Runs on every mouse button press, before the box handles the click, so the text is
        /// copied even when the click also moves focus; the flag then protects the confirmation
        /// from the focus handlers.
        /// </summary>
        private void tbx_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            string copyTxt = tbx.Text;
            if (this.IsTrimSpace)
            {
                copyTxt = copyTxt.Replace(" ", "").Trim();
            }
            Clipboard.SetText(copyTxt);
            m_isMouseDownClipboardSetText = true;

            OpenMessageCopyToClipboard(tbx);
        }
        /// <summary>
        /// Enter copies without setting the flag, since the box already has focus and no focus
        /// events follow; the key is not marked handled.
        /// </summary>
        private void tbx_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                TextBox tbx = sender as TextBox;

                string copyTxt = tbx.Text;
                if (this.IsTrimSpace)
                {
                    copyTxt = copyTxt.Replace(" ", "").Trim();
                }
                Clipboard.SetText(copyTxt);

                OpenMessageCopyToClipboard(tbx);
            }
        }

        /// <summary>
        /// Closing the previous popup first keeps at most one open, so a copy replaces the Enter
        /// hint with the confirmation on the "copiedBrush" background.
        /// </summary>
        private void OpenMessageCopyToClipboard(TextBox tbx)
        {
            string sToolTipCopy = Properties.Resources.strCopied;
            ClearCastToolTip();
            ToolTip tt = (ToolTip)tbx.ToolTip;
            m_castToolTip = new ToolTip();
            m_castToolTip.Style = tt.Style;
            m_castToolTip.Background = this.FindResource("copiedBrush") as SolidColorBrush;
            m_castToolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            m_castToolTip.PlacementTarget = tbx;
            m_castToolTip.SetValue(ExtensionMethods.TextValueProperty, sToolTipCopy);
            m_castToolTip.IsOpen = true;
        }

        /// <summary>
        /// The parent's preview event tunnels before the box's own PreviewMouseDown, so a click on
        /// the box first closes the old popup and the box then opens a fresh confirmation.
        /// </summary>
        void ucontrol_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_isMouseDownClipboardSetText)
            {
                return;
            }
            else
            {
                ClearCastToolTip();
            }
        }
        void ucontrol_MouseLeave(object sender, MouseEventArgs e)
        {
            ClearCastToolTip();
        }

        /// <summary>
        /// Public so host code can close the popup; calling it with nothing open does nothing.
        /// </summary>
        public void ClearCastToolTip()
        {
            if (m_castToolTip != null)
            {
                m_castToolTip.IsOpen = false;
                m_castToolTip = null;
            }
        }
    }

    /// <summary>
    /// Lets a host user control close popups through its ISharedObjectFunction member by passing
    /// itself to the UiCommon helper.
    /// </summary>
    [System.Reflection.Obfuscation]
    public class UserControlCusom : UserControl, ISharedObjectFunction
    {
        public void ClearCastToolTip()
        {
            UiCommon.TextBoxClipboard.ClearCastToolTip(this);
        }
    }
}
