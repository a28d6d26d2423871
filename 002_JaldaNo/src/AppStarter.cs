using System;
using System.Collections.Generic;
using System.Reflection;
using GalroLio.Common;

/// <summary>
/// Application starter
/// </summary>
public class AppStarter
{
    /// <summary>
    /// Trace identifier
    /// </summary>
    private const string Tid = "AppStarter";


    /// <summary>
    /// Execute service commands in user space
    /// </summary>
    /// <param name="handle">Wait handle</param>
    /// <param name="inSession">Start in session</param>
    /// <param name="pid">Parent process id</param>
    /// <returns>Execution result (return code)</returns>
    public int StartInSession(int handle, bool inSession, int pid)
    {
        var result = 0;
        try
        {
            ServiceLog.DebugArgs(Resources2.Messages.WaitUserProcess(), Resources2.Messages.AppStarterTid(), handle, inSession, pid);
            if (handle > 0)
            {
                while (ProcessHelper.IsHandled(handle))
                {
                    System.Threading.Thread.Sleep(100);
                }
            }

            var isWow64RedirectionDisabled = false;
            if (SecureDesktopState.GetInstance().IsWow64RedirectionDisabled())
            {
                isWow64RedirectionDisabled = true;
                SecureDesktopState.GetInstance().SetWow64FsRedirection(false);
            }

            result = RunCommandLine(inSession, pid, false, SysCmdApplication.Fs);

            if (isWow64RedirectionDisabled)
            {
                SecureDesktopState.GetInstance().SetWow64FsRedirection(true);
            }
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorWhileStartAppInService(), Resources2.Messages.AppStarterTid()), ex);
        }

        return result;
    }

    /// <summary>
    /// Start FS or SS depend of sysCmdApplication value
    /// </summary>
    /// <param name="inSession">Start in session</param>
    /// <param name="pid">Parent process id</param>
    /// <param name="fSs"></param>
    /// <param name="sysCmdApplication"></param>
    /// <returns></returns>
    public int RunCommandLine(bool inSession, int pid, bool fSs = false, SysCmdApplication sysCmdApplication = SysCmdApplication.Fs)
    {
        var exeName = string.Format(Resources2.Messages.CallerMethodNameParametrised(), Resources2.Messages.AppStarterTid());

        ServiceLog.DebugArgs(Resources2.Messages.WaitProcess(), exeName, inSession, pid, fSs);
        if (pid == 0)
        {
            ServiceLog.ErrorArgs(Resources2.Messages.HandleIsZero(), exeName);
            return 0;
        }

        var parentExe = ProcessHelper.GetWin32ProcessName((uint)pid);
        ServiceLog.DebugArgs(Resources2.Messages.ParentExeName(), exeName, parentExe);

        if (PathValidator.IsMe(parentExe))
        {
            ServiceLog.DebugArgs(Resources2.Messages.ErrorItSelfProcess(), exeName);
            return 0;
        }

        int result;
        try
        {
            ServiceLog.DebugArgs(Resources2.Messages.StartProcessInSession(), exeName);
            var args = GetArgs(inSession, fSs, sysCmdApplication);
            result = LaunchConsoleProcess(args, inSession, pid);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(exeName, ex);
            result = 0;
        }

        return result;
    }

    private string GetArgs(bool inSession, bool fSs, SysCmdApplication sysCmdApplication)
    {
        string args = Resources2.Messages.BaseArguments();
        if (inSession)
        {
            args += Resources2.Messages.InSessionArgument();
        }

        if (fSs)
        {
            args = args + Resources2.Messages.ApplicationArgument() + AppCommandBuilder.GetCommand(sysCmdApplication);
        }

        return args;
    }

    /// <summary>
    /// Executes service commands in user space.
    /// </summary>
    /// <param name="args">Process args</param>
    /// <param name="inSession">Start in session</param>
    /// <param name="pid">Parent process id</param>
    /// <returns></returns>
    public static int LaunchConsoleProcess(string args, bool inSession, int pid)
    {
        int result = 0;
        try
        {
            string currentDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            string raApp = System.IO.Path.Combine(currentDir, RaConfigStatic.ConsoleExecutableName);

            ServiceLog.DebugArgs(Resources2.Messages.CreateProcessLog(), Resources2.Messages.AppStarterTid(), raApp, args, inSession, pid);

            var startupProcessInfo = new ProcessHelper.ProcessLaunchOptions
            {
                ApplicationName = raApp,
                Arguments = args,
                CurrentDirectory = currentDir,
                InSession = inSession,
                ParentProcessId = pid,
                IsUacConsent = !inSession,
                InheritHandles = false,
                IsSuspended = false,
            };

            ProcessHelper.ProcessLaunchResult processInfo;
            if (!inSession)
            {
                var processNamesToStartInSession = new List<string>();
                processNamesToStartInSession.Add(Resources2.Messages.ExplorerExecutableName());
                startupProcessInfo.ProcessNamesToStartInSession = processNamesToStartInSession;
            }

            startupProcessInfo.Create(out processInfo);
            result = (int)processInfo.DwErrorCode;
            ServiceLog.DebugArgs(Resources2.Messages.CreateProcessResult(), Resources2.Messages.AppStarterTid(), result);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorWhileCreateProcess(), Resources2.Messages.AppStarterTid()), ex);
        }

        return result;
    }
}
