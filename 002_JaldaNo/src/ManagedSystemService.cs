/*
 * Keeps one shared service object that connects to the Managed System, logs in and imports
 * GalroLio settings into RaConfig. Start and OnConfigChanged read RaConfig to decide whether to
 * connect or disconnect. Connect creates the client, starts a session on a worker thread and
 * starts the reconnect timer. UploadFileAsync logs in and, if that succeeds without cancellation,
 * calls CloseAsync, which fetches the settings, adds metadata and imports them. Both long
 * operations share one cancellation source guarded by connectionGate, so starting one cancels the
 * other and waits for it to finish.
 */
using GalroLio.Common;
using GalroLio.Common.ManagedSystem;
using GalroLio.Common.ManagedSystem.SettingsService;
using GalroLio.CorpServices;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Подключение к Managed System, вход в систему и получение настроек GalroLio
/// </summary>
public class ManagedSystemService : IFileTransfer
{
	#region Константы

	private const string CustomReadyListenersLoggerName = "RaManagedSystem";

	#endregion

	#region Поля

	/// <summary>
	/// Единственный экземпляр службы
	/// </summary>
	private static ManagedSystemService instance;

	/// <summary>
	/// Сессия, работающая с подключением Managed System
	/// </summary>
	private MbsSession session;

	/// <summary>
	/// Клиент Managed System
	/// </summary>
	private ManagedSystemClient client;

	/// <summary>
	/// Источник токенов отмены текущей операции
	/// </summary>
	private CancellationTokenSource cancellationSource;

	/// <summary>
	/// Вызывается после импорта настроек
	/// </summary>
	public RaConfig.SettingsImportedHandler SettingsImported;

	/// <summary>
	/// Признак того, что конфигурация была загружена
	/// </summary>
	private bool configurationLoaded;

	/// <summary>
	/// Объект синхронизации подключения и отключения
	/// </summary>
	private readonly object connectionLock = new object();

	/// <summary>
	/// Started once by Connect and stopped by DisconnectClient; each tick calls OnReconnect, which
	/// restarts the session.
	/// </summary>
	private readonly ReconnectTimer reconnectTimer = new ReconnectTimer();

	private readonly SettingsClient settingsClient = new SettingsClient();

	/// <summary>
	/// Receives the client's system id from LoadConfiguration and WaitForConfigAsync.
	/// </summary>
	private readonly ConfigStore configStore = new ConfigStore();

	/// <summary>
	/// Ограничитель одновременного выполнения операций
	/// </summary>
	private readonly ConnectionGate connectionGate = new ConnectionGate(false);

	/// <summary>
	/// Параметры повторных запросов при ошибках
	/// </summary>
	private readonly RetryPolicy shortRetryPolicy = new RetryPolicy(0, TimeSpan.Zero, 900000, false);

	/// <summary>
	/// Параметры повторных запросов, когда настройки не найдены
	/// </summary>
	private readonly RetryPolicy longRetryPolicy = new RetryPolicy(0, TimeSpan.Zero, 14400000, false);

	/// <summary>
	/// Синхронизатор загрузки конфигурации
	/// </summary>
	private readonly object configLock = new object();

	#endregion

	/// <summary>
	/// Creates the instance on the first call; every later call returns that same object.
	/// </summary>
	public static ManagedSystemService GetInstance()
	{
		if (instance == null)
		{
			instance = new ManagedSystemService();
		}
		return instance;
	}

	/// <summary>
	/// Есть ли активная сессия
	/// </summary>
	public bool HasSession
	{
		get
		{
			// Reads the field once, so the null check and GetToken use the same client even if
			// DisconnectClient clears the field in between.
			ManagedSystemClient currentClient = client;
			return currentClient != null && !string.IsNullOrEmpty(currentClient.GetToken());
		}
	}

	public void Start()
	{
		// Runs first so that the logging and the connect decision read the boot-restore-adjusted
		// configuration.
		SyncBootRestoreState();
		LogConnectionState();
		ConnectIfEnabled();
	}

