/*
 * Drives the update dialog through three stages: a background check for a newer version, a
 * download of its setup with progress, and an install that closes the application. Loading the
 * view starts the check, whose results fill the bound properties that decide whether the install
 * button is shown. The install button, or an optional auto-complete timer, starts the download;
 * its continuation hands the setup name to the UI thread for installing. Cancel stops the timer
 * and any running download. When auto-complete fires, confirmation is skipped and a separate
 * install path is used.
 */
using System;
using System.Windows;
using TorbeRo.Shared.WPF;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Threading;
using GalroLio.Common._Interface;
using GalroLio.Common;
using GalroLio.CorpServices.Installation;
using ProgressState = UpdateService.ProgressState;

namespace LorvaTia.ViewModel
{
    [System.Reflection.Obfuscation]
    public class CheckNewVersionVM : DialogWindowVM
    {
        private const string ClsName = "CheckNewVersionVM";

        #region public members/properties

        /// <summary>
        /// Version string from the last check, used in the available-version text.
        /// </summary>
        public string NewVersion { get; set;}
        /// <summary>
        /// Set from the check result; used as the download source and as the install link.
        /// </summary>
        public string DownloadUrl { get; set; }
        public bool ForceCheckForUpdate { get; set; }

        public delegate void ShutdownHandler();
        /// <summary>
        /// Invoked once, just before installation begins and the application is expected to close.
        /// </summary>
        public ShutdownHandler OnBeforeApplicationShutdown;

        #region properties for data binding

        #region check for update stage variables 

        private ProgressState _checkForUpdateStatus;
        private string _checkForUpdateErrorMessage;
        private bool _isLatestVersion;

        /// <summary>
        /// Set from the background check, including each state reported by its progress callback.
        /// </summary>
        public ProgressState CheckForUpdateStatus
        {
            get { return _checkForUpdateStatus; }
            set
            {
                _checkForUpdateStatus = value;
                OnPropertyChanged("CheckForUpdateStatus");
            }
        }

        public string CheckForUpdateErrorMessage
        {
            get { return _checkForUpdateErrorMessage; }
            set
            {
                _checkForUpdateErrorMessage = value;
                OnPropertyChanged("CheckForUpdateErrorMessage");
            }
        }

        public bool IsLatestVersion
        {
            get { return _isLatestVersion; }
            set
            {
                _isLatestVersion = value;
                OnPropertyChanged("IsLatestVersion");
            }
        }
        #endregion

        #region version info message variables 
        private bool _isNewVersionAvailable;
        private bool _isUpdateEnabled = true;
        private string _newVersionAvailableText;
        private string _newFeaturesText;

        /// <summary>
        /// Also raises OkButtonVisibility, since the install button depends on this value.
        /// </summary>
        public bool IsNewVersionAvailable
        {
            get { return _isNewVersionAvailable; }
            set
            {
                _isNewVersionAvailable = value;
                OnPropertyChanged("IsNewVersionAvailable");
                OnPropertyChanged("OkButtonVisibility");
            }
        }

        /// <summary>
        /// Starts true; only a newer version that needs manual upgrade turns it off. Its setter
        /// does not refresh OkButtonVisibility, so the check sets it before IsNewVersionAvailable.
        /// </summary>
        public bool IsUpdateEnabled
        {
            get { return _isUpdateEnabled; }
            set
            {
                _isUpdateEnabled = value;
                OnPropertyChanged("IsUpdateEnabled");
            }
        }

        public string NewVersionAvailableText
        {
            get { return _newVersionAvailableText; }
            set
            {
                _newVersionAvailableText = value;
                OnPropertyChanged("NewVersionAvailableText");
            }
        }

        public string NewFeaturesText
        {
            get { return _newFeaturesText; }
            set
            {
                _newFeaturesText = value;
                OnPropertyChanged("NewFeaturesText");
            }
        }
        #endregion

