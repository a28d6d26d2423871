/*
 * Picks a brush from two bound values: a flag saying whether something has run, and a flag saying
 * whether it is enabled.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace LorvaTia.Controls
{
    [System.Reflection.Obfuscation]
    public class SecureImageMultiColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Empty input gives the same fixed brush as the executed case.
            if (values == null || values.Length == 0) return new BrushConverter().ConvertFrom("#FFFFFFFF");

            var executedFlag = values[0] as bool?;

            // A null or non-bool first value also counts as executed.
            if (!executedFlag.HasValue || executedFlag.Value) return new BrushConverter().ConvertFrom("#FFFFFFFF");

            // Only a false first value reaches here, and then the second value must be a bool.
            var enabledFlag = (bool)values[1];

            return new BrushConverter().ConvertFrom(enabledFlag ? "#FF1D4CA6" : "#FF6F98E6");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
