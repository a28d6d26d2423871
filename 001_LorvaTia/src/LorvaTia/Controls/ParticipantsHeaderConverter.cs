/*
 * Turns a participant count into a header string, giving the plain word when there is no positive
 * count. Conversion works in one direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LorvaTia.Controls
{
    [global::System.Reflection.Obfuscation]
    public class ParticipantsHeaderConverter : IValueConverter
    {
        /// <summary>
        /// An int is used as is, and any other non-null value is parsed from ToString; a failed
        /// parse leaves 0. Example: "3" gives "Participants (3)", while null, 0, -1 or "abc" give
        /// "Participants".
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int num = 0;
            if (value is int)
            {
                num = (int)value;
            }
            else if (value != null)
            {
                int.TryParse(value.ToString(), out num);
            }

            if (num <= 0)
            {
                return "Participants";
            }
            return String.Format("Participants ({0})", num);
        }

        /// <summary>
        /// Converting back is not supported, so the binding must be one-way.
        /// </summary>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
