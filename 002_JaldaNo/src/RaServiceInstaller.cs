using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using GalroLio.Common;
using Microsoft.Win32;

/// <summary>
/// Installer for Service
/// </summary>
[RunInstaller(true)]
public class RaServiceInstaller : Installer
{
    /// <summary>
    /// Trace identifier
    /// </summary>
    private const string Tid = "RaServiceInstaller";

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components;

    /// <summary>
    /// Constructor
    /// </summary>
    public RaServiceInstaller()
    {
        InitializeComponent();

        var processInstaller = new ServiceProcessInstaller
        {
            Username = null,
            Password = null,
            Account = ServiceAccount.LocalSystem
        };

        var serviceInstaller = new ServiceInstaller
        {
            ServiceName = RaConfigStatic.ServiceName,
            DisplayName = RaConfigStatic.ServiceDisplayName,
            Description = RaConfigStatic.ServiceDisplayName,
            StartType = GalroLioConfig.IsQuickSupport ? ServiceStartMode.Manual : ServiceStartMode.Automatic
        };

        Installers.Add(processInstaller);
        Installers.Add(serviceInstaller);

        AfterInstall += new InstallEventHandler(serviceInstaller_AfterInstall);
        BeforeUninstall += new InstallEventHandler(serviceInstaller_BeforeInstall);
    }

    private ServiceController GetWindowsService()
    {
        ServiceController serviceController = null;
        foreach (ServiceController ctrl in ServiceController.GetServices())
        {
            if (ctrl.ServiceName == RaConfigStatic.ServiceName)
            {
                serviceController = ctrl;
                break;
            }
        }

        return serviceController;
    }


    private void serviceInstaller_BeforeInstall(object sender, InstallEventArgs e)
    {
        var serviceController = GetWindowsService();
        if (serviceController != null)                
        {
            if (serviceController.Status != ServiceControllerStatus.Stopped)
            {
                try
                {
                    serviceController.Stop();
                }
                catch
                {
                    // already stopped?
                }
            }
        }

        SafeModeRegistry.Unregister();
    }

    private void serviceInstaller_AfterInstall(object sender, InstallEventArgs e)
    {
        CorrectRegistryValues();
        var serviceController = GetWindowsService();
        if (serviceController != null)
        {
            try
            {
                serviceController.Start();
            }
            catch
            {
                // already started?
            }
        }

        SafeModeRegistry.Register();
    }

    private void CorrectRegistryValues()
    {
        RegistryKey key = null;
        try
        {
            if (BootEnvironment.IsPlatformWow64() && BootEnvironment.AmdX64())
            {
                key = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Control\Session Manager\Memory Management", true);
                if (key != null)
                {
                    int? val = (int?)key.GetValue("SharedUserData");
                    if (!val.HasValue || val.Value < 0x00015F90)
                    {
                        key.SetValue("SharedUserData", 0x00015F90, RegistryValueKind.DWord);
                    }
                    key.Close();
                }
            }
        }
        catch (Exception)
        {
            // nothing can do
        }

        if (key != null)
        {
            key.Close();
        }
    }
            
    /// <summary>
    /// Fix for dispose method. should be dispoped all resources.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
    }

    #endregion
}