        #region download progress indication variables
        private ProgressState _downloadNewVersionStatus;
        private double _downloadProgress;
        private string _downloadErrorMessage;

        /// <summary>
        /// Also refreshes OkButtonVisibility: the button hides while a download runs or after it
        /// succeeds, and returns after an error.
        /// </summary>
        public ProgressState DownloadNewVersionStatus
        {
            get { return _downloadNewVersionStatus; }
            set
            {
                _downloadNewVersionStatus = value;
                OnPropertyChanged("DownloadNewVersionStatus");
                OnPropertyChanged("OkButtonVisibility");
            }
        }

        /// <summary>
        /// Percent value, scaled by 100 from the fraction the download reports.
        /// </summary>
        public double DownloadProgress
        {
            get { return _downloadProgress; }
            set
            {
                _downloadProgress = value;
                OnPropertyChanged("DownloadProgress");
            }
        }

        public string DownloadErrorMessage
        {
            get { return _downloadErrorMessage; }
            set
            {
                _downloadErrorMessage = value;
                OnPropertyChanged("DownloadErrorMessage");
            }
        }
        #endregion
        #endregion
        #endregion

        #region auto-complete 

        /// <summary>
        /// One-shot timer; null when not armed.
        /// </summary>
        private Timer _autoCompleteTimer;                       
        /// <summary>
        /// Set when the timer fires; selects the unattended install path.
        /// </summary>
        private bool  _autoCompleteInProgress;
        private AutoCompleteSettings _autoCompleteParams = AutoCompleteSettings.Default();
        /// <summary>
        /// Assigning null falls back to the default settings, so the getter never returns null.
        /// </summary>
        public AutoCompleteSettings AutoCompleteParams {
            get { return _autoCompleteParams; }
            set
            {
                _autoCompleteParams = value ?? AutoCompleteSettings.Default();
            }
        }

        private void StartAutoCompleteTimer()
        {
            // One-shot: an infinite period fires once, AutoCompleteParams.milliseconds after the check
            // finishes.
            _autoCompleteTimer = new Timer(new TimerCallback(AutoCompleteTimerCallbackProc), null, AutoCompleteParams.milliseconds, Timeout.Infinite);
        }

        /// <summary>
        /// Disposes and clears the timer; calls made while it is null do nothing.
        /// </summary>
        private void TerminateAutoCompleteTimer()
        {
            if (_autoCompleteTimer != null)
            {
                _autoCompleteTimer.Dispose();
                _autoCompleteTimer = null;
            }
        }

        /// <summary>
        /// Fires on a thread-pool thread. The flag makes StartInstall skip the confirmation box and
        /// makes Install take the AuthenticationCancellation path. With a new version and updating
        /// enabled it starts the update; otherwise it cancels and closes.
        /// </summary>
        private void AutoCompleteTimerCallbackProc(object state)
        {
            TerminateAutoCompleteTimer();
            _autoCompleteInProgress = true;
            if (IsNewVersionAvailable && IsUpdateEnabled)
                OkButtonCommand.Execute(null);
            else
                CancelButtonCommand.Execute(null);
        }

        #endregion

        /// <summary>
        /// Created anew for each StartUpdate call; Cancel uses it to stop a running download.
        /// </summary>
        private CancellationTokenSource _downloadCancellationTokenSource;

        #region Constructor of CheckNewVersionVM 

        public CheckNewVersionVM()
        {
            // Cancel stops auto-complete and any running download, then closes through the owning
            // view model when there is one, or else the window itself.
            CancelButtonCommand =
                new CustomCommand(parameter =>
                {
                    TerminateAutoCompleteTimer();
                    if (_downloadCancellationTokenSource != null)
                    {
                        _downloadCancellationTokenSource.Cancel();
                    }
                    if (OwnerWindowVM != null) OnClosed();
                    else if (OwnerWindow != null) OwnerWindow.Close();
                });

            // Install button: the timer is stopped first so it cannot fire while the download
            // runs.
            OkButtonCommand = new CustomCommand(parameter =>
            {
                TerminateAutoCompleteTimer();
                StartUpdate();
            });
        }

