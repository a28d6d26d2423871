/*
 * Multi-binding converter that shows the target when any bound value is a boolean true and
 * collapses it otherwise.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Linq;
using System.Reflection;

namespace TorbeRo.Shared
{
  [Obfuscation]
  public class BoolArrayOrToVisibilityConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      bool result;
      if (values == null || values.Length == 0)
        result = false;
      else
      {
        // Non-boolean values such as UnsetValue or null count as false. For example, {false,
        // UnsetValue, true} gives Visible, and null or empty input gives Collapsed.
        result = values.Any(value => value is bool && (bool) value);
      }

      return result ? Visibility.Visible : Visibility.Collapsed;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException("AndConverterVisibility.ConvertBack");
    }
  }
}
