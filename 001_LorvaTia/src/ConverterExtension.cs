/*
 * Base for WPF value converters that can be used directly as XAML markup extensions: ProvideValue
 * hands back the instance itself, and converting back is unsupported unless overridden.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

public abstract class ConverterExtension<T> : MarkupExtension, IValueConverter where T : class, new()
{
  public abstract object Convert(object p0, Type p1, object p2, CultureInfo p3);

  public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
  {
    throw new NotSupportedException();
  }

  public override object ProvideValue(IServiceProvider serviceProvider)
  {
    return this;
  }
}