        /// <summary>
        /// The check starts once the view has loaded, after the base loading logic.
        /// </summary>
        public override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);
            CheckForUpdates();
        }

        #endregion

        #region CheckForUpdates implementation

        /// <summary>
        /// Runs on a background task, so property changes are raised from that thread.
        /// </summary>
        private void CheckForUpdates()
        {
            Task.Run(() =>
            {
                CheckForUpdateStatus = ProgressState.Indeterminate;

                UpdateService.UpdateCheckResult cachedParams = UpdateService.GetCheckNewVersionParams( 
                    new UpdateService.ProgressCallback(    (ProgressState state) =>
                    {
                        CheckForUpdateStatus = state;
                    }));

                // A failed check only sets the error text, so IsNewVersionAvailable stays false
                // and the install button stays hidden.
                if (!cachedParams.checkForUpdateResult)
                {
                    CheckForUpdateErrorMessage = cachedParams.checkForUpdateErrorMessage;
                }
                else if (cachedParams.isNewVersion && !cachedParams.ifUpdateEnabled())
                {// new version requires manual upgrade
                    // Updating is disabled before IsNewVersionAvailable is set, so the visibility
                    // refresh raised by that setter already sees it and keeps the install button
                    // hidden.
                    IsUpdateEnabled = false;
                    IsLatestVersion = false;
                    IsNewVersionAvailable = true;
                    NewVersion = cachedParams._rvInfo.lastVersion;
                    NewVersionAvailableText = String.Format(Wpf.Properties.Resources.strNewerVersionAvailableUpgradeWinToInstall, NewVersion, RaConfigStatic.ProductDisplayName);
                }
                else
                {
                    // Normal case: a newer version shows its text, release notes and download
                    // link; otherwise the dialog reports the latest version.
                    IsLatestVersion = !cachedParams.isNewVersion;
                    IsNewVersionAvailable = !IsLatestVersion;
                    NewVersion = cachedParams._rvInfo.lastVersion;
                    NewVersionAvailableText = String.Format(Wpf.Properties.Resources.strNewerVersionAvailable, NewVersion, RaConfigStatic.ProductDisplayName);
                    NewFeaturesText = cachedParams._rvInfo.releaseDescription;
                    DownloadUrl = cachedParams._rvInfo.downloadUrl;
                }

                // The timer is armed after any outcome. Example: a failed check leaves
                // IsNewVersionAvailable false, so when the timer fires it runs Cancel.
                if (AutoCompleteParams.isEnabled)
                {
                    StartAutoCompleteTimer();
                }
            });
        }
        #endregion

        #region start update implementation

        public void StartUpdate()
        {
            // A fresh token source per attempt, so a retry after an error does not start out
            // cancelled.
            _downloadCancellationTokenSource = new CancellationTokenSource();
            // Indeterminate hides the install button until the download ends in an error.
            DownloadNewVersionStatus = ProgressState.Indeterminate;
            DownloadProgress = 0;
            // Progress<T> posts reports to the synchronization context captured here, if any. A
            // reported 0.42 becomes 42.
            IProgress<float> progress = new Progress<float>((float value) =>
            {
                DownloadProgress = value*100;
            });

            // The continuation runs whether the download completed, failed or was cancelled.
            UpdateService.DownloadSetupWithRetriesAsync(DownloadUrl, null, true, progress, _downloadCancellationTokenSource)
            .ContinueWith(t =>
            {
                // Cancellation and failure both end in the Error state, which shows the install
                // button again; only failures are logged, with the inner exception.
                if (t.IsCanceled)
                {
                    DownloadNewVersionStatus = ProgressState.Error;
                }
                else if (t.Exception != null)
                {
                    LogHelper.LogInfo(String.Format("{0}.StartUpdate.Download", ClsName), t.Exception.InnerException);
                    DownloadNewVersionStatus = ProgressState.Error;
                }
                else
                {
                    // The task's result is the setup name; installing is marshalled to the UI
                    // thread because it may show a message box and shut the application down.
                    DownloadNewVersionStatus = ProgressState.Accepted;
                    WpfInterop.InvokeOnUiThread(() => StartInstall(DownloadUrl, t.Result));
                }
            });
        }

        private void StartInstall(string sourceUrl, string setupName)
        {
            try
            {
                // Unattended runs install at once; otherwise the user is told the application will
                // close, and installing starts when the box is closed.
                if (_autoCompleteInProgress)
                {
                    Install(sourceUrl, setupName);
                }
                else 
                {
                    MessageBoxParameters boxParameters = new MessageBoxParameters()
                    {
                        MessageText = "Application should be closed to complete updating to the new version.",
                        Caption = this.Title,
                        MessageBoxButton = MessageBoxButton.OK,
                        MessageBoxImage = MessageBoxImage.Information,
                        ActionOnClose = (parameter) => Install(sourceUrl, setupName)
                    };
                    this.ShowMessageBox(boxParameters);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(String.Format("{0}.StartInstall", ClsName), ex);
            }
        }

        /// <summary>
        /// Volatile because Install can be reached from different threads; set before shutdown
        /// begins.
        /// </summary>
        private volatile bool _closingAppInProgress;

        private void Install(string sourceUrl, string setupName)
        {
            try
            {
                // Only the first call proceeds; later calls return without running the shutdown
                // hook again.
                if (_closingAppInProgress)
                    return;
                _closingAppInProgress = true;
                if (OnBeforeApplicationShutdown != null)
                    OnBeforeApplicationShutdown();
                // Auto-complete uses the AuthenticationCancellation install; the interactive path
                // has the update service run the setup from the link with "/a" as command-line
                // arguments and forced administrator rights, shutting down through the supplied
                // action.
                if (_autoCompleteInProgress)
                {
                    AuthenticationCancellation.Install(sourceUrl, setupName);
                }
                else 
                {
                    UpdateInstallParameters parameters = new UpdateInstallParameters()
                    {
                        LinkToSetup = sourceUrl,
                        WindowsSetupName = setupName,
                        CLIParameters = "/a",
                        ForceAdmin = true
                    };
                    UpdateService.ShutdownAction shutdownAction = () =>
                    {
                        // Marks the shared configuration as closing before shutting the
                        // application down.
                        ProductInfoProvider.GetSharedConfig().closingApplication = true;
                        Application.Current.Shutdown();
                    };
                    new UpdateService().InstallApp(shutdownAction, parameters);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(String.Format("{0}.Install", ClsName), ex);
            }
        }

        #endregion

        #region DialogWindowVM - overridable members
        public override string Title { get { return Wpf.Properties.Resources.CheckForUpdateDialog_Title; } }
        public override Visibility BottomPanelVisibility { get { return Visibility.Visible; } }
        public override Visibility CancelButtonVisibility { get { return Visibility.Visible; } }
        public override string CancelButtonText { get { return Wpf.Properties.Resources.btnCancel_Text; } }
        /// <summary>
        /// Shown only when a new version is available, updating is enabled and no download is
        /// running or finished: status Off before the first attempt, or Error after a failed or
        /// cancelled one.
        /// </summary>
        public override Visibility OkButtonVisibility
        {
            get
            {
                if (!IsNewVersionAvailable || !IsUpdateEnabled)
                    return Visibility.Hidden;

                if (DownloadNewVersionStatus != ProgressState.Off && DownloadNewVersionStatus != ProgressState.Error)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
        }
        public override string OkButtonText { get { return Wpf.Properties.Resources.btnInstallNewVersion_Text; } }
        #endregion
    }
}