	public void Stop()
	{
		DisconnectClient();
	}

	public void RefreshConnection()
	{
		// Unlike OnConfigChanged, this never disconnects when the connect condition is false.
		ConnectIfEnabled();
	}

	public void OnConfigChanged(ConfigChangedArgs args)
	{
		try
		{
			// Changes to any other settings are ignored here.
			if (args.ConnectionChanged || args.ManagedSystemChanged)
			{
				LogConnectionState();
				if (RaConfig.Instance.ManagedSystemConnectCondition)
				{
					// If a client already exists, Connect asks it to refresh settings and restarts
					// the session instead of creating a new client.
					Connect();
				}
				else
				{
					DisconnectClient();
				}
			}
		}
		catch (Exception ex)
		{
			ServiceLog.InfoException(string.Format(Resources2.Messages.bb(), Resources2.Messages.bD()), ex);
		}
	}

	/// <summary>
	/// Вход в Managed System
	/// </summary>
	public async Task UploadFileAsync(string userName, string password, StatusCallback onCompleted, bool retryOnFailure)
	{
		string statusMessage = string.Format(Resources2.Messages.bI(), Resources2.Messages.bD());
		ServiceLog.Debug(statusMessage);

		// Cancels and waits out any login or settings fetch already running, then takes the gate
		// with a fresh token source.
		ResetCancellation();

		bool loginSucceeded = false;
		string errorMessage = null;
		// Ensures onCompleted fires once, after the first attempt, however many retries follow.
		bool callbackPending = true;

		try
		{
			LoginRequest loginRequest = new LoginRequest(userName, password);
			RetryHandler retryHandler = null;

			while (true)
			{
				bool shouldRetry = false;

				try
				{
					loginSucceeded = await client.LoginAsync(loginRequest, cancellationSource.Token);
				}
				catch (LoginException ex)
				{
					errorMessage = ex.Message;
					ServiceLog.ErrorArgs(Resources2.Messages.aS(), new object[] { statusMessage, errorMessage });
					// Only LoginException is handled per attempt; any other exception leaves the
					// loop through the outer catch.
					shouldRetry = ex.IsRetryable();
				}

				if (callbackPending)
				{
					callbackPending = false;
					bool resultSuccess = loginSucceeded;
					if (onCompleted != null)
					{
						onCompleted(resultSuccess, errorMessage);
					}

					if (shouldRetry)
					{
						// Only after the first attempt does a retryable failure wait until
						// LoadConfiguration has once succeeded.
						await WaitForConfigAsync();
					}
				}

				// With retryOnFailure false, a failed login yields onCompleted(false, message) and
				// exactly one attempt.
				if (loginSucceeded || cancellationSource.IsCancellationRequested || !retryOnFailure)
				{
					break;
				}

				EnsureRetryHandler(ref retryHandler, shortRetryPolicy, statusMessage);
				// A false result, for example after cancellation or when the policy allows no more
				// retries, ends the loop.
				if (!await retryHandler.WaitBeforeRetryAsync(cancellationSource.Token))
				{
					break;
				}
			}
		}
		catch (Exception ex)
		{
			ServiceLog.InfoException(statusMessage, ex);
		}

		// Read before ReleaseCancellation disposes the source and sets the field to null.
		bool cancelRequested = cancellationSource.IsCancellationRequested;
		ReleaseCancellation();

		if (loginSucceeded && !cancelRequested)
		{
			// Called after the gate is released, because CloseAsync's ResetCancellation would
			// otherwise wait forever on the gate this call holds.
			await CloseAsync();
		}
	}

