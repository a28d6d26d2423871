/*
 * Picks one of two images from a boolean binding: false or null gives the first image, and true
 * gives the second.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;

namespace LorvaTia.Controls
{
    [Obfuscation]
    public class SoundMuteImageConverter : IValueConverter
    {
        #region IValueConverter Members

		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Defaults come from BaseDialog's shared resource dictionary under these two keys.
            object image1 = BaseDialog.ResourceDictionary["noVoicePicture"];
            object image2 = BaseDialog.ResourceDictionary["voicePicture"];

            // A parameter array of exactly two ContentControls replaces both defaults in order;
            // any other parameter is ignored.
            var images = parameter as ContentControl[];

            if (images != null && images.Length == 2) {
                image1 = images[0];
                image2 = images[1];
            }

            // A non-null value that is not a bool throws on this cast.
            if (value == null || (bool)value == false)
                return image1;

            return image2;
        }

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
