using System;
using System.IO;
using System.ServiceModel;
using System.ServiceProcess;
using GalroLio.Common;
using GalroLio.ServiceContract;

/// <summary>
/// The Windows service: loads the configuration and starts the loopback control server, the IRaService
/// host, the managed-system connection, the update scheduler and unattended access; OnStop reverses it.
/// </summary>
public class JaldaNoService : ServiceBase
{
    private ServiceHost m_raServiceHost;
    private FileSystemWatcher m_configWatcher;

    public JaldaNoService()
    {
        ServiceName = RaConfigStatic.ServiceName;
    }

    protected override void OnStart(string[] args)
    {
        RaConfig config = RaConfig.Instance;
        if (string.IsNullOrEmpty(config.ServerConfig.Id))
        {
            config.ServerConfig.GenerateNewId();
            config.Save();
        }

        RaServerHost.GetInstance().AddRestartHandler(OnRestartRequest);
        RaServerHost.GetInstance().Start();
        try
        {
            m_raServiceHost = new ServiceHost(typeof(RaServiceHost));
            m_raServiceHost.AddServiceEndpoint(typeof(IRaService), RaServiceEndpoint.Binding(), RaServiceEndpoint.Address);
            m_raServiceHost.Open();
        }
        catch (Exception ex)
        {
            ServiceLog.InfoException("IRaService host", ex);
        }

        ManagedSystemService.GetInstance().Start();
        UpdateScheduler.GetInstance().Start();
        UnattendedAccessService.GetInstance().Start();
        RaConfig.Changed += OnConfigChanged;
        // The client saves the same configuration file: the service reads it again when it changes.
        m_configWatcher = RaConfig.WatchFile();
        ServiceLog.DebugArgs("{0} started, control port {1}", ServiceName, RaServerHost.GetInstance().GetListeningPort());
    }

    protected override void OnStop()
    {
        m_configWatcher.Dispose();
        RaConfig.Changed -= OnConfigChanged;
        UnattendedAccessService.GetInstance().Stop();
        UpdateScheduler.GetInstance().Stop();
        ManagedSystemService.GetInstance().Stop();
        if (m_raServiceHost != null && m_raServiceHost.State == CommunicationState.Opened)
        {
            m_raServiceHost.Close();
        }
        RaServerHost.GetInstance().Stop();
        RaServerHost.GetInstance().RemoveRestartHandler(OnRestartRequest);
        ServiceLog.DebugArgs("{0} stopped", ServiceName);
    }

    private void OnConfigChanged(object sender, ConfigChangedArgs args)
    {
        RaServerHost.GetInstance().HandleConnectionChange(args);
        ManagedSystemService.GetInstance().OnConfigChanged(args);
        UpdateScheduler.GetInstance().Refresh();
        UnattendedAccessService.GetInstance().OnConfigChanged();
    }

    /// <summary>The engine asks for a restart: a shutdown stops the service, else the connections are made again.</summary>
    private void OnRestartRequest(bool isShutdown, int restartCode)
    {
        ServiceLog.DebugArgs("Restart request {0} {1}", isShutdown, restartCode);
        if (isShutdown)
        {
            Stop();
            return;
        }
        UnattendedAccessService.GetInstance().Disconnect(false, true);
        ManagedSystemService.GetInstance().RefreshConnection();
    }
}

public static class Program
{
    public static void Main()
    {
        log4net.Config.XmlConfigurator.Configure();
        ServiceBase.Run(new JaldaNoService());
    }
}