	/// <summary>
	/// Получение настроек GalroLio из Managed System
	/// </summary>
	public async Task CloseAsync()
	{
		string statusMessage = string.Format(Resources2.Messages.bi(), Resources2.Messages.bD());
		ServiceLog.Debug(statusMessage);

		ResetCancellation();

		try
		{
			RetryHandler retryHandler = null;

			while (true)
			{
				string settingsBody = null;
				bool isRetryable = false;
				bool retryAllowed;

				try
				{
					settingsBody = await client.GetSettingsAsync(cancellationSource.Token);
				}
				catch (LoginException ex)
				{
					ServiceLog.ErrorArgs(Resources2.Messages.aS(), new object[] { statusMessage, ex.Message });
					isRetryable = ex.IsRetryable();
				}

				// An empty body after cancellation ends the fetch; otherwise it is logged and the
				// short policy is used.
				if (string.IsNullOrEmpty(settingsBody))
				{
					if (cancellationSource.IsCancellationRequested)
					{
						break;
					}

					ServiceLog.ErrorArgs(Resources2.Messages.bJ(), new object[] { statusMessage });
					retryAllowed = true;

					if (isRetryable)
					{
						await WaitForConfigAsync();
					}
				}
				else
				{
					try
					{
						MsSettingsResponse settingsResponse = await settingsClient.ParseSettingsAsync(settingsBody, cancellationSource.Token);
						// An empty parsed response ends the loop with no import and no retry.
						if (settingsResponse == null || string.IsNullOrEmpty(settingsResponse.Body))
						{
							break;
						}

						ServiceLog.DebugArgs(Resources2.Messages.bj(), new object[] { statusMessage });

						// Сохраняем полученные данные
						SetRaSetting(settingsResponse);
						break;
					}
					catch (HttpApiException ex)
					{
						ServiceLog.ErrorArgs(Resources2.Messages.aS(), new object[] { statusMessage, ex.Message });
						// A NotFound answer switches to longRetryPolicy, and any other HTTP status
						// keeps shortRetryPolicy. Other exceptions from parsing reach the outer
						// catch.
						retryAllowed = ex.StatusCode != HttpStatusCode.NotFound;
					}
				}

				// Switching policies replaces the handler. For example, a failed fetch followed by
				// a NotFound answer creates a new handler with longRetryPolicy.
				RetryPolicy selectedPolicy = retryAllowed ? shortRetryPolicy : longRetryPolicy;
				EnsureRetryHandler(ref retryHandler, selectedPolicy, statusMessage);
				if (!await retryHandler.WaitBeforeRetryAsync(cancellationSource.Token))
				{
					break;
				}
			}
		}
		catch (Exception ex)
		{
			ServiceLog.InfoException(statusMessage, ex);
		}

		ReleaseCancellation();
	}

	public bool TryReadName(out string hardwareId)
	{
		bool regenerated = HardwareId.Regenerate(out hardwareId);
		if (regenerated)
		{
			// A new hardware id makes the stored login obsolete, so the client discards it.
			client.ForgetLogin();
		}
		return regenerated;
	}

	public void Disconnect()
	{
		LoadConfiguration();
		// Not awaited, so Disconnect returns before the settings fetch finishes.
		CloseAsync();
	}

	public void LoadConfiguration()
	{
		lock (configLock)
		{
			try
			{
				configStore.SaveSystemId(client.GetSystemId(), null);
				// Set only on success. After a failure it stays false, and WaitForConfigAsync
				// keeps polling.
				configurationLoaded = true;
			}
			catch (ConfigLoadException ex)
			{
				ServiceLog.ErrorArgs(Resources2.Messages.bg(), new object[] { ex.Message });
			}
			catch (Exception ex)
			{
				ServiceLog.InfoException(string.Format(Resources2.Messages.bH(), Resources2.Messages.bD()), ex);
			}
		}
	}

