/*
 * Turns a SioState into a solid brush for one-way WPF bindings, using hex colors for busy, online,
 * reverse-online and offline and light yellow for away.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Media;
using GalroLio.Common;

namespace LorvaTia.Controls
{
	[Obfuscation]
	public class ServerStateColorConverter : IValueConverter
	{
		#region IValueConverter Members

		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null value yields an empty string rather than a brush.
			if (value == null)
				return string.Empty;

			// This is an unboxing cast, so the value must already be a boxed SioState; a string
			// here throws InvalidCastException.
			SioState serverState = (SioState)value;

			// Transparent covers any state not named in the switch.
			var color = Colors.Transparent;

			switch (serverState)
			{
				case (SioState.Busy):
					color = (Color)ColorConverter.ConvertFromString("#FAC02D");
					break;
				case (SioState.Online):
					color = (Color)ColorConverter.ConvertFromString("#39B205");
					break;
				case (SioState.Away):
					color = Colors.LightYellow;
					break;
				// Reverse_Online shares the same green as Online.
				case (SioState.Reverse_Online):
					color = (Color)ColorConverter.ConvertFromString("#39B205");
					break;
				case (SioState.Offline):
					color = (Color)ColorConverter.ConvertFromString("#E42043");
					break;
			}

			return new SolidColorBrush(color);
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
