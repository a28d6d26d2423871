namespace GalroLio.Common
{
    /// <summary>
    /// One partner of a session as the engine reports it: who it is, what it may do and its state.
    /// The client's connection rows (ConnectionInfoVMBase) read it.
    /// </summary>
    public class RaConnection : JsonText
    {
        public string ClientId { get; set; }
        public bool ControlEnabled { get; set; }
        public ClientControlState ControlState { get; set; }
        public RaAudioParameters Audio { get; set; } = new RaAudioParameters();
        public bool Exclusive { get; set; }
        public SioState State { get; set; }
        public RaUnattendedState Unattended { get; set; } = new RaUnattendedState();
        /// <summary>The partner's computer name as it introduced itself.</summary>
        public string PartnerComputerName { get; set; }
        public SioClientIdentity PartnerIdentity { get; set; }

        /// <summary>The partner's identity; an empty one when the partner sent none.</summary>
        public SioClientIdentity GetPartnerIdentity()
        {
            return PartnerIdentity ?? (PartnerIdentity = new SioClientIdentity(false) { VersionInfo = new RaVersionInfo() });
        }

        /// <summary>The computer name to show; the client id when the partner gave none.</summary>
        public string GetPartnerDisplayComputerName()
        {
            return string.IsNullOrEmpty(PartnerComputerName) ? ClientId : PartnerComputerName;
        }
    }

    /// <summary>Whether a partner came in through unattended access.</summary>
    public class RaUnattendedState
    {
        public bool IsSet { get; set; }
    }
}

namespace GalroLio.DirectConnection
{
    /// <summary>How a partner's channel runs: through the relay or directly.</summary>
    public enum RaChannelType { General, DirectInternet, DirectLAN, DirectWebRtc }

    public class RaChannelInfo
    {
        public RaChannelType Type { get; set; }
    }
}