	/// <summary>
	/// Ожидание загрузки конфигурации и её обновление
	/// </summary>
	/// <returns>Завершение работы</returns>
	public async Task WaitForConfigAsync()
	{
		bool configReady = false;
		while (!configReady)
		{
			lock (configLock)
			{
				configReady = configurationLoaded;
			}

			if (!configReady)
			{
				// Polls every 200 ms and blocks the current thread while configurationLoaded is
				// false.
				Task.Delay(200).Wait();
			}
		}

		try
		{
			// Once the first load has succeeded, saves the system id again through the
			// asynchronous path. Errors are logged and not rethrown.
			await configStore.SaveSystemIdAsync(client.GetSystemId());
		}
		catch (ConfigLoadException ex)
		{
			ServiceLog.ErrorArgs(Resources2.Messages.bk(), new object[] { ex.Message });
		}
		catch (Exception ex)
		{
			ServiceLog.InfoException(string.Format(Resources2.Messages.bL(), Resources2.Messages.bD()), ex);
		}
	}

	#region private

	private void ConnectIfEnabled()
	{
		if (RaConfig.Instance.ManagedSystemConnectCondition)
		{
			Connect();
		}
	}

	private void Connect()
	{
		lock (connectionLock)
		{
			try
			{
				// Event handlers are attached only when the client is created, so repeated calls
				// never add them twice.
				if (client == null)
				{
					client = new ManagedSystemClient();
					client.AddLoggedInHandler(new EventHandler(OnClientLoggedIn));
					client.AddSettingsChangedHandler(new EventHandler(OnClientSettingsChanged));
				}
				else
				{
					client.RequestSettingsRefresh();
				}

				// Connect returns without waiting for the session to start.
				Task.Run(() => StartSession());

				// Prevents a second timer from starting on repeated Connect calls.
				if (!reconnectTimer.IsRunning())
				{
					reconnectTimer.Start(new ReconnectTimer.ReconnectHandler(OnReconnect));
				}
			}
			catch (Exception ex)
			{
				ServiceLog.InfoException(string.Format(Resources2.Messages.bc(), Resources2.Messages.bD()), ex);
			}
		}
	}

	private void DisconnectClient()
	{
		lock (connectionLock)
		{
			try
			{
				if (cancellationSource != null)
				{
					// Cancelling first makes a running login or fetch loop stop at its next check.
					cancellationSource.Cancel();
				}
			}
			catch
			{
			}

			reconnectTimer.Stop();
			StopSession();

			if (client != null)
			{
				try
				{
					client.Dispose();
				}
				catch
				{
				}
				// Cleared so the next Connect builds a fresh client with its handlers attached.
				client = null;
			}
		}
	}

	private void SyncBootRestoreState()
	{
		// Brings the active flag in line with the stored system id. If both are present or both
		// are absent, nothing changes. A stored id with an inactive config, or an active config
		// with no stored id, leads to Init with the stored id (null when absent) followed by Save.
		if (HardwareId.IsBootRestoreMode)
		{
			Guid? systemId = ConfigStore.ReadSystemId();
			if (systemId.HasValue && RaConfig.Instance.ManagedSystemConfig.IsActive)
			{
				return;
			}
			if (!systemId.HasValue && !RaConfig.Instance.ManagedSystemConfig.IsActive)
			{
				return;
			}

			RaConfig.Instance.ManagedSystemConfig.Init(null, systemId, default(MsConnectResponse.MsAccountType), null, null);
			RaConfig.Instance.Save();
		}
	}

	private void LogConnectionState()
	{
		// The third value is the inverse of PreventIncomingConnection.
		ServiceLog.DebugArgs(Resources2.Messages.bd(), new object[]
		{
			RaConfig.Instance.ManagedSystemConnectCondition,
			RaConfig.Instance.ManagedSystemConfig.IsActive,
			!RaConfig.Instance.ServerConfig.PreventIncomingConnection
		});
	}

	private void StartSession()
	{
		try
		{
			// Ends the previous session first, so the field never holds two sessions.
			StopSession();
			session = new MbsSession(this);
			// The new session is paused right after creation; StopSession resumes a session before
			// dropping it.
			session.Pause();
		}
		catch (Exception ex)
		{
			ServiceLog.InfoException(string.Format(Resources2.Messages.bE(), Resources2.Messages.bD()), ex);
		}
	}

