/*
 * Two WPF converters turn a ConnectionMode value into display values. One maps it to a localized
 * menu caption. The other gives a named button 1 when that button matches the mode and 0.5
 * otherwise. Both read the mode from the value's string form, and neither converts back.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using LorvaTia.Properties;
using LorvaTia.ViewModel;

namespace LorvaTia.Controls
{
    [Obfuscation]
    public class ConnectionModeTextConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsing the ToString result accepts either a boxed ConnectionMode or its name as
            // text. A null value or text that names no mode throws here.
            var enumValue = (ConnectionMode)Enum.Parse(typeof(ConnectionMode), value.ToString());

            switch (enumValue)
            {
                case ConnectionMode.AllowRemoteControl:
                    return Resources.strAllowRemoteControl_Menu;
                case ConnectionMode.ControlRemoteComputer:
                    return Resources.strControlRemoteComputer_Menu;
                case ConnectionMode.Meetings:
                    return Resources.strControlMyMeetings_Menu;
                // Any mode without a caption shows as an empty string instead of failing.
                default:
                    return string.Empty;
            }
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(@"ConnectionModeTextConverter.ConvertBack");
        }
    }

    [Obfuscation]
    public class ConnectionModeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var parsedEnumValue = values[0];
            var enumValue = (ConnectionMode)Enum.Parse(typeof(ConnectionMode), parsedEnumValue.ToString());

            // The second binding value is compared as text against fixed button names. For
            // example, mode Meetings with "buttonOrganizeMeeting" returns 1, but with
            // "buttonAllowRemoteControl" it returns 0.5.
            var objectName = values[1].ToString();

            var result = 0.5;
            // Names that match no case fall through to the 0.5 default.
            switch (objectName)
            {
                case "buttonControlRemoteComputer":
                    if (enumValue == ConnectionMode.ControlRemoteComputer)
                        return 1;
                    break;
                case "buttonAllowRemoteControl":
                    if (enumValue == ConnectionMode.AllowRemoteControl)
                        return 1;
                    break;
                case "buttonOrganizeMeeting":
                    if (enumValue == ConnectionMode.Meetings)
                        return 1;
                    break;
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(@"ConnectionModeConverter.ConvertBack");
        }
    }
}
