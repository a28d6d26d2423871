/*
 * A label that gives its content to ClipboardToolTipControl as clipboard text. When the control
 * raises OnInitEvent, Init sends preview mouse and key events to it and switches to a hand cursor.
 */
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using LorvaTia.Controls;

namespace TorbeRo.Shared.WPF.Controls
{
    [Obfuscation]
    public class LabelClipboard : Label, IClipboardText
    {
        public ClipboardToolTipControl ClipboardToolTipControl { get; private set; }

        public LabelClipboard()
        {
            ClipboardToolTipControl = new ClipboardToolTipControl(this);
            ClipboardToolTipControl.OnInitEvent += (sender, args) =>
            {
                Init();
            };
        }

        /// <summary>
        /// Runs only from the OnInitEvent handler, so the label ignores these inputs until that
        /// event fires.
        /// </summary>
        private void Init()
        {
            PreviewMouseDown += ClipboardToolTipControl.PreviewMouseDown;
            PreviewKeyDown += ClipboardToolTipControl.PreviewKeyDown;
            Cursor = Cursors.Hand;
        }

        #region Implementation of IClipboardText

        public string GetTextForClipboard()
        {
            // Returns empty text when Content is null.
            return Content == null ? string.Empty : Content.ToString();
        }

        #endregion
    }
}
