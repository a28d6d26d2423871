using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using GalroLio.Common;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace GalroLio.ServiceContract
{
    /// <summary>Privileged operations the desktop client asks the service for (WCF, see <see cref="RaServiceEndpoint"/>).</summary>
    [ServiceContract]
    public interface IRaService
    {
        [OperationContract] bool Idle();
        [OperationContract] ConfigUacResult DisablePromptsOnSecureDesktop(ref Dictionary<string, int> valueDataBackup, ref Dictionary<string, int> valueDataBackup64);
        [OperationContract] void RestorePromptsOnSecureDesktop(Dictionary<string, int> valueDataBackup, Dictionary<string, int> valueDataBackup64);
        [OperationContract] int StartAsUser(int handle);
        [OperationContract] void UpdateAndStartAsUser(string linkToSetup, int handle, string raConfigId);
        [OperationContract] MbsAccessResponse MbsAccessRequest();
        [OperationContract] MbsAccessResponse MbsAccessRequestExt(string args);
        [OperationContract] bool SaveRegistryValue(AltHRegistryKey.Key rootKey, string subKeyName, string valueName, object value, RegistryValueKind valueKind);
        [OperationContract] bool DeleteRegistryKey(AltHRegistryKey.Key rootKey, string subKeyName);
        [OperationContract] bool DeleteRegistryValue(AltHRegistryKey.Key rootKey, string subKeyName, string valueName);
        [OperationContract] void TerminateUnattendedAccess(bool isRestart);
        [OperationContract] string GetCommandLineConnectionInfo();
        [OperationContract] void TerminateIncomingConnection();
        [OperationContract] string GetDefaultUnattendedDisconnectMode();
        [OperationContract] bool MsUpdateAccount(string emailAddress, string password, out string errorMessage);
        [OperationContract] void MsCancelOperation();
        [OperationContract] bool MsIsAuthorized();
        [OperationContract] void AddSdMmf(int mmfMode, int pid);
        [OperationContract] void RemoveSdMmf(int mmfMode, int pid);
        [OperationContract] int GetRaServerPort();
        [OperationContract] void Stop();
    }

    /// <summary>Where the service offers IRaService: net.tcp on loopback, port from the app settings (default 8780).</summary>
    public static class RaServiceEndpoint
    {
        public static Uri Address => new Uri("net.tcp://127.0.0.1:" + GalroLio.CorpServices.ServiceSettings.Get("RaServicePort", "8780") + "/RaService");

        public static NetTcpBinding Binding() => new NetTcpBinding(SecurityMode.None);

        public static IRaService Connect() => new ChannelFactory<IRaService>(Binding(), new EndpointAddress(Address)).CreateChannel();
    }

    /// <summary>Registry roots a client may name.</summary>
    public static class AltHRegistryKey
    {
        public enum Key { LocalMachine, CurrentUser, Users, ClassesRoot }

        public static RegistryKey Transform(Key key)
        {
            switch (key)
            {
                case Key.CurrentUser: return Registry.CurrentUser;
                case Key.Users: return Registry.Users;
                case Key.ClassesRoot: return Registry.ClassesRoot;
                default: return Registry.LocalMachine;
            }
        }
    }

    public enum MbsAccessErrorCodes { NO_ERROR, ACCESS_DISABLED, OTHER_ERROR }

    [DataContract]
    public class MbsAccessResponse
    {
        [DataMember] public MbsAccessErrorCodes ErrorCode { get; set; }
        [DataMember] public string ErrorDetails { get; set; }
        /// <summary>Id and one-time password to connect with.</summary>
        [DataMember] public string ConnectionInfo { get; set; }

        public string Serialize() => JsonConvert.SerializeObject(this);
    }

    /// <summary>Arguments of an access request: "-user NAME -reason TEXT" (both optional).</summary>
    public class AccessRequestArgs
    {
        public string User { get; set; }
        public string Reason { get; set; }

        public static AccessRequestArgs FromArgs(string args)
        {
            var result = new AccessRequestArgs();
            string[] parts = (args ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i + 1 < parts.Length; i += 2)
            {
                if (parts[i] == "-user") result.User = parts[i + 1];
                else if (parts[i] == "-reason") result.Reason = parts[i + 1];
                else throw new ArgumentException("Unknown access request argument: " + parts[i]);
            }
            return result;
        }
    }
}
