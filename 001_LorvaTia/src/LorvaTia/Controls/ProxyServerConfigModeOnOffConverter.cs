/*
 * Gives the localized label for a proxy configuration mode for display-only binding: the value is
 * unboxed as a ProxyServerConfigMode and mapped to the ON or AUTO resource string, starting from
 * OFF.
 */
#region

using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using GalroLio.Common;
using LorvaTia.Properties;

#endregion

namespace LorvaTia.Controls
{
    [Obfuscation]
    public class ProxyServerConfigModeOnOffConverter : IValueConverter
    {
        /// <summary>
        /// Implemented explicitly, so it is reached only through the IValueConverter interface, as
        /// WPF bindings call it.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, Off and any unmatched mode all keep this OFF string.
            var defaultValue = Resources.strOFF;
            if (value != null)
            {
                // Unboxing fails with InvalidCastException for a value of another type.
                var configMode = (ProxyServerConfigMode) value;

                switch (configMode)
                {
                    case ProxyServerConfigMode.Off:
                        {
                            break;
                        }
                    case ProxyServerConfigMode.Auto:
                        {
                            defaultValue = Resources.strAUTO;
                            break;
                        }
                    case ProxyServerConfigMode.On:
                        {
                            defaultValue = Resources.strON;
                            break;
                        }
                }
            }

            return defaultValue;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
