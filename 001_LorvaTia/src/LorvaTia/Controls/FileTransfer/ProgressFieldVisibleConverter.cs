/*
 * Turns a transfer item state into Visibility for one-way XAML bindings. The converter parameter
 * names one state number, and the field shows only for an item in that state. A parameter of 0
 * also shows it for the Calculating state.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using GalroLio.FileTransfer;

namespace LorvaTia.Controls.FileTransfer
{
    [Obfuscation(Feature = Features.Obfuscation + "," + Features.RenamingForCecil, Exclude = true, ApplyToMembers = true)]
    public class ProgressFieldVisibleConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // An empty string collapses the field. A null value throws here and is caught
                // below.
                if ( string.IsNullOrEmpty(value.ToString()) )
                {
                    return Visibility.Collapsed;
                }
                int intParametr = 0;
                // A non-numeric parameter such as "abc" leaves intParametr at 0.
                int.TryParse(parameter.ToString(), out intParametr);
                var itemState = (FileTransferEnums.ItemState) value;
                if ( intParametr == 0 && itemState == FileTransferEnums.ItemState.Calculating )
                {
                    return Visibility.Visible;
                }
                // For example, parameter "2" shows the field only when (int)itemState is 2.
                return intParametr == ( int ) itemState ? Visibility.Visible : Visibility.Collapsed;
            }
            catch ( Exception exc )
            {
                // Any failure, such as a value that is not an ItemState, is logged and hides the
                // field.
                LogHelper.LogInfo("ProgressFieldVisibleConverter.Convert", exc);
                return Visibility.Collapsed;
            }
        }
        object IValueConverter.ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
    }
}
