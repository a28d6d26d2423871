/*
 * Code-behind for a WPF options panel: clicking a label flips the check box beside it, and
 * number-only text boxes refuse typed or pasted input containing anything but the digits 0-9, both
 * paths sharing one regex test.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace LorvaTia.Controls
{
    /// <summary>
    /// Interaction logic for GeneralOptionsControl.xaml
    /// </summary>
    [System.Reflection.Obfuscation]
    public partial class GeneralOptionsControl
    {
        public GeneralOptionsControl()
        {
            InitializeComponent();
        }

        private void lblPreventInConnection_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // IsChecked is a nullable bool, so negating swaps true and false but leaves an
            // indeterminate null as null; the other label handlers repeat this for their own
            // boxes.
            chkPreventInConnection.IsChecked = !chkPreventInConnection.IsChecked;
        }

        private void lblPromptForInConnection_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            chkPromptForInConnection.IsChecked = !chkPromptForInConnection.IsChecked;
        }

        private void lblRestartOnSwitchDesktop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            chkRestartOnSwitchDesktop.IsChecked = !chkRestartOnSwitchDesktop.IsChecked;
        }

        private void lblShutdownAppOnInConnectionsTerminate_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            chkShutdownAppOnInConnectionsTerminate.IsChecked = !chkShutdownAppOnInConnectionsTerminate.IsChecked;
        }

        private void lblShutdownIfInactive_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            chkShutdownIfInactive.IsChecked = !chkShutdownIfInactive.IsChecked;
        }

        private void lblIsEncryptionRequired_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            chkIsEncryptionRequired.IsChecked = !chkIsEncryptionRequired.IsChecked;
        }
        private static bool IsTextAllowed(string text)
        {
            // A match means some non-digit is present: "42" passes, "4a2" and "-1" fail, and an
            // empty string passes since nothing matches.
            var regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            return !regex.IsMatch(text);
        }

        private void NumericTextBox_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true keeps a rejected keystroke out of the box; only the newly
            // typed text is checked, not the box's whole contents.
            e.Handled = !IsTextAllowed(e.Text);
        }

        private void NumericTextBox_OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Pasted data with no string form is cancelled outright; string data is cancelled only
            // when it holds a non-digit.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var text = (string)e.DataObject.GetData(typeof(string));
                if (!IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
    }
}
