/*
 * A TextBox that hands its text to the clipboard through IClipboardText, optionally with all
 * spaces removed. The constructor creates a ClipboardToolTipControl for this box and waits for
 * that control to raise OnInitEvent. Init then routes preview mouse and key events to it, and
 * applies the watermark style only if IsDefaultStyle is still true at that moment. A TextChanged
 * handler hides a ToolTip-typed tooltip while the text is empty.
 */
using LorvaTia.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TorbeRo.Shared.WPF.Controls
{
    /// <summary>
    /// Copy to Clipboard TextBox
    /// </summary>
    [System.Reflection.Obfuscation]
    public class TextBoxClipboard : TextBox, IClipboardText
    {
        #region Property
        private bool m_isDefaultStyle;
        public bool IsTrimSpace { get; set; }
        public bool IsDefaultStyle
        {
            get
            {
                return m_isDefaultStyle;
            }
            set
            {
                // Only a change from true to false has an effect here: it clears Style. Setting it
                // back to true does not restore the style, which is applied only in Init.
                if(m_isDefaultStyle != value)
                {
                    if(value == false)
                    {
                        this.Style = null;
                    }
                }
                m_isDefaultStyle = value;
            }
        }
        public ClipboardToolTipControl ClipboardToolTipControl { get; private set; }
        #endregion Property

        /// <summary>
        /// Get clipboard content
        /// </summary>
        public string GetTextForClipboard()
        {
            if (IsTrimSpace == false) return base.Text;
            // Replace removes every ordinary space, so Trim only strips other edge whitespace such
            // as tabs or newlines; "1 92.168 \t" becomes "192.168".
            return base.Text.Replace(" ", string.Empty).Trim();
        }

        public TextBoxClipboard() : base()
        {
            #region Init property
            // The backing field starts false, so this goes through the setter without touching
            // Style and leaves the flag true for a later Init.
            this.IsDefaultStyle = true;
            #endregion Init property            

            this.TextChanged += (s, e) =>
            {
                if (this.ToolTip is ToolTip t)
                {
                    t.Visibility = string.IsNullOrEmpty(this.Text) ? Visibility.Collapsed : Visibility.Visible;
                }
            };            

            #region Clipboard
            this.ClipboardToolTipControl = new ClipboardToolTipControl(this);
            this.ClipboardToolTipControl.OnInitEvent += (sender, args) => Init();
            #endregion
        }

        private void Init()
        {
            #region Clipboard
            this.PreviewMouseDown += this.ClipboardToolTipControl.PreviewMouseDown;
            this.PreviewKeyDown += this.ClipboardToolTipControl.PreviewKeyDown;
            #endregion Clipboard

            if (this.IsDefaultStyle == true)
            {
                // FindResource throws if the key is not found in any reachable resource scope, and
                // "as" yields null if the resource is not a Style.
                this.Style = FindResource("TextBoxClipboardWaterMarkStyle") as Style;
            }
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
    }
}
