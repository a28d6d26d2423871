/*
 * Turns a bound string into a connection label: a non-empty string gives "Secure connection", and
 * null or empty gives "Insecure connection". Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace LorvaTia.Controls
{
  [Obfuscation]
  public class ServerInfoIsEncryptedConverter : IValueConverter
  {
    object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The cast throws InvalidCastException for any value that is not a string.
      return !string.IsNullOrEmpty((string)value) ? "Secure connection" : "Insecure connection";
    }

    object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
