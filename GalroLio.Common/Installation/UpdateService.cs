using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using GalroLio.Common;
using GalroLio.CorpServices.Installation;

/// <summary>
/// The client's update dialog over InstallRunner: the same update check, the setup's download with
/// progress and retries, and the start of the setup before the program closes.
/// </summary>
public class UpdateService : InstallRunner
{
    public enum ProgressState { Off, Indeterminate, Accepted, Error }

    public delegate void ProgressCallback(ProgressState state);

    public delegate void ShutdownAction();

    private const int DownloadAttempts = 3;

    /// <summary>Asks the update server for the latest version; a failed check has checkForUpdateResult false and an error message.</summary>
    public static UpdateCheckResult GetCheckNewVersionParams(ProgressCallback progress)
    {
        progress?.Invoke(ProgressState.Indeterminate);
        UpdateCheckResult result;
        try
        {
            result = CheckForUpdate(new UpdateCheckOptions());
            if (!result.checkForUpdateResult)
                result.checkForUpdateErrorMessage = "The update server gave no version information.";
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException("UpdateService.GetCheckNewVersionParams", ex);
            result = new UpdateCheckResult { checkForUpdateErrorMessage = ex.Message };
        }
        progress?.Invoke(result.checkForUpdateResult ? ProgressState.Accepted : ProgressState.Error);
        return result;
    }

    /// <summary>
    /// Downloads the setup at url into folder (the temp folder when null), replacing an older file when overwrite,
    /// reporting the downloaded fraction; tries again after a failure. The result is the setup's path.
    /// </summary>
    public static async Task<string> DownloadSetupWithRetriesAsync(string url, string folder, bool overwrite, IProgress<float> progress, CancellationTokenSource cancellation)
    {
        string setup = Path.Combine(folder ?? Path.GetTempPath(), Path.GetFileName(new Uri(url).LocalPath));
        if (!overwrite && File.Exists(setup))
            return setup;
        for (int attempt = 1; ; attempt++)
        {
            using (var web = new WebClient())
            using (cancellation.Token.Register(web.CancelAsync))
            {
                web.DownloadProgressChanged += (s, e) => progress?.Report(e.TotalBytesToReceive > 0 ? (float)e.BytesReceived / e.TotalBytesToReceive : 0);
                try
                {
                    await web.DownloadFileTaskAsync(new Uri(url), setup);
                    progress?.Report(1);
                    return setup;
                }
                catch (WebException ex)
                {
                    cancellation.Token.ThrowIfCancellationRequested();
                    ServiceLog.InfoException($"UpdateService.Download attempt {attempt}", ex);
                    if (attempt == DownloadAttempts)
                        throw;
                }
            }
        }
    }

    /// <summary>Starts the downloaded setup (as administrator when ForceAdmin), then lets the program close.</summary>
    public void InstallApp(ShutdownAction shutdown, UpdateInstallParameters parameters)
    {
        var start = new ProcessStartInfo(parameters.WindowsSetupName, parameters.CLIParameters ?? string.Empty) { UseShellExecute = true };
        if (parameters.ForceAdmin)
            start.Verb = "runas";
        ServiceLog.DebugArgs("InstallApp: {0} {1}", parameters.WindowsSetupName, parameters.CLIParameters);
        Process.Start(start);
        shutdown?.Invoke();
    }
}
