/*
 * Publishes one PlanStatusMonitor object as a WCF service at the configured address and keeps it
 * running. Start builds a fresh monitor, stores it for GetMonitor and hands that same instance to
 * ServiceHost. Stop aborts and disposes the host, and a faulted host is stopped and started again
 * from its Faulted handler. All start and stop work runs under s_syncRoot. PublishPlanFlag, called
 * by the monitor, passes plan flag changes to in-process PlanFlagChanged handlers, each on its own
 * asynchronous call.
 */
using System;
using ServiceConfiguration = NamedPipeConfig;
using TorbeRo.Backup.Scheduler.PlanStatusMonitoring;
using System.ServiceModel;
using TorbeRo.Backup.Engine.Status.Monitoring;
using TorbeRo.Backup.Engine.Plan;

/// <summary>
/// Описывает класс, в котором опубликован сервис мониторинга.
/// </summary>
public static class PlanStatusHost
{
    private static readonly object s_syncRoot = new object();

    /// <summary>
    /// Guards against opening a second host; it is set only after Open succeeds, so an exception in
    /// Start leaves it false and a later Start tries again.
    /// </summary>
    private static bool s_isStarted;
    private static ServiceHost s_host = null;

    public static event EventHandler<PlanFlagEventArgs> PlanFlagChanged = null;
    /// <summary>
    /// Replaced on every Start, so after a restart it refers to a new monitor that does not have
    /// the old one's subscriber list.
    /// </summary>
    private static PlanStatusMonitor s_monitor;

    internal static PlanStatusMonitor GetMonitor()
    {
        return s_monitor;
    }

    internal static void SetMonitor(PlanStatusMonitor monitor)
    {
        s_monitor = monitor;
    }

    /// <summary>
    /// Открывает сервис мониторинга.
    /// </summary>
    public static void Start()
    {
        lock (s_syncRoot)
        {
            if (!s_isStarted)
            {
                Uri[] baseAddresses = new Uri[] { new Uri(ServiceConfiguration.Address) };

                // Handing an existing object to ServiceHost goes with the monitor's
                // InstanceContextMode.Single setting; every client call then reaches this one
                // object.
                PlanStatusMonitor monitor = new PlanStatusMonitor();
                SetMonitor(monitor);

                s_host = new ServiceHost(monitor, baseAddresses);
                s_host.Closed += new EventHandler(OnHostClosed);
                s_host.Faulted += new EventHandler(OnHostFaulted);
                s_host.UnknownMessageReceived +=
                    new EventHandler<UnknownMessageReceivedEventArgs>(OnUnknownMessageReceived);

                s_host.AddServiceEndpoint(
                    typeof(IPlanStatusMonitor),
                    ServiceConfiguration.GetBinding(),
                    ServiceConfiguration.Name
                );
                // The extra behavior is added only when a TCP base address is configured.
                if (NamedPipeConfig.GetTcpBaseAddress() != null)
                    s_host.Description.Behaviors.Add(new NamedPipeConfig.RequestActionFaults());

                s_host.Open();
                LogFacade.LogInfoFormat("Service is listening on {0}", ServiceConfiguration.Name);

                s_isStarted = true;
            }
        }
    }

    private static void OnUnknownMessageReceived(object sender, UnknownMessageReceivedEventArgs e)
    {
        LogFacade.LogInfo("Unknown message received");
    }

    private static void OnHostFaulted(object sender, EventArgs e)
    {
        LogFacade.LogWarn("Restarting Service Host after it's faulted");
        // Monitor locks are reentrant, so Stop and Start can take s_syncRoot again on this thread;
        // holding it across both keeps another Start or Stop from running in between.
        lock (s_syncRoot)
        {
            // trying to recover our service after it's faulted
            Stop();
            LogFacade.LogWarn("Restarted Service Host after it's faulted");
            Start();
        }
    }

    private static void OnHostClosed(object sender, EventArgs e)
    {
        LogFacade.LogInfo("Service Host is closed");
    }

    internal static void PublishPlanFlag(PlanFlag planFlag)
    {
        // Copying the delegate first means handlers added or removed during the loop do not change
        // this round.
        EventHandler<PlanFlagEventArgs> handlers = PlanFlagChanged;
        if (null != handlers)
        {
            foreach (EventHandler<PlanFlagEventArgs> handler in handlers.GetInvocationList())
            {
                // Each handler runs asynchronously with the current monitor as sender, so
                // PublishPlanFlag returns without waiting; a handler's exception surfaces at
                // EndInvoke in the callback and is only logged with the plan ID.
                handler.BeginInvoke(GetMonitor(), new PlanFlagEventArgs(planFlag), ar =>
                {
                    try
                    {
                        handler.EndInvoke(ar);
                    }
                    catch (Exception exception)
                    {
                        LogFacade.LogError(string.Format("Failed to process plan status changed event [{0}]", planFlag.PlanID), exception);
                    }
                }, null);
            }
        }
    }

    /// <summary>
    /// Завершает работу сервиса мониторинга.
    /// </summary>
    public static void Stop()
    {
        lock (s_syncRoot)
        {
            if (s_isStarted)
            {
                // Abort tears the host down at once instead of waiting for calls in progress.
                s_host.Abort();
                ((IDisposable)s_host).Dispose();
                LogFacade.LogInfo("Service Host is stopped");

                s_host = null;
                s_isStarted = false;
            }
        }
    }

    public static void AddPlanFlagChangedHandler(EventHandler<PlanFlagEventArgs> handler) { PlanFlagChanged += handler; }
}
