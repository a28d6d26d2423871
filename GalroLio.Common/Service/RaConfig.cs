using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GalroLio.Common.ManagedSystem;
using Newtonsoft.Json;

namespace GalroLio.Common
{
    /// <summary>Which parts of the configuration a change touched.</summary>
    public class ConfigChangedArgs : EventArgs
    {
        public bool ConnectionChanged { get; set; }
        public bool ManagedSystemChanged { get; set; }

        /// <summary>The same flags under the second naming style the callers use.</summary>
        public bool kp => ConnectionChanged;
        public bool kQ => ManagedSystemChanged;
    }

    /// <summary>The program's configuration, kept as JSON in <see cref="FilePath"/>.</summary>
    public class RaConfig
    {
        public delegate void SettingsImportedHandler(object args);

        private static RaConfig instance;
        private static readonly object SyncRoot = new object();

        /// <summary>Where the configuration lives; beside the program unless set otherwise.</summary>
        public static string FilePath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RaConfig.json");

        /// <summary>The licence service's support address (the client prints it with licence errors).</summary>
        public static string SupportEmail => LicenseProvider.Get().GetSupportEmail();

        /// <summary>The product's display name (dialog titles, state texts).</summary>
        public static string ProductName => RaConfigStatic.ProductDisplayName;

        public static RaConfig Instance
        {
            get { lock (SyncRoot) { return instance ?? (instance = Load()); } }
        }

        /// <summary>Raised after the configuration changed through an import or a reload.</summary>
        public static event EventHandler<ConfigChangedArgs> Changed;

        public RaManagedSystemConfig ManagedSystemConfig { get; set; } = new RaManagedSystemConfig();
        public RaServerConfig ServerConfig { get; set; } = new RaServerConfig();
        public RaAppConfig AppConfig { get; set; } = new RaAppConfig();
        public RaAppFeaturesConfig AppFeaturesConfig { get; set; } = new RaAppFeaturesConfig();
        public RaNetworkConfig NetworkConfig { get; set; } = new RaNetworkConfig();

        [JsonIgnore]
        public bool ManagedSystemConnectCondition => ManagedSystemConfig.IsActive && !ServerConfig.PreventIncomingConnection;

        public string GetComputerName() => Environment.MachineName;

        /// <summary>Reads the file, or starts from defaults when there is none.</summary>
        public static RaConfig Load()
        {
            RaConfig config = File.Exists(FilePath) ? JsonConvert.DeserializeObject<RaConfig>(File.ReadAllText(FilePath)) : null;
            return config ?? new RaConfig();
        }

        /// <summary>Reads the file again and tells the listeners.</summary>
        public static void Reload()
        {
            lock (SyncRoot) { instance = Load(); }
            Changed?.Invoke(instance, new ConfigChangedArgs { ConnectionChanged = true, ManagedSystemChanged = true });
        }

