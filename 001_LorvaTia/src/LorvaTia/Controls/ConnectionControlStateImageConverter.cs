/*
 * Turns a control-state value into its picture for one-way WPF binding: the value's text is parsed
 * as a ClientControlState, and each handled state picks a resource from the main window's shared
 * ResourceDictionary, while any other state gets a plain white brush.
 */
#region

using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Media;
using GalroLio.Common;
using RemoteDesktopWindow = LorvaTia.MainWindow;

#endregion

namespace LorvaTia.Controls
{
    [Obfuscation]
    public class ConnectionControlStateImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var defaultColor = Colors.White;

            ClientControlState tmp;

            // Parsing is case-sensitive and its success flag is ignored, so text naming no member
            // leaves tmp at the enum's default value.
            Enum.TryParse(value.ToString(), false, out tmp);

            var controlState = tmp;

            switch (controlState)
            {
                case ClientControlState.Edit:
                    return RemoteDesktopWindow.ResourceDictionary["editButtonPicture"];
                case ClientControlState.ViewOnly:
                    return RemoteDesktopWindow.ResourceDictionary["viewOnlyModePicture"];
                // These three states share the disconnect picture.
                case ClientControlState.Disconnect:
                case ClientControlState.Off:
                case ClientControlState.VideoOn:
                    return RemoteDesktopWindow.ResourceDictionary["disconnectPicture"];
            }

            return new SolidColorBrush(defaultColor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
