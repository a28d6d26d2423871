using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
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
    private Timer m_reloadTimer;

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
        WatchConfigFile();
        ServiceLog.DebugArgs("{0} started, control port {1}", ServiceName, RaServerHost.GetInstance().GetListeningPort());
    }

    protected override void OnStop()
    {
        m_configWatcher.Dispose();
        m_reloadTimer.Dispose();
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

    /// <summary>
    /// The client saves the same configuration file: a change to it is read again once the writes
    /// have settled (RaConfig.Reload tells the listeners only what changed).
    /// </summary>
    private void WatchConfigFile()
    {
        m_reloadTimer = new Timer(delegate
        {
            try
            {
                RaConfig.Reload();
            }
            catch (Exception ex)
            {
                ServiceLog.InfoException("RaConfig.Reload", ex);
            }
        });
        m_configWatcher = new FileSystemWatcher(Path.GetDirectoryName(RaConfig.FilePath), Path.GetFileName(RaConfig.FilePath));
        FileSystemEventHandler changed = (sender, e) => m_reloadTimer.Change(300, Timeout.Infinite);
        m_configWatcher.Changed += changed;
        m_configWatcher.Created += changed;
        m_configWatcher.Renamed += (sender, e) => changed(sender, e);
        m_configWatcher.EnableRaisingEvents = true;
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
