/// <summary>
/// Назначение - перевести в строки значения перечислений, у которых возможно нет
/// человеко понятных имен.
/// </summary>
public class LabelFormatter
{
    /// <summary>
    /// Maps the three direct channel kinds to their localized labels. Any other value gives the
    /// general label when useGeneralText is true and an empty string otherwise, so with the default
    /// argument an unlisted kind shows as nothing.
    /// </summary>
    public static string ChannelTypeText(GalroLio.DirectConnection.RaChannelType command, bool useGeneralText = false)
    {
        switch (command)
        {
            case GalroLio.DirectConnection.RaChannelType.DirectInternet:
                return LorvaTia.Properties.Resources.strDirectInternet;

            case GalroLio.DirectConnection.RaChannelType.DirectLAN:
                return LorvaTia.Properties.Resources.strDirectLAN;

            case GalroLio.DirectConnection.RaChannelType.DirectWebRtc:
                return LorvaTia.Properties.Resources.strDirectWebRtc;

            default:
                return useGeneralText ? LorvaTia.Properties.Resources.strGeneral : string.Empty;
        }
    }

    /// <summary>
    /// Any state not listed returns an empty string rather than throwing, so a caller that displays
    /// it gets a blank label.
    /// </summary>
    public static string ClientControlStateText(GalroLio.Common.ClientControlState state)
    {
        switch (state)
        {
            case GalroLio.Common.ClientControlState.ConnectionInProgress:
                return LorvaTia.Properties.Resources.strStateClientControlStateConnectionInProgress;

            case GalroLio.Common.ClientControlState.FullControl:
                return LorvaTia.Properties.Resources.strStateClientControlStateFullControl;

            case GalroLio.Common.ClientControlState.ViewOnly:
                return LorvaTia.Properties.Resources.strStateClientControlStateViewOnly;

            case GalroLio.Common.ClientControlState.ConnectionPaused:
                return LorvaTia.Properties.Resources.strStateClientControlStateConnectionPaused;

            case GalroLio.Common.ClientControlState.ClientCommandLineAccessState:
                return LorvaTia.Properties.Resources.strStateClientCommandLineAccess;

            case GalroLio.Common.ClientControlState.Disconnected:
                return LorvaTia.Properties.Resources.strStateClientControlStateDisconnected;

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// This method has no switch of its own: the title comes entirely from
    /// SysCmdNames.GetApplicationTitle, so that method decides how unknown values are handled.
    /// </summary>
    public static string SysCmdText(GalroLio.Common.SysCmdApplication command)
    {
        return SysCmdNames.GetApplicationTitle(command);
    }

    /// <summary>
    /// Only the two multi-monitor layouts have labels, and they reuse the menu item resources.
    /// Every other mode gives an empty string.
    /// </summary>
    public static string MultiMonitorModeText(GalroLio.Common.MultiMonitorMode mode)
    {
        switch (mode)
        {
            case GalroLio.Common.MultiMonitorMode.ShowAllMonitorsInOneWindow:
                return LorvaTia.Properties.Resources.mnuMultipleMonitorsInOneWindow;

            case GalroLio.Common.MultiMonitorMode.ShowEveryMonitorInSeparateWindow:
                return LorvaTia.Properties.Resources.mnuMultipleMonitorsInSeparateWindows;

            default:
                return string.Empty;
        }
    }
}
