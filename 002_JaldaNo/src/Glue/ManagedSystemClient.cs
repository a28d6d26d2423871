using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalroLio.Common.ManagedSystem
{
    public class LoginRequest
    {
        public string User { get; }
        public string Password { get; }

        public LoginRequest(string user, string password)
        {
            User = user;
            Password = password;
        }
    }

    public class LoginException : Exception
    {
        private readonly bool retryable;

        public LoginException(string message, bool retryable) : base(message)
        {
            this.retryable = retryable;
        }

        public bool IsRetryable() => retryable;
    }

    /// <summary>
    /// HTTP client of the managed-system backend (AppConfig.ManagedConfig.ConnectConfig): POST /login
    /// {user, password} answers {token, systemId}; GET /settings with the token answers the settings body.
    /// </summary>
    public class ManagedSystemClient : IDisposable
    {
        private readonly HttpClient http = new HttpClient();
        private event EventHandler LoggedIn;
        private event EventHandler SettingsChanged;
        private string token;
        private string systemId;

        public ManagedSystemClient()
        {
            http.Timeout = TimeSpan.FromSeconds(RaConfig.Instance.AppConfig.ManagedConfig.ConnectConfig.TimeoutSeconds);
        }

        /// <summary>The backend's address as the configuration gives it now (an import may move it).</summary>
        private static Uri Address(string path)
        {
            RaConnectConfig config = RaConfig.Instance.AppConfig.ManagedConfig.ConnectConfig;
            return new Uri(new ServerUri(AddressFamily.Unknown, config.Host, null, config.Port.ToString(), config.UseSsl) + "/" + path);
        }

        public void AddLoggedInHandler(EventHandler handler) => LoggedIn += handler;
        public void AddSettingsChangedHandler(EventHandler handler) => SettingsChanged += handler;

        /// <summary>
        /// Asks for the settings again after a reconnect, on a pool thread: the reconnect may come from a
        /// running fetch's import, which has to end and release the connection gate first.
        /// </summary>
        public void RequestSettingsRefresh() => Task.Run(() => SettingsChanged?.Invoke(this, EventArgs.Empty));

        public string GetToken() => token;
        public string GetSystemId() => systemId;

        /// <summary>Forgets the login after the hardware id changed.</summary>
        public void ForgetLogin() => token = null;

        public async Task<bool> LoginAsync(LoginRequest request, CancellationToken cancel)
        {
            var body = new JObject { ["user"] = request.User, ["password"] = request.Password };
            HttpResponseMessage response = await http.PostAsync(Address("login"), new StringContent(body.ToString(), Encoding.UTF8, "application/json"), cancel);
            if (!response.IsSuccessStatusCode)
                throw new LoginException(response.ReasonPhrase, (int)response.StatusCode >= 500);
            JObject answer = JObject.Parse(await response.Content.ReadAsStringAsync());
            token = (string)answer["token"];
            systemId = (string)answer["systemId"];
            LoggedIn?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public async Task<string> GetSettingsAsync(CancellationToken cancel)
        {
            if (token == null)
                throw new LoginException("Not logged in", false);
            var request = new HttpRequestMessage(HttpMethod.Get, Address("settings"));
            request.Headers.Add("Authorization", "Bearer " + token);
            HttpResponseMessage response = await http.SendAsync(request, cancel);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null;
        }

        public void Dispose() => http.Dispose();
    }

    public class ConfigLoadException : Exception
    {
        public ConfigLoadException(string message) : base(message)
        {
        }
    }

    /// <summary>Keeps the managed system id (file ManagedSystemId beside the configuration).</summary>
    public class ConfigStore
    {
        private static string FilePath => Path.Combine(Path.GetDirectoryName(RaConfig.FilePath), "ManagedSystemId");

        public static Guid? ReadSystemId() => File.Exists(FilePath) && Guid.TryParse(File.ReadAllText(FilePath), out Guid id) ? id : (Guid?)null;

        public void SaveSystemId(string systemId, object unused)
        {
            if (!Guid.TryParse(systemId, out Guid id))
                throw new ConfigLoadException("No managed system id: " + systemId);
            File.WriteAllText(FilePath, id.ToString());
        }

        public Task SaveSystemIdAsync(string systemId) => Task.Run(() => SaveSystemId(systemId, null));
    }

    /// <summary>Lets one operation run at a time.</summary>
    public class ConnectionGate
    {
        private int taken;

        public ConnectionGate(bool initiallyTaken)
        {
            taken = initiallyTaken ? 1 : 0;
        }

        public bool IsTaken() => Volatile.Read(ref taken) == 1;
        public void Take() => Interlocked.Exchange(ref taken, 1);
        public void Release() => Interlocked.Exchange(ref taken, 0);
    }

    public class RetryPolicy
    {
        public int MaxAttempts { get; }
        public TimeSpan FirstDelay { get; }
        public int MaxDelayMs { get; }
        public bool Jitter { get; }

        public RetryPolicy(int maxAttempts, TimeSpan firstDelay, int maxDelayMs, bool jitter)
        {
            MaxAttempts = maxAttempts;
            FirstDelay = firstDelay;
            MaxDelayMs = maxDelayMs;
            Jitter = jitter;
        }

        /// <summary>Same policy.</summary>
        public bool IsSame(RetryPolicy other) => ReferenceEquals(this, other);
    }

    /// <summary>Waits between attempts: 5 s doubling up to the policy's maximum; 0 attempts means no limit.</summary>
    public class RetryHandler
    {
        public class RetryEventArgs
        {
            private readonly int delay;
            public RetryEventArgs(int delay) { this.delay = delay; }
            public int Delay() => delay;
        }

        public delegate void RetryEventHandler(RetryEventArgs args);

        public readonly RetryPolicy Policy;
        public event RetryEventHandler Retrying;
        private int attempts;
        private int delay;

        public RetryHandler(RetryPolicy policy)
        {
            Policy = policy;
            delay = Math.Max((int)policy.FirstDelay.TotalMilliseconds, 5000);
        }

        public async Task<bool> WaitBeforeRetryAsync(CancellationToken cancel)
        {
            if (Policy.MaxAttempts > 0 && ++attempts > Policy.MaxAttempts)
                return false;
            Retrying?.Invoke(new RetryEventArgs(delay));
            try { await Task.Delay(delay, cancel); }
            catch (TaskCanceledException) { return false; }
            delay = Math.Min(delay * 2, Policy.MaxDelayMs);
            return true;
        }
    }

    /// <summary>Calls its handler every 10 minutes so the session is made again if it dropped.</summary>
    public class ReconnectTimer
    {
        public delegate void ReconnectHandler();

        private Timer timer;

        public bool IsRunning() => timer != null;

        public void Start(ReconnectHandler handler) => timer = new Timer(_ => handler(), null, 600000, 600000);

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    public class SettingsImportedArgs
    {
        public DateTime ImportedAt { get; } = DateTime.UtcNow;
    }
}

namespace GalroLio.Common.ManagedSystem.SettingsService
{
    public class MsSettingsResponse
    {
        public string Body { get; set; }
        public string LastModified { get; set; }
        public string Name { get; set; }
    }

    public class HttpApiException : Exception
    {
        public HttpStatusCode StatusCode { get; }

        public HttpApiException(HttpStatusCode status, string message) : base(message)
        {
            StatusCode = status;
        }

    }

    /// <summary>Reads the settings document the backend's answer names: {name, lastModified, body}.</summary>
    public class SettingsClient
    {
        public Task<MsSettingsResponse> ParseSettingsAsync(string answer, CancellationToken cancel)
        {
            JObject json;
            try { json = JObject.Parse(answer); }
            catch (JsonException ex) { throw new HttpApiException(HttpStatusCode.BadRequest, ex.Message); }
            if (json["body"] == null)
                throw new HttpApiException(HttpStatusCode.NotFound, "No settings");
            return Task.FromResult(new MsSettingsResponse
            {
                Body = json["body"].Type == JTokenType.String ? (string)json["body"] : json["body"].ToString(),
                LastModified = (string)json["lastModified"],
                Name = (string)json["name"]
            });
        }
    }
}
