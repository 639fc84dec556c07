/*
 * Hosts the scheduler as a Windows service. OnStart creates a SchedulerService and calls
 * StartService, which moves startup to its own thread, and stop, pause and continue requests are
 * forwarded to that instance. Start failures go to the event log and are rethrown, so the service
 * fails to start. Shutdown notification is enabled but is only logged.
 */
using System.ComponentModel;
using System.ServiceProcess;
using TorbeRo.Backup.Engine;
using System;
using System.Diagnostics;

public class SchedulerServiceHost : ServiceBase
{
    SchedulerService scheduler;
    private IContainer components;

    public SchedulerServiceHost()
    {
        InitializeComponent();
        this.CanShutdown = true;
    }

    protected override void OnStart(string[] args)
    {
        try
        {
            scheduler = new SchedulerService();
            scheduler.StartService();
        }
        catch (Exception ex)
        {
            EventLog.WriteEntry(EngineSettings.ProductName, string.Format("Cannot start service: {0}", ex.Message), EventLogEntryType.Error);
            throw;
        }

        base.OnStart(args);
    }

    protected override void OnShutdown()
    {
        LogFacade.LogInfoFormat("The system is shutting down", new object[0]);
        base.OnShutdown();
    }

    protected override void OnStop()
    {
        // Uses the instance created in OnStart.
        scheduler.StopService();
        base.OnStop();
    }

    protected override void OnContinue()
    {
        scheduler.ResumeService();
        base.OnContinue();
    }

    protected override void OnPause()
    {
        scheduler.PauseService();
        base.OnPause();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.ServiceName = "TordafenTaskSchedulerService";
    }
}
