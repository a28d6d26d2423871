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

    public enum ClientControlState { ConnectionInProgress, FullControl, ViewOnly, ConnectionPaused, ClientCommandLineAccessState, Disconnected }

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

    /// <summary>A contact of the address book or of the recent servers list.</summary>
    public class RaClientAddressBookItem
    {
        public string Id { get; set; }
        public string ContactName { get; set; }
        public string ComputerName { get; set; }
        public string Comment { get; set; }

        public string GetDisplayName()
        {
            var name = string.IsNullOrEmpty(ContactName) ? ComputerName : ContactName;
            return string.IsNullOrEmpty(name) ? Id : string.Format("{0} ({1})", name, Id);
        }

        public void Copy(RaClientAddressBookItem target)
        {
            target.Id = Id;
            target.ContactName = ContactName;
            target.ComputerName = ComputerName;
            target.Comment = Comment;
        }
    }

    /// <summary>A list of contacts, newest first, at most MaxItems long.</summary>
    public class RaClientAddressBook
    {
        public int MaxItems { get; set; } = 20;
        public List<RaClientAddressBookItem> Items { get; set; } = new List<RaClientAddressBookItem>();

        public RaClientAddressBookItem GetItem(string id) => Items.FirstOrDefault(item => item.Id == id);

        /// <summary>Puts the id first (keeping what is known of it) and drops what exceeds MaxItems.</summary>
        public void AddFirst(string id)
        {
            var item = GetItem(id) ?? new RaClientAddressBookItem { Id = id };
            Items.Remove(item);
            Items.Insert(0, item);
            if (MaxItems > 0 && Items.Count > MaxItems)
                Items.RemoveRange(MaxItems, Items.Count - MaxItems);
        }

        public void Remove(string id) => Items.RemoveAll(item => item.Id == id);
    }

    /// <summary>The viewer's settings.</summary>
    public class RaClientConfig
    {
        public bool FullScreenMode { get; set; }
        public RaClientAddressBook ServersList { get; set; } = new RaClientAddressBook();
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
