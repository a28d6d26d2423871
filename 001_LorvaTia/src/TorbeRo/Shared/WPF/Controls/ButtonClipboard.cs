/*
 * A button that copies its text to the clipboard when clicked and then shows a copy message
 * through its ClipboardToolTipControl. The Click handler is attached only when that control raises
 * OnInitEvent, so clicks before then do nothing.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using LorvaTia.Controls;

// ReSharper disable once CheckNamespace
namespace TorbeRo.Shared.WPF.Controls
{
    [Obfuscation]
    internal class ButtonClipboard : Button, INotifyPropertyChanged, IClipboardText
    {
        /// <summary>
        /// Holds no state of its own; reads and writes go to the tool tip control.
        /// </summary>
        public bool IgnoreClipboard
        {
            get
            {
                return ClipboardToolTipControl.IgnoreClipboard;
            }
            set
            {
                ClipboardToolTipControl.IgnoreClipboard = value;
            }
        }

        public ClipboardToolTipControl ClipboardToolTipControl { get; private set; }

        #region Implementation of IClipboardText

        /// <summary>
        /// Reads Extensions.TextValueProperty on this button. A null value makes ToString throw,
        /// and that exception, like any other here, is logged and the method returns null.
        /// </summary>
        public string GetTextForClipboard()
        {
            string text = null;
            try
            {
                text = GetValue(Extensions.TextValueProperty).ToString();
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo("GetTextForClipboard()", ex);
            }

            return text;
        }
        #endregion


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local stops a handler that is removed between the null
            // check and the call from causing a NullReferenceException.
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public ButtonClipboard()
        {
            ClipboardToolTipControl = new ClipboardToolTipControl(this);
            ClipboardToolTipControl.OnInitEvent += (sender, args) =>
            {
                Click += (o, eventArgs) =>
                {
                    ClipboardToolTipControl.CopyToClipboard();
                    ClipboardToolTipControl.OpenMessageCopyToClipboard(this);
                };
            };
        }
    }
}
