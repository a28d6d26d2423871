using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using GalroLio.Common.ManagedSystem;
using Newtonsoft.Json;

namespace GalroLio.Common
{
    /// <summary>Which parts of the configuration a change touched.</summary>
    public class ConfigChangedArgs : EventArgs
    {
        public bool ConnectionChanged { get; set; }
        public bool ManagedSystemChanged { get; set; }

        /// <summary>Whether the graphical interface is on after the change (managed installs can turn it off).</summary>
        public bool guiEnabled => RaConfig.Instance.AppConfig.ManagedConfig.GuiEnabled;
    }

    /// <summary>The program's configuration, kept as JSON in <see cref="FilePath"/>.</summary>
    public class RaConfig
    {
        public delegate void SettingsImportedHandler(object args);

        private static RaConfig instance;
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Where the configuration lives: the app setting RaConfigPath (relative to the program's folder),
        /// else beside the program. The client and the service of one installation read the same file.
        /// </summary>
        public static string FilePath { get; set; } = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            GalroLio.CorpServices.ServiceSettings.Get("RaConfigPath", "RaConfig.json")));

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

        /// <summary>Reads the file again and tells the listeners what changed; nothing when the file holds this configuration.</summary>
        public static void Reload()
        {
            RaConfig old = Instance, config = Load();
            if (JsonConvert.SerializeObject(config) == JsonConvert.SerializeObject(old))
                return;
            lock (SyncRoot) { instance = config; }
            Changed?.Invoke(config, new ConfigChangedArgs { ConnectionChanged = old.ConnectionJson() != config.ConnectionJson(),
                ManagedSystemChanged = JsonConvert.SerializeObject(old.ManagedSystemConfig) != JsonConvert.SerializeObject(config.ManagedSystemConfig) });
        }

        /// <summary>
        /// Reads the file again whenever the other program of this installation (client or service) changes
        /// it, once the writes have settled; <see cref="Reload"/> tells the listeners only what changed.
        /// Disposing the watcher ends it.
        /// </summary>
        public static FileSystemWatcher WatchFile()
        {
            var reloadTimer = new Timer(delegate
            {
                try
                {
                    Reload();
                }
                catch (Exception ex)
                {
                    ServiceLog.InfoException("RaConfig.Reload", ex);
                }
            });
            var watcher = new FileSystemWatcher(Path.GetDirectoryName(FilePath), Path.GetFileName(FilePath));
            FileSystemEventHandler changed = (sender, e) => reloadTimer.Change(300, Timeout.Infinite);
            watcher.Changed += changed;
            watcher.Created += changed;
            watcher.Renamed += (sender, e) => changed(sender, e);
            watcher.Disposed += (sender, e) => reloadTimer.Dispose();
            watcher.EnableRaisingEvents = true;
            return watcher;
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

        /// <summary>The servers' addresses and whether incoming connections are prevented (not the interface switch, which an import changes).</summary>
        private string ConnectionJson() => JsonConvert.SerializeObject(new object[] { AppConfig.ManagedConfig.ConnectConfig, AppConfig.RelayConfig, AppConfig.EntryConfig, ServerConfig.PreventIncomingConnection });

        /// <summary>Saved places of the client's windows, by WindowConfig.Name (the dialog's WindowConfigName).</summary>
        public List<WindowConfig> WindowsSettings { get; set; } = new List<WindowConfig>();
        /// <summary>The client's settings (address book, servers connected to).</summary>
        public RaClientConfig ClientConfig { get; set; } = new RaClientConfig();

        // Options dialog (client): pages load from and save to these.
        public const string OptionName_PreventInConnection = "PreventInConnection";
        public const string OptionName_UnattendedAccessEnabled = "UnattendedAccessEnabled";
        public const string OptionName_CommandLineAccessEnabled = "CommandLineAccessEnabled";
        public const string OptionName_JoinSessionModeItem = "JoinSessionModeItem";
        public const string OptionName_CustomPasswordsEnabled = "CustomPasswordsEnabled";
        public const string OptionName_TwoFaEnabled = "TwoFaEnabled";
        public bool ShutdownIfInactive { get; set; }
        public int InactivityInterval { get; set; } = 30;
        public TimeUnits.TimeUnitsEnum InactivityIntervalUnits { get; set; }
        public RaAudioConfig AudioConfig { get; set; } = new RaAudioConfig();
        public RaLoggerConfig LoggerConfig { get; set; } = new RaLoggerConfig();
        public RaFileTransferConfig FileTransferConfig { get; set; } = new RaFileTransferConfig();

        /// <summary>Saves; with notify the listeners of <see cref="Changed"/> are told the settings changed.</summary>
        public void Save(bool notify)
        {
            Save();
            if (notify)
                Changed?.Invoke(this, new ConfigChangedArgs { ConnectionChanged = true });
        }

        /// <summary>The e-mail address the licence was activated with.</summary>
        public string GetUserEMail() => RaLicenseSettings.Instance.UserEmail;
        /// <summary>The folder chat files are kept in.</summary>
        public string ChatFilesDirectory { get; set; } = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorvaTia", "Chats");

        /// <summary>Opens functions meant for managed systems (remote print) for debugging.</summary>
        public bool DebugOpenManagedFunctions { get; set; }

        /// <summary>The product's version (ProgramInfo).</summary>
        public static Version ProductVersion => RaConfigStatic.ProductVersion;
    }

