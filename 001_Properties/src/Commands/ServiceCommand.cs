using System;
using System.ServiceProcess;
using TorbeRo.Backup.Engine;
using M = Localization.Messages;

/// <summary>
/// Starts, stops or restarts the scheduler service, or shows its state.
/// </summary>
public class ServiceCommand : CommandBase
{
    /// <summary>
    /// Each stop or start waits up to one minute. After that, WaitForStatus throws a
    /// System.ServiceProcess.TimeoutException.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromMinutes(1);

    public static CommandOption CreateOption()
    {
        return new CommandOption(M.ServiceCommandName(), M.ServiceCommandDescription());
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.ServiceUsage());
        var start = new CommandOption(M.StartOptionName(), M.ServiceStartDescription(), true);
        help.Add(start);
        var stop = new CommandOption(M.StopOptionName(), M.ServiceStopDescription(), true);
        help.Add(stop);
        var restart = new CommandOption(M.RestartOptionName(), M.ServiceRestartDescription(), true);
        help.Add(restart);
        var showHelp = CreateHelpOption(M.ServiceHelpDescription());
        help.Add(showHelp);

        help.Parse(args);
        // No arguments is not an error here: nothing is changed and only the state is printed.
        if (showHelp.IsFound() || help.ErrorCount() > 0)
        {
            Console.Write(help.GetHelp());
            return;
        }

        using (var service = new ServiceController(EngineSettings.ServiceName))
        {
            // Stop runs before start, which is what makes restart work. A service that is already
            // stopped is not stopped again.
            if ((stop.IsFound() || restart.IsFound()) && service.Status != ServiceControllerStatus.Stopped)
            {
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, Timeout);
            }
            // A running service is not started again, so start on a running service only prints
            // the state.
            if ((start.IsFound() || restart.IsFound()) && service.Status != ServiceControllerStatus.Running)
            {
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, Timeout);
            }
            // ServiceController caches the state, so Refresh is needed for the printed state to be
            // current.
            service.Refresh();
            Print("{0}\t{1}", EngineSettings.ServiceName, service.Status);
        }
    }
}
