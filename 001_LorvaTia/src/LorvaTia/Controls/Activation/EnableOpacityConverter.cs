/*
 * Maps a boolean enabled state to an opacity, so a disabled element is drawn half transparent;
 * this is a one-way conversion.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace LorvaTia.Controls.Activation
{
    [Obfuscation]
    public class EnableOpacityConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a boolean, including null, gives full opacity; true gives 1.0
            // and false gives 0.5.
            if (!(value is bool?)) return 1;
            return ((bool?)value == true) ? 1.0 : 0.5;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
