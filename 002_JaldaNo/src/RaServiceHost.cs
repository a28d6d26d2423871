using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading.Tasks;
using GalroLio.Common;
using GalroLio.ServiceContract;
using Microsoft.Win32;

/// <summary>
/// Server service
/// </summary>
public class RaServiceHost : IRaService
{
    /// <summary>
    /// Trace identifier
    /// </summary>
    private const string Tid = "RaService";

    /// <summary>
    /// Microsoft account requests
    /// </summary>
    private readonly BlockingRequester msAccount = new BlockingRequester();

    /// <summary>
    /// Empty initializer
    /// </summary>
    public RaServiceHost()
    {
    }

    /// <summary>
    /// Service idle method
    /// </summary> 
    /// <returns>Idle status</returns>
    public bool Idle()
    {
        return true;
    }

    /// <summary>
    /// Disable prompts on secure desktop
    /// </summary>
    /// <param name="valueDataBackup">Backup value names and datas</param>
    /// <param name="valueDataBackup64">Backup value names and datas</param>
    /// <returns>Result</returns>
    public ConfigUacResult DisablePromptsOnSecureDesktop(ref Dictionary<string,int> valueDataBackup, ref Dictionary<string,int> valueDataBackup64)
    {
        return UacPromptManager.DisablePromptsOnSecureDesktop(ref valueDataBackup, ref valueDataBackup64);
    }

    /// <summary>
    /// Restore prompts on secure desktop
    /// </summary>
    /// <param name="valueDataBackup">Backup value names and datas</param>
    /// <param name="valueDataBackup64">Backup value names and datas</param>
    public void RestorePromptsOnSecureDesktop(Dictionary<string, int> valueDataBackup, Dictionary<string, int> valueDataBackup64)
    {
        UacPromptManager.RestorePromptsOnSecureDesktop(valueDataBackup, valueDataBackup64);
    }

    /// <summary>
    /// Execute service commands in user space
    /// </summary>
    /// <param name="handle">Wait service application handle (app.exe)</param>
    /// <returns>Execution result (return code)</returns>
    public int StartAsUser(int handle)
    {
        return AppStarter.LaunchConsoleProcess(string.Empty, false, handle);
    }