        public void Save()
        {
            lock (SyncRoot) { File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented)); }
        }

        /// <summary>Merges settings given as JSON into this configuration and saves it; false when the JSON is bad.</summary>
        public bool ImportFromJson(string json)
        {
            string connection = ConnectionJson(), managed = JsonConvert.SerializeObject(ManagedSystemConfig);
            try
            {
                lock (SyncRoot) { JsonConvert.PopulateObject(json, this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace }); }
                Save();
            }
            catch (Exception ex)
            {
                ServiceLog.InfoException("ImportFromJson", ex);
                return false;
            }
            // Only what the import changed is reported: a reconnect re-reads the settings, which must not reconnect again.
            Changed?.Invoke(this, new ConfigChangedArgs { ConnectionChanged = connection != ConnectionJson(), ManagedSystemChanged = managed != JsonConvert.SerializeObject(ManagedSystemConfig) });
            return true;
        }

        private string ConnectionJson() => JsonConvert.SerializeObject(new object[] { AppConfig, ServerConfig.PreventIncomingConnection });

        /// <summary>Saved places of the client's windows, by WindowConfig.Name (the dialog's WindowConfigName).</summary>
        public List<WindowConfig> WindowsSettings { get; set; } = new List<WindowConfig>();
    }

    public class RaManagedSystemConfig
    {
        public bool IsActive { get; set; }
        public string ProviderId { get; set; }
        public string Login { get; set; }
        public MsConnectResponse.MsAccountType AccountType { get; set; }

        /// <summary>Joins the managed system with a provider id, or leaves it when the id is null.</summary>
        public void Init(string login, Guid? providerId, MsConnectResponse.MsAccountType accountType, string token, string name)
        {
            Login = login;
            ProviderId = providerId?.ToString();
            AccountType = accountType;
            IsActive = providerId.HasValue;
        }
    }

    public class RaServerConfig
    {
        public string Id { get; set; }
        public bool PreventIncomingConnection { get; set; }
        public bool IsEncryptionRequired { get; set; }
        public bool UnattendedAccessEnabled { get; set; }
        public bool CommandLineAccessEnabled { get; set; }
        public JoinSessionMode JoinSessionMode { get; set; }
        public RaCustomPasswords CustomPasswords { get; set; } = new RaCustomPasswords();
        public RaTwoFaConfig TwoFa { get; set; } = new RaTwoFaConfig();
        public RaPasswordConfig Password { get; set; } = new RaPasswordConfig();

        [JsonIgnore]
        public bool CommandLineAccessEnabledExt => UnattendedAccessEnabled && CommandLineAccessEnabled;

        /// <summary>A new random nine-digit id.</summary>
        public void GenerateNewId()
        {
            Id = new Random().Next(100000000, 999999999).ToString();
        }
        public bool DefaultClientControlEnabled { get; set; } = true;
    }

    /// <summary>Passwords for unattended access, kept as SHA-256 hashes.</summary>
    public class RaCustomPasswords
    {
        public List<string> Hashes { get; set; } = new List<string>();

        [JsonIgnore]
        public bool IsSet => Hashes.Count > 0;

        public static string Hash(string password)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty)));
        }

        public bool Validate(string password) => Hashes.Contains(Hash(password));
    }

    public class RaTwoFaConfig
    {
        public bool Enabled { get; set; }
        /// <summary>Base32 TOTP secret.</summary>
        public string Secret { get; set; }

        [JsonIgnore]
        public bool EnabledExt => Enabled && !string.IsNullOrEmpty(Secret);
    }

    public class RaPasswordConfig
    {
        public RaLoginAttempts LoginAttempts { get; set; } = new RaLoginAttempts();
    }

    /// <summary>Failed logins: after MaxFails failures logins are banned for BanMinutes.</summary>
    public class RaLoginAttempts
    {
        public int MaxFails { get; set; } = 5;
        public int BanMinutes { get; set; } = 10;
        public int Fails { get; set; }
        public DateTime LastFail { get; set; }

        public void OnSuccess() => Fails = 0;

        public void OnFail(string source)
        {
            Fails++;
            LastFail = DateTime.UtcNow;
            ServiceLog.DebugArgs("{0}: failed login {1}", source, Fails);
        }

        public bool AreBanned() => Fails >= MaxFails && DateTime.UtcNow - LastFail < TimeSpan.FromMinutes(BanMinutes);
    }

    public class RaAppConfig
    {
        public RaManagedConfig ManagedConfig { get; set; } = new RaManagedConfig();
        /// <summary>The unattended-access relay.</summary>
        public RaConnectConfig RelayConfig { get; set; } = new RaConnectConfig { Port = 8444 };
    }

    public class RaManagedConfig
    {
        public RaConnectConfig ConnectConfig { get; set; } = new RaConnectConfig { Port = 8443 };
    }

    /// <summary>Address of one of the maker's servers; points at this machine unless set otherwise.</summary>
    public class RaConnectConfig
    {
        public string Host { get; set; } = "127.0.0.1";
        public int Port { get; set; }
        public bool UseSsl { get; set; }
        public int TimeoutSeconds { get; set; } = 30;
    }

    public class RaAppFeaturesConfig
    {
        public RaUpdateConfig UpdateConfig { get; set; } = new RaUpdateConfig();
    }

    public class RaUpdateConfig
    {
        public bool ModeAuto { get; set; }
        public bool IsDebug { get; set; }
    }

    /// <summary>How the programs reach the internet: the proxy settings of the options dialog.</summary>
    public class RaNetworkConfig
    {
        public ProxyServerConfigMode ProxyServerConfigMode { get; set; }
        public string ProxyServerHost { get; set; }
        public string ProxyServerPort { get; set; }
        public bool ProxyServerUseBasicAuth { get; set; }
        public string ProxyServerUserName { get; set; }
        public string ProxyServerPassword { get; set; }
    }

    /// <summary>
    /// The proxy mode. The client names each mode twice (options page: SystemWideSettings,
    /// ConfiguredManually; on/off view: Auto, On, Off), so the second names are aliases.
    /// </summary>
    public enum ProxyServerConfigMode
    {
        SystemWideSettings = 0,
        ConfiguredManually = 1,
        NoProxy = 2,
        Auto = SystemWideSettings,
        On = ConfiguredManually,
        Off = NoProxy
    }

    /// <summary>A client window's saved place (BaseDialogExtension.SaveWindowLocation).</summary>
    public class WindowConfig
    {
        public string Name { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        /// <summary>0 horizontal, 1 vertical (the values of the WPF Orientation; the service has no WPF).</summary>
        public int Orientation { get; set; }
        public bool IsPinned { get; set; }
        public bool Topmost { get; set; }
    }
}
