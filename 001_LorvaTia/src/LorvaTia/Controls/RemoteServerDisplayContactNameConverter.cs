/*
 * Turns three bound values (a server id, a display name and a combined display-and-domain text)
 * into one label, normalizing the server id first; ConvertBack throws.
 */
using GalroLio.Common;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace LorvaTia.Controls
{
    [Obfuscation]
    public class RemoteServerDisplayContactNameConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects at least three values; any that aren't strings become null.
            if (values == null) return string.Empty;
            var server = values[0] as string;
            server = RaServerConfig.FormatId(server);
            var display = values[1] as string;
            var displayAndDomain = values[2] as string;
            // A blank server hides the label, whatever the names hold.
            if (string.IsNullOrWhiteSpace(server)) return string.Empty;
            // Combined text wins over display; e.g. display "Ann" gives "server (Ann)".
            if (!string.IsNullOrWhiteSpace(displayAndDomain))
                return string.Format("{0} {1}", server, displayAndDomain);
            if (string.IsNullOrWhiteSpace(display))
                return server;
            return string.Format("{0} ({1})", server, display);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("RemoteServerDisplayNameConverter.ConvertBack");
        }
    }
}
