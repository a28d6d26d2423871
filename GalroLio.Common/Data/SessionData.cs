using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GalroLio.Common
{
    public class SioServerIdentity : JsonText
    {
        public string Id { get; set; }
    }

    /// <summary>A partner connected to this machine (the service's engine and the client's server side).</summary>
    public class IncomingConnection : RaConnection
    {
        public string Name { get; set; }
        /// <summary>How the partner is connected; null when not known.</summary>
        public GalroLio.DirectConnection.RaChannelInfo ChannelInfo { get; set; }
    }

    public class Invitation : JsonText
    {
        public string Uri { get; set; }
        public InvitationType Type { get; set; }
        public InvitationDirection Direction { get; set; }
        public static Invitation FromString(string text) => Parse<Invitation>(text);

        /// <summary>The id of the computer that made the invitation (the one a session with it reaches).</summary>
        public string ServerId { get; set; }

        /// <summary>The invitation's id: its link's last part (the whole link when it has no '/').</summary>
        public static string IdFromText(string text) => text == null ? null : text.Trim().Substring(text.Trim().LastIndexOf('/') + 1);

        /// <summary>A piece of a typed invitation id: letters and digits only.</summary>
        public static bool IsValidIdFragment(string text) => !string.IsNullOrEmpty(text) && text.All(char.IsLetterOrDigit);
    }

    public class InvitationSettings : JsonText
    {
        public int LifetimeMinutes { get; set; }
        /// <summary>A meeting's shared application (empty: the whole screen).</summary>
        public string Application { get; set; }
        public static InvitationSettings Parse(string text) => Parse<InvitationSettings>(text);
    }

    public class ScreenConfig : JsonText
    {
        public int Monitor { get; set; }
        public static ScreenConfig FromString(string text) => Parse<ScreenConfig>(text);

        public int MonitorsCount { get; set; }
        public int PrimaryMonitorIndex { get; set; }
        public MultiMonitorMode MultiMonitorMode { get; set; } = MultiMonitorMode.ShowAllMonitorsInOneWindow;
        public List<ActiveMonitor> ActiveMonitors { get; set; } = new List<ActiveMonitor>();
        public VddState Vdd { get; set; } = new VddState();

        public List<int> GetActiveMonitorIndexes() => ActiveMonitors.Select(monitor => monitor.Index).ToList();

        /// <summary>One monitor shown alone.</summary>
        public void SelectMonitor(int index)
        {
            Monitor = index;
            ActiveMonitors = new List<ActiveMonitor> { new ActiveMonitor { Index = index } };
        }

        /// <summary>Every monitor shown (in one window or in separate ones, by MultiMonitorMode).</summary>
        public void SelectAllMonitors() => ActiveMonitors = Enumerable.Range(0, MonitorsCount).Select(i => new ActiveMonitor { Index = i }).ToList();

        /// <summary>A meeting shows all monitors in one window only.</summary>
        public static List<MultiMonitorMode> SupportedMultiMonitorModes(bool meeting) => meeting
            ? new List<MultiMonitorMode> { MultiMonitorMode.ShowAllMonitorsInOneWindow }
            : new List<MultiMonitorMode> { MultiMonitorMode.ShowAllMonitorsInOneWindow, MultiMonitorMode.ShowEveryMonitorInSeparateWindow };

        public class ActiveMonitor
        {
            public int Index { get; set; }
        }
    }

    public class PublicPortMapping
    {
        public int Port { get; set; }
        public static PublicPortMapping Parse(string text) => new PublicPortMapping { Port = int.Parse(text) };
        public override string ToString() => Port.ToString();
    }

    public class RaAudioParameters : JsonText
    {
        public int Volume { get; set; }
        public bool Muted { get; set; }
        public bool CanHear { get; set; } = true;
        public bool CanSpeak { get; set; } = true;

        public RaAudioParameters() { }

        public RaAudioParameters(bool canHear, bool canSpeak)
        {
            CanHear = canHear;
            CanSpeak = canSpeak;
        }

        public static RaAudioParameters FromString(string text) => Parse<RaAudioParameters>(text);
    }

    public class ChatMessage : JsonText
    {
        public string ClientId { get; set; }
        public string Text { get; set; }
    }

    public class ChatTypeNotification : JsonText
    {
        public string ClientId { get; set; }
        public bool IsTyping { get; set; }
    }

    public class ExternalNotification : JsonText
    {
        public string Text { get; set; }

        /// <summary>"MNT" (maintenance from StartDate to EndDate) or "COMMON" (DisplayTextAccess).</summary>
        public string Type { get; set; }
        public bool ShowInAccessDialog { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string DisplayTextAccess { get; set; }
    }

    public class StopScreenOperationsArgs : JsonText
    {
        public bool Stop { get; set; }
    }

    public static class FileDrop
    {
        public class DropInfo
        {
            public int PointToLeft { get; set; }
            public int PointToTop { get; set; }
        }
    }

    public static class ServiceData
    {
        public enum ApplicationKind : byte { Console, Viewer }

        public class ClipboardData
        {
            public string Text { get; set; }
        }

        public static byte[] Serialize(ClipboardData data) => Encoding.UTF8.GetBytes(data?.Text ?? string.Empty);
    }

    /// <summary>Operating system of a peer.</summary>
    public class RaSystemInfo : JsonText
    {
        public RaSystemId SystemId { get; set; }
        public string OsVersion { get; set; }
        public string UserName { get; set; }
        public string ComputerName { get; set; }

        public RaSystemInfo() { }

        /// <summary>With current true, describes this machine.</summary>
        public RaSystemInfo(bool current)
        {
            if (current)
            {
                SystemId = Environment.OSVersion.Platform == PlatformID.Win32NT ? RaSystemId.Windows : RaSystemId.Linux64;
                OsVersion = Environment.OSVersion.VersionString;
                ComputerName = Environment.MachineName;
            }
        }

        public static RaSystemInfo FromString(string text) => Parse<RaSystemInfo>(text);
    }

    /// <summary>Program version of a peer and the features it offers.</summary>
    public class RaVersionInfo : JsonText
    {
        public string Version { get; set; }
        public List<VersionFeatures> Features { get; set; } = new List<VersionFeatures>();

        public bool Supports2Fa => Supports(VersionFeatures.TwoFa);

        public bool Supports(VersionFeatures feature) => Features.Contains(feature);

        public static RaVersionInfo FromString(string text) => Parse<RaVersionInfo>(text);

        /// <summary>Peers other than Windows offer no unattended access to themselves.</summary>
        public static RaVersionInfo FromStringWithFeaturesResolve(string text, RaSystemId systemId)
        {
            RaVersionInfo info = FromString(text);
            if (systemId != RaSystemId.Windows)
                info.Features.Remove(VersionFeatures.UnattendedAccessSelection);
            return info;
        }
    }

    public class MibeLorUserIdentity : JsonText
    {
        public string HardwareId { get; set; }
        public string EMail { get; set; }
        public static MibeLorUserIdentity FromString(string text) => Parse<MibeLorUserIdentity>(text);
    }

    public class ProviderInfo : JsonText
    {
        public class ProviderConfig
        {
            public bool JoinSessionWithoutConfirmation { get; set; }
        }

        public string ProviderId { get; set; }
        public string Token { get; set; }
        public ProviderConfig Config { get; set; } = new ProviderConfig();

        public bool IsSet => !string.IsNullOrEmpty(ProviderId);

        /// <summary>The provider's administrator (the card on the incoming-connection confirmation).</summary>
        public string AdminFirstName { get; set; }
        public string AdminLastName { get; set; }
        public string AdminEMail { get; set; }
        public string AdminCompanyName { get; set; }

        public static ProviderInfo FromString(string text) => Parse<ProviderInfo>(text);
    }

    /// <summary>Who a connecting client is.</summary>
    public class SioClientIdentity
    {
        public RaSystemInfo SystemInfo { get; set; }
        public RaVersionInfo VersionInfo { get; set; }
        public MibeLorUserIdentity MibeLorUserIdentity { get; set; }
        public ProviderInfo ProviderInfo { get; set; }

        public SioClientIdentity(bool current)
        {
            SystemInfo = new RaSystemInfo(current);
        }

        /// <summary>A provider's call needs a token, and this machine must be managed.</summary>
        public RaConnectionErrorCode ValidateManagedInvokeTokenExistence()
        {
            if (ProviderInfo == null || string.IsNullOrEmpty(ProviderInfo.Token))
                return RaConnectionErrorCode.ManagedInvokeFailedNotValid;
            if (!RaConfig.Instance.ManagedSystemConfig.IsActive)
                return RaConnectionErrorCode.ManagedInvokeFailedNotConfigured;
            return RaConnectionErrorCode.Accepted;
        }

        /// <summary>Only this machine's own provider may join without confirmation.</summary>
        public void ValidateManagedInvokeTokenConfig(string providerId)
        {
            if (!string.Equals(ProviderInfo.ProviderId, providerId, StringComparison.OrdinalIgnoreCase))
                ProviderInfo.Config.JoinSessionWithoutConfirmation = false;
        }
    }
}
