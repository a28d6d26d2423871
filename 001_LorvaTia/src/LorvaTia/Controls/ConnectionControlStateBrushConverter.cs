/*
 * Maps a connection state to a solid brush for one-way WPF bindings: the bound value's text is
 * parsed into a ClientControlState, and a switch picks the color.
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
    public class ConnectionControlStateBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// White is the fallback for any state the switch does not name.
			Color c = Colors.White;

            ClientControlState controlState;
			// Parsing is case-sensitive, and on failure TryParse leaves the enum's default value,
			// which still goes through the switch below.
			Enum.TryParse(value.ToString(), false, out controlState);

			switch (controlState)
			{
                case ClientControlState.Disconnected:
                    c = Colors.Gray;
					break;
                case ClientControlState.ProtocolError:
                case ClientControlState.Error:
					c = Colors.Red;
					break;
                case ClientControlState.Connected:
					c = Colors.LightGreen;
					break;
                case ClientControlState.Connecting:
					c = Colors.Yellow;
					break;
			}

			return new SolidColorBrush(c);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
