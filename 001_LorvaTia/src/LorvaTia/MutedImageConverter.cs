/*
 * Binding converter that picks a speaker picture from the shared dialog resource dictionary. It
 * returns the muted image when MuteState.IsSoundMuted reports muted and the full-volume image
 * otherwise, and it only converts one way.
 */
namespace LorvaTia
{
    using System.Reflection;
    using LorvaTia.Controls;

    [Obfuscation]
    public class MutedImageConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        object System.Windows.Data.IValueConverter.Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return BaseDialog.ResourceDictionary[MuteState.IsSoundMuted(value) ? "soundOffPicture" : "sound100Picture"];
        }

        object System.Windows.Data.IValueConverter.ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
