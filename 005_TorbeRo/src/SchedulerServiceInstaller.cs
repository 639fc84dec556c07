/*
 * Registers the scheduler as an automatically starting service under the LocalSystem account, with
 * the name, display name and description built from ProductNames.GetServiceName. After the install
 * commits, the service is started, and before an uninstall a running service is stopped. The
 * service is found by display name, which works because the display name and service name are set
 * to the same value.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using TorbeRo.Backup.Scheduler.Properties;

[RunInstaller(true)]
public class SchedulerServiceInstaller : Installer
{
    public SchedulerServiceInstaller()
    {
        var processInstaller = new ServiceProcessInstaller();
        var serviceInstaller = new ServiceInstaller();

        processInstaller.Account = ServiceAccount.LocalSystem;
        processInstaller.Username = null;
        processInstaller.Password = null;

        serviceInstaller.DisplayName = ProductNames.GetServiceName();
        serviceInstaller.StartType = ServiceStartMode.Automatic;
        serviceInstaller.ServiceName = ProductNames.GetServiceName();
        serviceInstaller.Description = string.Format(Resources.strServiceDescription, ProductNames.GetServiceName());

        Installers.Add(processInstaller);
        Installers.Add(serviceInstaller);
    }

    /// <summary>
    /// Returns the first service whose display name equals the service name, or null when none is
    /// installed.
    /// </summary>
    static ServiceController getService()
    {
        foreach (var serviceController in ServiceController.GetServices())
        {
            if (serviceController.DisplayName == ProductNames.GetServiceName())
            {
                return serviceController;
            }
        }

        return null;
    }

    public override void Install(System.Collections.IDictionary savedState)
    {
        base.Install(savedState);
    }

    public override void Commit(System.Collections.IDictionary savedState)
    {
        var controller = getService();
        if (controller != null)
            controller.Start();
        base.Commit(savedState);
    }

    public override void Uninstall(System.Collections.IDictionary savedState)
    {
        var controller = getService();
        if (controller != null)
        {
            // Only a service that is not already stopped is asked to stop, and a failed stop does
            // not block the uninstall.
            if (controller.Status != ServiceControllerStatus.Stopped)
            {
                try
                {
                    controller.Stop();
                }
                catch
                {
                } //may not like the service being simultaneously controlled in the services plugin.
            }
        }
        base.Uninstall(savedState);
    }
}
