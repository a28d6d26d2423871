/*
 * Drives the proxy settings page by reading the edit object's ProxyServerConfigMode. From that
 * mode it sets the view model's IsManual and UseProxy flags, once at construction and again on
 * each mode option click. Input events from the port box and the no-space boxes go to the shared
 * NumericTextBox and NoSpaceTextBox helpers. The converter links the mode enum to radio buttons by
 * comparing its integer value with each button's parameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalroLio.Common;
using System.Windows.Data;
using LorvaTia.ViewModel.Options;

namespace LorvaTia.Controls.Options
{
    [System.Reflection.
Obfuscation(Exclude = true)
]
    public partial class ProxySettingsControl
    {
        /// <summary>
        /// Text as it was at key-down, kept so the key-up check can be given it.
        /// </summary>
        string m_lastNumericTextBoxValue;

        public ProxySettingsControl()
        {
            InitializeComponent();
            // Runs right after InitializeComponent; returns quietly if DataContext is not a
            // ProxySettingsControlVM.
            ProcessProxyServerConfigModeChange();
        }

        private void proxyServerConfigModeOption_Click(object sender, RoutedEventArgs e)
        {
            ProcessProxyServerConfigModeChange();
        }

        private void ProcessProxyServerConfigModeChange()
        {
            var vm = DataContext as ProxySettingsControlVM;
            if (vm == null)
                return;
            object val;
            // The next line unboxes val to ProxyServerConfigMode, so the member has to hold a
            // value of that enum.
            vm.EditObject.TryGetMember("ProxyServerConfigMode", out val);
            var mode = (ProxyServerConfigMode)val;
            // ConfiguredManually sets both flags true; SystemWideSettings sets UseProxy false; any
            // other mode gives UseProxy true and IsManual false.
            vm.IsManual = (mode == ProxyServerConfigMode.ConfiguredManually);
            vm.UseProxy = (mode != ProxyServerConfigMode.SystemWideSettings);
        }

        #region TextBox Validation

        bool ValidatePort(string portAsText)
        {
            // The whole text may be empty or a port number from 0 to 65535 (the range the proxy
            // settings' validation names); a typed key is checked for digits only.
            return (portAsText.Length == 0 || NumericTextBox.TextIsValid(portAsText, 0, 65535));
        }

        private void NumericTextBox_OnPreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // No validator is passed here, so single key input is filtered without the range
            // check.
            NumericTextBox.OnPreviewTextInput(sender, e, null);
        }

        private void NumericTextBox_OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            NumericTextBox.OnPasting(sender, e, ValidatePort);
        }

        private void NumericTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The returned text is stored so that the matching key-up can pass it back to the
            // helper.
            m_lastNumericTextBoxValue = NumericTextBox.PreviewKeyDown(sender, e);
        }

        private void NumericTextBox_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Runs ValidatePort on the new text and hands over the text saved at key-down.
            NumericTextBox.PreviewKeyUp(sender, e, ValidatePort, m_lastNumericTextBoxValue);
        }

        private void NoSpaceTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            NoSpaceTextBox.PreviewKeyDown(sender, e);
        }

        private void NoSpaceTextBox_OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            NoSpaceTextBox.OnPasting(sender, e);
        }

        private void NoSpaceTextBox_OnPreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            NoSpaceTextBox.OnPreviewTextInput(sender, e);
        }

        #endregion
        
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class ProxyServerModeToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Example: value 2 with parameter "2" gives true, and any other parameter gives false;
        /// value must box an int or an int-based enum, or the cast throws.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter == null)
                return false;
            var strParm = parameter.ToString();
            int intVal = (int)value;
            return strParm == intVal.ToString();
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must parse as an integer, or this throws before the bool is checked.
            int intParm = int.Parse(parameter.ToString());
            var mode = (ProxyServerConfigMode)intParm;
            // An unchecked button returns Binding.DoNothing, so the source keeps its value; only
            // the checked button writes its mode.
            if (!(value is bool) || !(bool)value)
                return Binding.DoNothing;
            return mode;
        }
    }
}
