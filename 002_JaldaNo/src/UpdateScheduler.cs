/*
 * Runs a periodic automatic update check from a lazily created singleton. Start creates a timer
 * only when auto-update mode is on, IsQuickSupport is false and the code is not in design time.
 * Refresh re-evaluates that test and starts or stops the timer. Each tick checks for a newer
 * version. Unless a session or certain processes are active, it then either asks a running console
 * process to restart or launches the installer with the download link.
 */
using GalroLio.Common;
using GalroLio.CorpServices.Installation;
using System;
using System.Diagnostics;
using System.Threading;

public class UpdateScheduler {
    private const string FeatureName = "AutoUpdate";
    private static UpdateScheduler instance;
    private Timer timer;
    public static UpdateScheduler GetInstance() => instance ?? (instance = new UpdateScheduler());

    private UpdateScheduler() {
    }
    public void Start() {
        if (!IsAutoUpdateEnabled()) {
            return;
        }
        // The first check comes after 10 minutes, or 30 seconds in debug, and then every 24 hours.
        // All values are in milliseconds.
        int d = 600000;
        if (RaConfig.Instance.AppFeaturesConfig.UpdateConfig.IsDebug) {
            d = 30000;
        }
        timer = new Timer(OnTimer, null, d, 86400000);
    }
    public void Stop() {
        StopTimer();
    }
    public void Refresh() {
        if (IsAutoUpdateEnabled()) {
            // Starts only when no timer exists, so refreshing while enabled keeps the current
            // schedule.
            if (timer == null) {
                Start();
            }
        }
        else {
            StopTimer();
        }
    }
    private void StopTimer() {
        if (timer != null) {
            timer.Dispose();
            timer = null;
        }
    }
    private bool IsAutoUpdateEnabled() => RaConfig.Instance.AppFeaturesConfig.UpdateConfig.ModeAuto && !GalroLioConfig.IsQuickSupport && !RaConfigStatic.IsDesignTime();
    private void OnTimer(object d) {
        try {
            InstallRunner.UpdateCheckResult updateData = InstallRunner.CheckForUpdate(null);
            if (updateData.HasProductInfo && updateData.CheckVersion()) {
                // The update is skipped while a session token exists or while either of two named
                // processes is running.
                if (!string.IsNullOrEmpty(UnattendedAccessService.GetInstance().GetSessionToken()) || ProcessChecker.IsRunningExcept(ProcessNames.a(), 0) || ProcessChecker.IsRunningExcept(ProcessNames.B(), 0)) {
                    ServiceLog.DebugArgs(Resources2.Messages.A(), new object[] { Resources2.Messages.a() });
                    return;
                }
                bool consoleRunning = false;
                Process[] consoleProcess = Process.GetProcessesByName(RaConfigStatic.ConsoleProcessName);
                if (consoleProcess.Length > 0) {
                    consoleRunning = true;
                }
                if (consoleRunning) {
                    ServiceLog.DebugArgs(Resources2.Messages.B(), new object[] { Resources2.Messages.a() });
                    // Only the first matching console process is asked to restart, and no install
                    // runs on this tick.
                    ExternalRequests.RequestRestart(consoleProcess[0].Id);
                    return;
                }
                else {
                    ServiceLog.DebugArgs(Resources2.Messages.b(), new object[] { Resources2.Messages.a() });
                    InstallRequest installRequest = new InstallRequest {
                        LinkToSetup = updateData.ProductInfo.downloadUrl
                    };
                    new InstallRunner().RunInstall(new InstallRunner.InstallContext(UnattendedAccessService.GetInstance().Pause), installRequest);
                }
            }
        }
        catch (Exception exception) {
            // Exceptions are logged here so a failed check does not escape onto the timer thread.
            ServiceLog.InfoException(string.Format(Resources2.Messages.C(), Resources2.Messages.a()), exception);
        }
    }
}
