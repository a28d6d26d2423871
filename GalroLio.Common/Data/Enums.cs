namespace GalroLio.Common
{
    public enum SioState { Idle, Disconnected, Offline, Connecting, Registering, Run, OnSioServerConnected,
        // the client's state texts (StateTextProvider)
        ConnectionInProgress, Connected, Registered, KeyRequestInProgress, KeyWasAccepted, LoginInProgress, LoggedIn,
        ConnectionStarted, ClientConnected, Started, Paused, RedirectionInProgress, WaitingForDirectConnection,
        UnattendedAccessRequestInProgress, UnattendedAccessRemoteStartInProgress, UnattendedAccessRemoteStarted,
        UnattendedRegisterAfterSrvShutdownInProgress, CommandLineAccessRequestInProgress, CommandLineAccessRemoteStarted,
        Active, OutgoingCloudConnected,
        // the partner's presence (ServerStateColorConverter)
        Busy, Online, Away, Reverse_Online }

    public enum SioErrorCode { None, InvalidId, Unknown }

    public enum ScreenState : byte { Normal, Locked }

    public enum RaSoundState : byte { Off, On, SoundDisabled }

    public enum RaConnectionErrorCode { Accepted, Rejected, WaitTimeEnd, ManagedInvokeFailedNotValid, ManagedInvokeFailedNotConfigured }

    public enum RaClientDisconnectReasonCode { None, InvitationHostRejected, CoreClientControllingDisconnect }

    public enum InvitationType : byte { Session, Meeting }

    public enum InvitationDirection : byte { In, RemoteMenuIn, RemoteMenuOut }

    public enum RaSystemId { Windows, Linux64, MacOSX64, NixR64, FreeBsdR64 }

    public enum VersionFeatures { TwoFa, UnattendedAccessOnNix, UnattendedAccessSelection, FileTransfer_V2 }

    public enum JoinSessionMode : byte { Ask, Join, View }

    public enum SysCmdApplication { None, Fs, PwrShl }

    public enum RaUaErrorCode
    {
        NoError, Unknown, EncryptionRequestedButUnsupported, EncryptionNotRequestedButConfigured,
        VersionDoesNotSupportCustomPasswords, ServerNotAllowedToConnectToMainFrame, BannedAfterFailedLogin,
        ServerPasswordMismatch, ADAuthenticationFailed, RemoteClientIdentity, ServerCmdLineConnectNotAllowed,
        ClientSessionNoAuthenticated, ServerUnsupportedClientVersion, ServerUnattendedAccessChangedSinceSignIn,
        ServerTimeout, ClientSessionIdentityLost
    }
}
