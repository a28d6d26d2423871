/*
 * Shows the bound element only on a borderless window: WindowStyle.None maps to Visible and every
 * other style maps to Collapsed, which also frees its layout space. Unboxing throws for a value
 * that is not a WindowStyle.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace LorvaTia.Dialogs
{
  [Obfuscation]
  public class WindowStyleToVisibilityConverter : IValueConverter
  {
    object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return (WindowStyle)value == WindowStyle.None ? Visibility.Visible : Visibility.Collapsed;
    }

    object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
