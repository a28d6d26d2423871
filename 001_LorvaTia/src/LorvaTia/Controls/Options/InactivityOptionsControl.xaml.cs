/*
 * Code-behind for the inactivity options that sends every paste, text input and key event on its
 * numeric text boxes to the static NumericTextBox helpers. The text value returned on key down is
 * kept and handed back on key up, so the helper can compare the text before and after the key.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorvaTia.Controls.Options
{
    /// <summary>
    /// Interaction logic for InactivityOptionsControl.xaml
    /// </summary>
    [Obfuscation]
    public partial class InactivityOptionsControl: UserControl
    {
        /// <summary>
        /// Holds the value returned by NumericTextBox.PreviewKeyDown until the matching key up. A
        /// single field serves all numeric boxes in this control.
        /// </summary>
        string m_lastNumericTextBoxValue;

        public InactivityOptionsControl()
        {
            InitializeComponent();
        }

        private void NumericTextBox_OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            // The third argument is passed as null for every forwarded event in this control.
            LorvaTia.Controls.Options.NumericTextBox.OnPasting(sender, e, null);
        }

        private void NumericTextBox_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            LorvaTia.Controls.Options.NumericTextBox.OnPreviewTextInput(sender, e, null);
        }

        private void NumericTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            m_lastNumericTextBoxValue = LorvaTia.Controls.Options.NumericTextBox.PreviewKeyDown(sender, e);
        }

        private void NumericTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Depends on PreviewKeyDown having run first for the same key; otherwise the value
            // stored from an earlier key is passed.
            LorvaTia.Controls.Options.NumericTextBox.PreviewKeyUp(sender, e, null, m_lastNumericTextBoxValue);
        }
    }
}