    public class RaManagedSystemConfig
    {
        public bool IsActive { get; set; }
        public string ProviderId { get; set; }
        public string Login { get; set; }

        /// <summary>Joins the managed system with a provider id, or leaves it when the id is null.</summary>
        public void Init(string login, Guid? providerId, MsConnectResponse.MsAccountType accountType, string token, string name)
        {
            Login = login;
            ProviderId = providerId?.ToString();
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
        public bool ConfirmIncomingConnection { get; set; } = true;
        public bool RestartOnSwitchDesktopV2 { get; set; }
        public bool DefaultShutdownAppOnInConnectionsTerminate { get; set; }
        public int InvitationLifetime { get; set; } = 1;
        public TimeUnits.TimeUnitsEnum InvitationLifetimeUnits { get; set; } = TimeUnits.TimeUnitsEnum.Days;
        public bool DefaultClientControlEnabled { get; set; } = true;
        public bool CustomPasswordActsAsPin { get; set; }
        public bool DisconnectIfInactive { get; set; }
        public int DisconnectIfInactiveMinutes { get; set; } = 30;
        /// <summary>The connection mode chosen last: control a remote computer (else allow remote control).</summary>
        public bool ControlRemoteComputer { get; set; } = true;

        /// <summary>The password a partner gives to connect to this computer (shown on the home panel).</summary>
        public string SessionPassword { get; set; }

        /// <summary>A new random six-character password.</summary>
        public void GenerateNewSessionPassword()
        {
            const string chars = "abcdefghkmnpqrstuvwxyz23456789";
            var random = new Random();
            var text = new char[6];
            for (int i = 0; i < text.Length; i++)
                text[i] = chars[random.Next(chars.Length)];
            SessionPassword = new string(text);
        }

        /// <summary>An id is nine digits.</summary>
        public static bool IsValidId(string id) => id != null && id.Length == 9 && id.All(char.IsDigit);

        /// <summary>A piece of typed or pasted text may be part of an id: digits and spaces only.</summary>
        public static bool IsValidIdFragment(string text) => !string.IsNullOrEmpty(text) && text.All(c => char.IsDigit(c) || c == ' ');

        /// <summary>The id in a formatted text such as "123 456 789" (the spaces and dashes removed).</summary>
        public static string ExtractIdFromFormattedString(string text) => text == null ? null : new string(text.Where(c => c != ' ' && c != '-').ToArray()).Trim();

        /// <summary>"123456789" as "123 456 789"; other text as it is.</summary>
        public static string FormatId(string id) => IsValidId(id) ? string.Format("{0} {1} {2}", id.Substring(0, 3), id.Substring(3, 3), id.Substring(6)) : id;

        /// <summary>A partner id is a valid id other than this computer's own.</summary>
        public bool IsValidRemoteId(string id) => IsValidId(id) && id != Id;

        /// <summary>Partners joining through unattended access must still be confirmed here.</summary>
        public bool UnattendedAccessConfirmation { get; set; }
        /// <summary>The RSA key pair of incoming encrypted sessions: the public key (CSP blob, base64) and the whole pair (XML).</summary>
        public string RsaPublicKeyBase64 { get; set; }
        public string RsaKeyPairXml { get; set; }

        /// <summary>A new RSA key pair replaces the old one.</summary>
        public void GenerateRsaKeyPair()
        {
            using (var rsa = new RSACryptoServiceProvider(2048))
            {
                RsaKeyPairXml = rsa.ToXmlString(true);
                RsaPublicKeyBase64 = Convert.ToBase64String(rsa.ExportCspBlob(false));
            }
        }

        /// <summary>Turns unattended access on with a key pair; true when something changed.</summary>
        public bool ConfigureUnattendedAccess()
        {
            bool changed = false;
            if (!UnattendedAccessEnabled)
            {
                UnattendedAccessEnabled = true;
                changed = true;
            }
            if (string.IsNullOrEmpty(RsaPublicKeyBase64))
            {
                GenerateRsaKeyPair();
                changed = true;
            }
            return changed;
        }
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

        /// <summary>The secret under the name the options page uses.</summary>
        [JsonIgnore]
        public string SecretCode => Secret;
        public RaTwoFaAltCodes AlternativeCodes { get; set; } = new RaTwoFaAltCodes();

        /// <summary>Takes the secret set up in the 2FA dialog and turns 2FA on.</summary>
        public void AcceptParameters(RaTwoFaParameters parameters)
        {
            Secret = parameters.Secret;
            Enabled = true;
        }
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

        /// <summary>Raised when the attempts were reset (a login succeeded or the user unblocked).</summary>
        public event EventHandler OnUpdateEventHandler;

        /// <summary>When the ban ends, in local time.</summary>
        public string GetUnlockTimeFormatted() => (LastFail + TimeSpan.FromMinutes(BanMinutes)).ToLocalTime().ToString("T");

        /// <summary>Lifts the ban.</summary>
        public void Unblock()
        {
            Fails = 0;
            OnUpdateEventHandler?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RaAppConfig
    {
        public RaManagedConfig ManagedConfig { get; set; } = new RaManagedConfig();
        /// <summary>The unattended-access relay.</summary>
        public RaConnectConfig RelayConfig { get; set; } = new RaConnectConfig { Port = 8444 };
        /// <summary>The engine's entry, where partners on this machine connect (Host is not read).</summary>
        public RaConnectConfig EntryConfig { get; set; } = new RaConnectConfig { Port = 8445 };
    }

    public class RaManagedConfig
    {
        public RaConnectConfig ConnectConfig { get; set; } = new RaConnectConfig { Port = 8443 };

        /// <summary>False when the management turned the client's graphical interface off.</summary>
        public bool GuiEnabled { get; set; } = true;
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
        public int DcLanListeningPort { get; set; } = 5650;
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

    public enum ApplyReservedKeyCombinationsMode { Local, Remote, FullScreenOnly }

    public class RaAudioConfig
    {
        public bool DefaultSoundOutEnabled { get; set; } = true;
    }

    public class RaLoggerConfig
    {
        public TorbeRo.Base.LoggingLevel LoggingLevel { get; set; } = TorbeRo.Base.LoggingLevel.Low;

        /// <summary>The log of the last incoming command-line session, in the Logs folder beside the programs.</summary>
        public string CommandLineAccessLastSessionFullLogFileName() =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "CommandLineAccessLastSession.log");
    }

    public class RaFileTransferConfig
    {
        /// <summary>The folder received files go to.</summary>
        public string DstBaseDirectory { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        /// <summary>The folders last shown in the transfer dialog, by name (a partner's name, or "Local").</summary>
        public RaFileTransferDirectories LastDirectories { get; set; } = new RaFileTransferDirectories();

        /// <summary>Shows the received-files folder in the file manager.</summary>
        public void OpenDstBaseDirectory(bool topmost)
        {
            System.IO.Directory.CreateDirectory(DstBaseDirectory);
            System.Diagnostics.Process.Start(DstBaseDirectory);
        }
    }

    /// <summary>What the 2FA set-up dialog hands to the configuration.</summary>
    public class RaTwoFaParameters
    {
        public string Secret { get; set; }
    }

    /// <summary>The 2FA backup codes (one-time codes for when the authenticator is not at hand).</summary>
    public class RaTwoFaAltCodes
    {
        public List<string> Codes { get; set; } = new List<string>();

        public bool IsEmpty() => Codes.Count == 0;

        /// <summary>Replaces the codes with ten new random eight-digit ones.</summary>
        public void Generate()
        {
            Codes.Clear();
            using (var rng = RandomNumberGenerator.Create())
            {
                var bytes = new byte[4];
                for (int i = 0; i < 10; i++)
                {
                    rng.GetBytes(bytes);
                    Codes.Add((BitConverter.ToUInt32(bytes, 0) % 100000000).ToString("D8"));
                }
            }
        }
    }

    /// <summary>Units of the time spans the options pages set.</summary>
    public static class TimeUnits
    {
        public enum TimeUnitsEnum { Minutes, Hours, Days }
    }

    /// <summary>A custom password made up for the user (the create-password dialog's "regenerate").</summary>
    public class RaCustomPassword
    {
        public string Password { get; private set; }

        public static RaCustomPassword GenerateNew()
        {
            const string chars = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            var bytes = new byte[10];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            var password = new StringBuilder();
            foreach (var b in bytes)
                password.Append(chars[b % chars.Length]);
            return new RaCustomPassword { Password = password.ToString() };
        }
    }
}

namespace TorbeRo.Base
{
    /// <summary>How much the client logs.</summary>
    public enum LoggingLevel { None, Low, High, Debug }
}

namespace GalroLio.Common
{
    public class RaFileTransferDirectory
    {
        public RaFileTransferDirectory() { }
        public RaFileTransferDirectory(string name, string directory) { Name = name; Directory = directory; }
        public string Name { get; set; }
        public string Directory { get; set; }
    }

    public class RaFileTransferDirectories
    {
        public List<RaFileTransferDirectory> Items { get; set; } = new List<RaFileTransferDirectory>();

        /// <summary>The folder last used under this name; null when none.</summary>
        public string GetDirectory(string name) => Items.FirstOrDefault(item => item.Name == name)?.Directory;

        public void Update(RaFileTransferDirectory directory)
        {
            Items.RemoveAll(item => item.Name == directory.Name);
            Items.Add(directory);
        }
    }
}
