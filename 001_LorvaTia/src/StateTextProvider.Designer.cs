internal class StateTextProvider {

    public static string GetStateText(GalroLio.Common.SioState state) {
        switch (state) {
            case GalroLio.Common.SioState.Disconnected:
                return LorvaTia.Properties.Resources.strStateDisconnected;
            case GalroLio.Common.SioState.ConnectionInProgress:
                return LorvaTia.Properties.Resources.strStateConnectionInProgress;
            case GalroLio.Common.SioState.Connected:
                return LorvaTia.Properties.Resources.strStateConnected;
            case GalroLio.Common.SioState.Registering:
                return LorvaTia.Properties.Resources.strStateRegistering;
            case GalroLio.Common.SioState.Registered:
                return LorvaTia.Properties.Resources.strRemoteControlAllowed;
        }
        return state.ToString();
    }

    public static string GetDetailedStateText(GalroLio.Common.SioState state) {
        switch (state) {
            case GalroLio.Common.SioState.Disconnected:
                return LorvaTia.Properties.Resources.strStateDisconnected;
            case GalroLio.Common.SioState.ConnectionInProgress:
                return LorvaTia.Properties.Resources.strStateConnectionInProgress;
            case GalroLio.Common.SioState.Connected:
                return LorvaTia.Properties.Resources.strStateConnected;
            case GalroLio.Common.SioState.Registering:
                return LorvaTia.Properties.Resources.strStateRegistering;
            case GalroLio.Common.SioState.Registered:
                return LorvaTia.Properties.Resources.strStateClientRegistered;
            case GalroLio.Common.SioState.KeyRequestInProgress:
                return LorvaTia.Properties.Resources.strStateClientKeyRequestInProgress;
            case GalroLio.Common.SioState.KeyWasAccepted:
                return LorvaTia.Properties.Resources.strStateClientKeyAccepted;
            case GalroLio.Common.SioState.LoginInProgress:
                return LorvaTia.Properties.Resources.strStateClientLoginInProgress;
            case GalroLio.Common.SioState.LoggedIn:
                return LorvaTia.Properties.Resources.strStateClientLoggedIn;
            case GalroLio.Common.SioState.ConnectionStarted:
                return LorvaTia.Properties.Resources.strStateClientConnectionInProgress;
            case GalroLio.Common.SioState.ClientConnected:
                return LorvaTia.Properties.Resources.strStateClientConnected;
            case GalroLio.Common.SioState.Started:
                return LorvaTia.Properties.Resources.strStateClientStarted;
            case GalroLio.Common.SioState.Paused:
                return LorvaTia.Properties.Resources.strStateClientPaused;
            case GalroLio.Common.SioState.RedirectionInProgress:
                return LorvaTia.Properties.Resources.strStateClientRedirectionInProgress;
            case GalroLio.Common.SioState.WaitingForDirectConnection:
                return LorvaTia.Properties.Resources.strStateClientWaitingForDirectConnection;
            case GalroLio.Common.SioState.UnattendedAccessRequestInProgress:
                return LorvaTia.Properties.Resources.strStateClientUnattendedAccessRequestInProgress;
            case GalroLio.Common.SioState.UnattendedAccessRemoteStartInProgress:
                return string.Format(LorvaTia.Properties.Resources.strStateClientUnattendedAccessRemoteStartInProgress, GalroLio.Common.RaConfigStatic.ProductDisplayName);
            case GalroLio.Common.SioState.UnattendedAccessRemoteStarted:
                return string.Format(LorvaTia.Properties.Resources.strStateClientUnattendedAccessRemoteStarted, GalroLio.Common.RaConfigStatic.ProductDisplayName);
            case GalroLio.Common.SioState.UnattendedRegisterAfterSrvShutdownInProgress:
                return LorvaTia.Properties.Resources.strStateClientUnattendedRegisterAfterSrvShutdownInProgress;
            case GalroLio.Common.SioState.CommandLineAccessRequestInProgress:
                return LorvaTia.Properties.Resources.strStateClientCommandLineAccessRequestInProgress;
            case GalroLio.Common.SioState.CommandLineAccessRemoteStarted:
                return LorvaTia.Properties.Resources.strStateClientCommandLineAccessStarted;
            default:
                return state.ToString();
        }
    }
}
