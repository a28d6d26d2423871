using System;
using System.Collections.Generic;
using System.Linq;

namespace GalroLio.Common
{
    /// <summary>One chat line of an outgoing session, addressed by the partner's server id.</summary>
    public class RaChatMessage
    {
        public string ServerId { get; set; }
        public string Text { get; set; }
    }

    /// <summary>How the viewer shows a partner with several monitors (1 and up, so no mode equals monitor 0 in the menu).</summary>
    public enum MultiMonitorMode { ShowAllMonitorsInOneWindow = 1, ShowEveryMonitorInSeparateWindow = 2 }

    public enum ClientControlState { ConnectionInProgress, FullControl, ViewOnly, ConnectionPaused, ClientCommandLineAccessState, Disconnected,
        // the connection states the state converters show (ConnectionControlStateBrush/ImageConverter)
        ProtocolError, Error, Connected, Connecting, Edit, Disconnect, Off, VideoOn }

    /// <summary>The remote command line asked for with unattended access.</summary>
    public class UnattendedCommandLineMode
    {
        public bool IsSet { get; set; }
        public SysCmdApplication SysCmdApplication { get; set; }
    }

    /// <summary>What happens to the partner's session when an unattended connection ends.</summary>
    public static class UnattendedAccessDisconnect
    {
        public enum Mode { DoNothing, LockSession, LogOff }

        public static string GetModeDsc(Mode mode) => mode.ToString();
    }

    public class RaUnattendedAccessDisconnectConfig
    {
        public UnattendedAccessDisconnect.Mode Mode { get; set; }
        public bool WithConfirmation { get; set; } = true;

        public void Set(UnattendedAccessDisconnect.Mode mode, bool withConfirmation)
        {
            Mode = mode;
            WithConfirmation = withConfirmation;
        }
    }

    /// <summary>One entry of the monitors menu: a monitor, a multi-monitor mode or the virtual-display toggle.</summary>
    public class MonitorParameters
    {
        public MonitorParameters(int index, bool isPrimary, bool isChecked)
        {
            Index = index;
            IsPrimary = isPrimary;
            IsChecked = isChecked;
        }

        public int Index { get; }
        public bool IsPrimary { get; }
        public bool IsChecked { get; set; }
        public MultiMonitorMode? MultiMonitorMode { get; set; }
        public bool IsVddCommand { get; set; }

        public string DisplayName => MultiMonitorMode.HasValue ? MultiMonitorMode.Value.ToString() : (IsVddCommand ? "Virtual display" : (Index + 1).ToString());
    }

    /// <summary>The partner's virtual display driver.</summary>
    public class VddState
    {
        public bool IsSupported { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>The virtual display is offered only where the driver is there and the session is managed by a provider.</summary>
    public static class VddEligibility
    {
        public static bool IsAllowed(bool vddSupported, bool managedContext, ProviderInfo providerInfo)
            => vddSupported && managedContext && providerInfo != null;
    }

}

namespace GalroLio.Common.Internal
{
    public static class CRConstants
    {
        /// <summary>One response of the partner's command line, then the prompt for the next command.</summary>
        public const string DefaultCommandLinePrompt = "{0}\r\n> ";
    }
}