    /// <summary>
    /// Start Re-install process (update installed FastSupport version)
    /// </summary> 
    public void UpdateAndStartAsUser(string linkToSetup, int handle, string raConfigId)
    {
        try
        {
            var installParams = new InstallRequest
            {
                LinkToSetup = linkToSetup,
                RaConfigId = raConfigId,
                CLIParameters = Resources2.Messages.RunQuick(),
                HandleFsParent = handle,
            };
            var runner = new InstallRunner();
            runner.RunInstall(new InstallRunner.InstallContext(UnattendedAccessService.GetInstance().Pause), installParams);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorInService(), Resources2.Messages.RaServiceTid()), ex);
        }
    }

    /// <summary>
    /// Start "mbs Access request"
    /// </summary>
    public MbsAccessResponse MbsAccessRequest()
    {
        return MbsAccessRequest(new AccessRequestArgs());
    }

    /// <summary>
    /// Start "mbs Access request" with cmdline arguments
    /// </summary>
    public MbsAccessResponse MbsAccessRequestExt(string args)
    {
        return MbsAccessRequest(AccessRequestArgs.FromArgs(args));
    }

    private MbsAccessResponse MbsAccessRequest(AccessRequestArgs requestArgs)
    {
        try
        {
            return UnattendedAccessService.GetInstance().GetPrivilegedShell(requestArgs);
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorInAccessRequest(), Resources2.Messages.RaServiceTid()), ex);
            var response = new MbsAccessResponse();
            response.ErrorCode = MbsAccessErrorCodes.OTHER_ERROR;
            response.ErrorDetails = ex.Message;
            return response;
        }
    }

    /// <summary>
    /// Save registry value
    /// </summary>
    /// <param name="rootKey">Root registry key</param>
    /// <param name="subKeyName">Path to subkey</param>
    /// <param name="valueName">Value name</param>
    /// <param name="value">Value</param> 
    /// <param name="valueKind">RegistryKey value kind</param>
    /// <returns>true if successful</returns>
    public bool SaveRegistryValue(AltHRegistryKey.Key rootKey, string subKeyName, string valueName, object value, RegistryValueKind valueKind)
    {
        bool bResult = false;
        try
        {
            using (RegistryKey k = AltHRegistryKey.Transform(rootKey).CreateSubKey(subKeyName))
            {
                if (k != null)
                {
                    k.SetValue(valueName, value, valueKind);
                    bResult = true;
                }
            }
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorWhileSaveRegValue(), Resources2.Messages.RaServiceTid(), valueName, value), ex);
        }

        return bResult;
    }

    /// <summary>
    /// Delete registry key
    /// </summary>
    /// <param name="rootKey">Root registry key</param>
    /// <param name="subKeyName">Path to subkey</param>    
    /// <returns>true if successful</returns>
    public bool DeleteRegistryKey(AltHRegistryKey.Key rootKey, string subKeyName)
    {
        bool bResult = false;
        try
        {
            AltHRegistryKey.Transform(rootKey).DeleteSubKeyTree(subKeyName, false);
            bResult = true;
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorWhileDelRegKey(), Resources2.Messages.RaServiceTid(), subKeyName), ex);
        }

        return bResult;
    }

    /// <summary>
    /// Delete registry value
    /// </summary>
    /// <param name="rootKey">Root registry key</param>
    /// <param name="subKeyName">Path to subkey</param>
    /// <param name="valueName">Value name</param>         
    /// <returns>true if successful</returns>
    public bool DeleteRegistryValue(AltHRegistryKey.Key rootKey, string subKeyName, string valueName)
    {
        bool bResult = false;
        try
        {
            using (RegistryKey k = AltHRegistryKey.Transform(rootKey).CreateSubKey(subKeyName))
            {
                if (k != null)
                {
                    k.DeleteValue(valueName, false);
                    bResult = true;
                }
            }
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorWhileDelRegValue(), Resources2.Messages.RaServiceTid(), valueName), ex);
        }

        return bResult;
    }

    /// <summary>
    /// Send terminate unattended access message to subprocess.
    /// </summary>
    public void TerminateUnattendedAccess(bool isRestart)
    {
        Task.Run(() =>
            {
                try
                {
                    UnattendedAccessService.GetInstance().Disconnect(false, isRestart);
                }
                catch (Exception ex)
                {
                    ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorInTerminateUnattended(), Resources2.Messages.RaServiceTid()), ex);
                }
            });
    }

    /// <summary>
    /// Get connection info for command line
    /// </summary>
    /// <returns>Connection ID and PAssword</returns>
    public string GetCommandLineConnectionInfo()
    {
        try
        {
            return UnattendedAccessService.GetInstance().GetSessionToken();
        }
        catch(Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorInConnectionInfo(), Resources2.Messages.RaServiceTid()), ex);
            return null;
        }
    }


    /// <summary>
    /// Terminate incoming connection
    /// </summary>
    public void TerminateIncomingConnection()
    {
        try
        {
            UnattendedAccessService.GetInstance().StopSession();
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorInTerminateIncoming(), Resources2.Messages.RaServiceTid()), ex);
        }
    }

    /// <summary>
    /// GET DriverBased Unattended Access disconnect mode
    /// </summary>
    public string GetDefaultUnattendedDisconnectMode()
    {
        return UnattendedAccessService.GetInstance().GetDisconnectMode().ToString();
    }

    /// <summary>
    /// Microsoft account login
    /// </summary>
    public bool MsUpdateAccount(string emailAddress, string password, out string errorMessage)
    {
        return msAccount.Request(emailAddress, password, out errorMessage);
    }

    /// <summary>
    /// Microsoft cancel account login
    /// </summary>
    public void MsCancelOperation()
    {
        msAccount.Signal();
    }

    /// <summary>
    /// Microsoft is authorized
    /// </summary>
    /// <returns></returns>
    public bool MsIsAuthorized()
    {
        return msAccount.IsConnected();
    }

    /// <summary>
    /// Register MMF being in use by spy process
    /// </summary>
    /// <param name="mmfMode">Mmf mode</param>
    /// <param name="pid">Spy process Id</param>
    public void AddSdMmf(int mmfMode, int pid)
    {
        ItemHost.GetInstance().Items.RegisterMmfPid(mmfMode, pid);
    }

    /// <summary>
    /// Unregister MMF being in use by spy process
    /// </summary>
    /// <param name="mmfMode">Mmf mode</param>
    /// <param name="pid">Spy process Id</param>
    public void RemoveSdMmf(int mmfMode, int pid)
    {
        ItemHost.GetInstance().Items.UnregisterMmfPid(mmfMode, pid);
    }

    /// <summary>
    /// Get TCP port for external apps
    /// </summary>
    /// <returns></returns>
    public int GetRaServerPort()
    {
        return RaServerHost.GetInstance().GetListeningPort();
    }

    /// <summary>
    /// Stop monitoring and terminate application
    /// </summary>
    public void Stop()
    {
        Task.Run(() => StopService());
    }

    #region Private help methods

    private static void StopService()
    {
        try
        {
            using (var s = new ServiceController(RaConfigStatic.ServiceName))
            {
                s.Stop();
            }
        }
        catch (InvalidOperationException)
        {
            // not installed
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException(string.Format(Resources2.Messages.ErrorInStopService(), Resources2.Messages.RaServiceTid()), ex);
        }
    }

    #endregion
}