	private void StopSession()
	{
		try
		{
			if (session != null)
			{
				session.Resume();
			}
		}
		catch
		{
		}
		// Cleared even when Resume throws.
		session = null;
	}

	/// <summary>
	/// Сохранение конфигурации Managed System полученной из GalroLio
	/// </summary>
	/// <param name="response">Конфигурация Managed System полученная из GalroLio</param>
	private void SetRaSetting(MsSettingsResponse response)
	{
		string sSetting = response.Body;

		// Согласно спецификации GalroLio нужно сохранить метаданные полученного документа JSON RA Settings
		JObject obj = JObject.Parse(sSetting);

		if (obj != null)
		{
			// В корне документа JSON
			if (obj[Resources2.Messages.be()] == null)
			{
				// Creates the root container if it is missing, so the nested assignment below does
				// not index into null.
				obj[Resources2.Messages.be()] = new JObject();
			}

			// Replaces the metadata object on every import with the response's LastModified and
			// Name.
			obj[Resources2.Messages.be()][Resources2.Messages.bF()] = new JObject
			{
				{ Resources2.Messages.bf(), response.LastModified },
				{ Resources2.Messages.bG(), response.Name }
			};

			sSetting = obj.ToString(Newtonsoft.Json.Formatting.None);
		}

		SettingsImportedArgs Setting = new SettingsImportedArgs();

		// Если импортировать сообщение с ошибкой, то лучше оставить старую конфигурацию
		if (!RaConfig.Instance.ImportFromJson(sSetting))
		{
			// A failed import keeps the previous configuration, and SettingsImported is not
			// raised.
			return;
		}

		if (SettingsImported != null)
		{
			SettingsImported(Setting);
		}
	}

	private void ResetCancellation()
	{
		if (connectionGate.IsTaken() && cancellationSource != null)
		{
			if (!cancellationSource.IsCancellationRequested)
			{
				cancellationSource.Cancel();
			}

			// Waits until the other operation calls ReleaseCancellation.
			while (connectionGate.IsTaken())
			{
				Task.Delay(200).Wait();
			}

			// Checked again because the finishing operation's ReleaseCancellation may already have
			// disposed the source and cleared the field.
			if (cancellationSource != null)
			{
				cancellationSource.Dispose();
			}
		}

		connectionGate.Take();
		cancellationSource = new CancellationTokenSource();
	}

	private void ReleaseCancellation()
	{
		if (cancellationSource != null)
		{
			cancellationSource.Dispose();
			cancellationSource = null;
		}
		// Releasing the gate lets a waiting ResetCancellation continue.
		connectionGate.Release();
	}

	private void EnsureRetryHandler(ref RetryHandler retryHandler, RetryPolicy policy, string contextName)
	{
		// Reuses the handler while the policy is unchanged, so retry state carries across
		// attempts. Each new handler logs the context and delay of every retry.
		if (retryHandler == null || !retryHandler.Policy.IsSame(policy))
		{
			retryHandler = new RetryHandler(policy);
			retryHandler.Retrying += new RetryHandler.RetryEventHandler(args =>
				ServiceLog.DebugArgs(Resources2.Messages.bK(), new object[] { contextName, args.Delay() }));
		}
	}

	private void OnClientLoggedIn(object sender, EventArgs e)
	{
		// Saves the system id first, which sets configurationLoaded for waiting fetches, and then
		// raises the external logged-in request.
		LoadConfiguration();
		ExternalRequests.Send(ExternalRequestType.ManagedSystemLoggedIn, null);
	}

	private void OnClientSettingsChanged(object sender, EventArgs e)
	{
		// Starts a settings fetch without awaiting it.
		CloseAsync();
	}

	private void OnReconnect()
	{
		ServiceLog.DebugArgs(Resources2.Messages.bh(), new object[] { Resources2.Messages.bD() });
		// Each timer tick rebuilds the session on a worker thread.
		Task.Run(() => StartSession());
	}

	#endregion
}
