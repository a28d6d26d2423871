/*
 * Turns an invitation direction into an image from BaseDialog.ResourceDictionary for one-way
 * bindings. The value is parsed through its string form into InvitationDirection, and values that
 * fail to parse give null.
 */
using System;
using System.Windows.Data;

namespace LorvaTia.Controls.Invitations
{
  [System.Reflection.Obfuscation]
  public class InvitationDirectionImageConverter : IValueConverter
  {
    object IValueConverter.Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
    {
      // A null value throws on ToString; the exception is caught below, so the result is null.
      try
      {
        GalroLio.Common.InvitationDirection invitationDirection;
        if (!Enum.TryParse(value.ToString(), out invitationDirection))
          return null;

        // Directions without a case keep the empty key. Any exception from the lookup is logged,
        // and null is returned.
        string key = string.Empty;
        switch (invitationDirection)
        {
          case GalroLio.Common.InvitationDirection.In:
            key = "invitationLinkPicture";
            break;

          case GalroLio.Common.InvitationDirection.RemoteMenuIn:
            key = "remoteInMenuPicture";
            break;

          case GalroLio.Common.InvitationDirection.RemoteMenuOut:
            key = "remoteOutMenuPicture";
            break;
        }

        return LorvaTia.Controls.BaseDialog.ResourceDictionary[key];
      }
      catch (Exception ex)
      {
        LogHelper.LogInfo("InvitationDirectionImageConverter.Convert", ex);
      }
      return null;
    }

    object IValueConverter.ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
