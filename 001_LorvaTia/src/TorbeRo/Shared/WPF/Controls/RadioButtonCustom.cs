/*
 * A radio button that the user can uncheck by clicking it again. When a click checks it, OnChecked
 * runs inside base.OnClick and sets isChecked, so rb_Click just clears that flag and keeps it
 * checked. When a click hits a button that is already checked, no Checked event fires, so rb_Click
 * flips IsChecked to false.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace TorbeRo.Shared.WPF.Controls
{
    [Obfuscation]
    public class RadioButtonCustom : RadioButton
    {
        private bool isChecked = false;
        private bool isClickChecked = false;

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            rb_Checked();
        }

        protected override void OnClick()
        {
            base.OnClick();
            rb_Click();
        }

        private void rb_Checked()
        {
            if (!isClickChecked)
                isChecked = true;
        }

        private void rb_Click()
        {
            if (isChecked)
            {

                isChecked = false;
                return;
            }

            var rb = this;

            if (rb.IsChecked.HasValue)
            {
                // isClickChecked stops the Checked event raised by this flip from setting
                // isChecked.
                isClickChecked = true;
                rb.IsChecked = !rb.IsChecked.Value;
                isClickChecked = false;
            }
        }
    }
}
