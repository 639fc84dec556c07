/*
 * Serves the plan status monitoring contract: it keeps the latest status and flag for each plan,
 * notifies subscribed clients through their callback channels, and manages numbered Windows Server
 * and virtual machine sessions. One object serves all clients concurrently, so shared data is
 * guarded by locks: each store is locked while it is read or written, the subscriber list while it
 * is walked or changed, and each session object while an operation runs on it. Update calls store
 * the value first and then notify subscribers asynchronously through NotifySubscribers. Sessions
 * follow the order Create, then operations by ID, then Destroy, and failures reach clients as
 * typed FaultExceptions.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ServiceModel;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Monitoring;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.WindowsServer;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;
using TordaFen.Backup.Scheduler;
using WindowsServerInstanceFault = ServiceFault;
using BackupFault = ErrorInfo;
using VmInstanceFault = RemoteObjectNotFoundFault;
using FeatureNotInstalledFault = OperationFault;
using HostInfo = LabelHolder;
using VirtualMachineInfo = TagHolder;
using DatastoreInfo = TextHolder;

namespace TorbeRo.Backup.Scheduler.PlanStatusMonitoring
{
    [System.Reflection.Obfuscation]
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single, // only one service instance for all client connections
        ConcurrencyMode = ConcurrencyMode.Multiple // concurent processing support
    )]
    internal class PlanStatusMonitor : IPlanStatusMonitor
    {
        /// <summary>
        /// Held per instance, so a monitor created by a host restart starts with no subscribers.
        /// </summary>
        private readonly List<CallbackSubscriber> m_subscribers = new List<CallbackSubscriber>();
        /// <summary>
        /// The stores and session caches are static, so they outlive any one monitor instance and
        /// survive a host restart.
        /// </summary>
        private static StatusStore s_planStatuses = new StatusStore();
        private static PlanFlagStore s_planFlags = new PlanFlagStore();
        private static SessionCache s_windowsServerInstances = new SessionCache();
        private static SessionCache s_vmInstances = new SessionCache();
        /// <summary>
        /// Incremented before use, so the first ID handed out is 2, then 3, and so on.
        /// </summary>
        private static int s_nextWindowsServerInstanceID = 1;
        private static int s_nextVMInstanceID = 1;

        public PlanStatusMonitor()
        {
            LogFacade.LogInfo("Creating PlanStatusMonitor instance");
        }

        ~PlanStatusMonitor()
        {
            LogFacade.LogInfo("PlanStatusMonitor instance has finalized");
        }

        private void NotifySubscribers(IMessageHandler notifier)
        {
            // The lock is held while every callback runs, so a slow subscriber delays the others
            // and blocks Subscribe and Unsubscribe until it returns.
            lock(m_subscribers)
            {
                // Iterates a copy because subscribers whose channel is no longer Opened are
                // removed from the list during the loop.
                new List<CallbackSubscriber>(m_subscribers).ForEach(subscriber =>
                {
                    try
                    {
                        // Only an Opened channel is called; any other state drops the subscriber,
                        // which must call Subscribe again to get further notices.
                        if (((ICommunicationObject)subscriber.Callback).State == CommunicationState.Opened)
                        {
                            notifier.Handle(subscriber);
                        }
                        else
                        {
                            LogFacade.LogInfoFormat(Monitoring.CannotNotifyListenerItsStateIsStatesubscriberstate, subscriber.SubscriberName, ((ICommunicationObject)subscriber.Callback).State);
                            m_subscribers.Remove(subscriber);
                        }
                    }
                    catch(Exception exception)
                    {
                        // A failed callback is logged and the loop moves on; that subscriber stays
                        // in the list.
                        LogFacade.LogError(String.Format(Monitoring.FailedToNotifyListener0, subscriber.SubscriberName), exception);
                    }
                });
            }
        }

        private static bool CheckPlanID(Guid planID)
        {
            // Guid.Empty is treated as no plan; callers skip storing it but do not fail.
            if (planID == Guid.Empty)
            {
                LogFacade.LogInfo("PlanStatusMonitor: plan with empty planID will be ignored");
                return false;
            }

            return true;
        }

        private static void EnsurePlanStatusAdded(XmlStatus xmlStatus)
        {
            if (!CheckPlanID(xmlStatus.PlanID))
            {
                return;
            }

            lock (s_planStatuses)
            {
                // The Contains check only decides whether to log an addition; Set below runs in
                // both cases and replaces any earlier value for the same plan ID and folder pair.
                if (!s_planStatuses.Contains(xmlStatus.PlanID, xmlStatus.PlanFolder))
                {
                    LogFacade.LogDebugFormat("PlanStatusMonitor: adding plan status for plan {0}", xmlStatus.PlanID);
                }

                s_planStatuses.Set(xmlStatus.PlanID, xmlStatus.PlanFolder, xmlStatus);
                // The log line reads Mode through a cast of the stored status to CopyStatus.
                LogFacade.LogDebugFormat("PlanStatusMonitor: plan {0} status changed to {1}", xmlStatus.PlanID, ((CopyStatus)xmlStatus).Mode);
            }
        }

        private static void EnsurePlanFlagAdded(PlanFlag planFlag)
        {
            if (!CheckPlanID(planFlag.PlanID))
            {
                return;
            }

            lock (s_planFlags)
            {
                // As with statuses, the check only chooses the log line and Set always overwrites.
                if (!s_planFlags.Contains(planFlag.PlanID, planFlag.PlanFolder))
                {
                    LogFacade.LogDebugFormat("PlanStatusMonitor: adding plan flag for plan {0}", planFlag.PlanID);
                }

                s_planFlags.Set(planFlag.PlanID, planFlag.PlanFolder, planFlag);
                LogFacade.LogDebugFormat("PlanStatusMonitor: plan {0} flag changed to {1}", planFlag.PlanID, planFlag);
            }
        }

        private void OnPlanStatusChanged(Guid planID, string planFolder)
        {
            // NotifySubscribers runs on a pool thread, so the service call returns without waiting
            // for callbacks; errors that escape it surface at EndInvoke and are logged with the
            // plan ID.
            Action<IMessageHandler> notifyAction = NotifySubscribers;
            notifyAction.BeginInvoke(new PlanIdTask(planID, planFolder), ar =>
            {
                try
                {
                    notifyAction.EndInvoke(ar);
                }
                catch (Exception exception)
                {
                    LogFacade.LogError(string.Format(Monitoring.FailedtoProcessStatusForPlan0, planID), exception);
                }
            }, null);
        }

        private void OnPlanFlagChanged(PlanFlag planFlag)
        {
            // Same asynchronous pattern as for status changes, with a flag task as the message
            // passed to each subscriber.
            Action<IMessageHandler> notifyAction = NotifySubscribers;
            notifyAction.BeginInvoke(new PlanFlagTask(planFlag), ar =>
            {
                try
                {
                    notifyAction.EndInvoke(ar);
                }
                catch (Exception exception)
                {
                    LogFacade.LogError(string.Format(Monitoring.FailedToProcessFlagForPlan0, planFlag.PlanID), exception);
                }
            }, null);
        }

        private static WindowsServerInstance GetWindowsServerInstance(int instanceID)
        {
            // A missing ID raises a not-found exception so that GetSystemImageBackupFaultException
            // can turn it into the session-specific fault.
            IDisposable instance = s_windowsServerInstances.Get(instanceID);
            if (instance == null)
            {
                throw new WindowsServerInstanceNotFoundException(string.Format("Windows Server Instance ID={0} not found", instanceID));
            }
            return (WindowsServerInstance)instance;
        }

        private static Exception GetSystemImageBackupFaultException(Exception ex)
        {
            // Only the not-found case gets its own fault type; every other exception becomes a
            // BackupFault carrying just its message.
            if (ex is WindowsServerInstanceNotFoundException)
            {
                return new FaultException<WindowsServerInstanceFault>(
                    new WindowsServerInstanceFault(ex.Message));
            }
            return new FaultException<BackupFault>(
                new BackupFault(ex.Message));
        }
        private static VmInstance GetVMInstance(int instanceID)
        {
            IDisposable instance = s_vmInstances.Get(instanceID);
            if (instance == null)
            {
                throw new VMInstanceNotFoundException(string.Format("Virtual Machine Instance ID={0} not found", instanceID));
            }
            return (VmInstance)instance;
        }
        private static Exception GetVMBackupFaultException(Exception ex)
        {
            // The virtual machine counterpart: not-found becomes its own fault, anything else a
            // BackupFault.
            if (ex is VMInstanceNotFoundException)
            {
                return new FaultException<VmInstanceFault>(
                    new VmInstanceFault(ex.Message));
            }
            return new FaultException<BackupFault>(
                new BackupFault(ex.Message));
        }

        public void UpdatePlanStatus(XmlStatus planStatus)
        {
            try
            {
                // Stores first, then notifies; with an empty plan ID nothing is stored, but
                // subscribers are still told about the change.
                EnsurePlanStatusAdded(planStatus);
                // informing subscribers about updates in the status
                OnPlanStatusChanged(planStatus.PlanID, planStatus.PlanFolder);
            }
            catch (Exception exception)
            {
                LogFacade.LogError("UpdatePlanStatus failed", exception);
                // Here the original exception is rethrown after logging rather than wrapped in a
                // BackupFault.
                throw;
            }
        }

        public XmlStatus GetPlanStatus(Guid planID, string planFolder)
        {
            try
            {
                // Locked because updates from other clients may change the store at the same time.
                lock (s_planStatuses)
                {
                    return s_planStatuses.Get(planID, planFolder);
                }
            }
            catch (Exception exception)
            {
                LogFacade.LogError("GetPlanStatus failed", exception);
                throw new FaultException<BackupFault>(new BackupFault(exception.Message));
            }
        }

        public PlanFlag GetPlanFlag(Guid planID, string planFolder)
        {
            try
            {
                lock (s_planFlags)
                {
                    return s_planFlags.Get(planID, planFolder);
                }
            }
            catch (Exception exception)
            {
                LogFacade.LogError("GetPlanFlag failed", exception);
                throw new FaultException<BackupFault>(new BackupFault(exception.Message));
            }
        }

        public void UpdatePlanFlag(PlanFlag planFlag)
        {
            try
            {
                EnsurePlanFlagAdded(planFlag);
                // In-process handlers via PlanStatusHost are started before remote subscribers;
                // both run asynchronously, so the order in which they receive the flag is not
                // fixed.
                PlanStatusHost.PublishPlanFlag(planFlag);
                // informing subscribers about plan flag changes
                OnPlanFlagChanged(planFlag);
            }
            catch (Exception exception)
            {
                LogFacade.LogError("UpdatePlanFlag failed", exception);
                throw new FaultException<BackupFault>(new BackupFault(exception.Message));
            }
        }

        public bool Subscribe(string subscriberName)
        {
            try
            {
                // The callback channel comes from the current operation context, so this works
                // only inside a service call on the duplex contract.
                IPlanStatusMonitorCallback subscriberCallback = OperationContext.Current.GetCallbackChannel<IPlanStatusMonitorCallback>();
                lock (m_subscribers)
                {
                    LogFacade.LogInfoFormat("Adding subscriber [{0}]", subscriberName);
                    // A repeated Subscribe over the same channel or session adds nothing, and the
                    // name from the first call is kept.
                    if (!m_subscribers.Exists(s => (IsSameChannel(s.Callback, subscriberCallback))))
                    {
                        m_subscribers.Add(new CallbackSubscriber(subscriberCallback, subscriberName));
                    }
                }
                return true;
            }
            catch (Exception exception)
            {
                LogFacade.LogWarn("PlanStatusMonitor.Subscribe failed", exception);
                // Any failure is reported as false instead of a fault.
                return false;
            }
            
        }

        /// <summary>
        /// The same callback channel: the same reference, or, where a new callback proxy is built
        /// for every call (Mono), a proxy of the same session.
        /// </summary>
        private static bool IsSameChannel(IPlanStatusMonitorCallback first, IPlanStatusMonitorCallback second)
        {
            // The session comes from the stored channel; when it has no session ID, only reference
            // equality can match.
            string session = ((IContextChannel)first).SessionId;
            return ReferenceEquals(first, second) || (session != null && session == ((IContextChannel)second).SessionId);
        }

        public bool Unsubscribe()
        {
            try
            {
                IPlanStatusMonitorCallback subscriberCallback = OperationContext.Current.GetCallbackChannel<IPlanStatusMonitorCallback>();
                lock (m_subscribers)
                {
                    CallbackSubscriber p = m_subscribers.Find(s => (IsSameChannel(s.Callback, subscriberCallback)));
                    if (p != null)
                    {
                        LogFacade.LogInfoFormat("Removing subscriber [{0}]", p.SubscriberName);
                        m_subscribers.Remove(p);
                    }
                    else
                    {
                        LogFacade.LogWarn("Subscriber removal failed as not found");
                    }
                }
                // Returns true even when no subscriber matched; a missing entry is only logged.
                return true;
            }
            catch (Exception exception)
            {
                LogFacade.LogWarn("PlanStatusMonitor.Unsubscribe failed", exception);
                return false;
            }
        }

        public string IsPathAccessible(string path, string login, string password, bool onlyReadAccess, string pathToEngineSettings)
        {
            try
            {
                string reason;
                // CheckSharePermission fills reason when the check fails.
                if (SchedulerService.CheckSharePermission(pathToEngineSettings, path, login, password, onlyReadAccess, out reason))
                {
                    return null; // passed with null reason message
                }
                // A null or empty reason is replaced with fixed text, because a null return means
                // the path passed.
                return string.IsNullOrEmpty(reason) ? "Unknown error." : reason;
            }
            catch (Exception exception)
            {
                LogFacade.LogError("IsPathAccessible failed", exception);
                throw new FaultException<BackupFault>(new BackupFault(exception.Message));
            }
        }

        public string GetServiceRunningAccount()
        {
            try
            {
                // Reports the Windows account of the current thread in the service process.
                return System.Security.Principal.WindowsIdentity.GetCurrent().Name;
            }
            catch (Exception exception)
            {
                LogFacade.LogError("GetServiceRunningAccount failed", exception);
                throw new FaultException<BackupFault>(new BackupFault(exception.Message));
            }
        }

        public int CreateWindowsServerInstance()
        {
            try
            {
                // The instance is created before an ID is taken, so a failing Create uses up no
                // ID.
                WindowsServerInstance wsInstance = WindowsServerInstance.Create();
                int instanceID = Interlocked.Increment(ref s_nextWindowsServerInstanceID);
                s_windowsServerInstances.Add(instanceID, wsInstance);
                LogFacade.LogInfoFormat("Windows Server instance ID={0} created", instanceID);
                return instanceID;
            }
            catch (Exception exception)
            {
                LogFacade.LogError("CreateWindowsServerInstance failed", exception);
                throw GetSystemImageBackupFaultException(exception);
            }
        }

        public void DestroyWindowsServerInstance(int id)
        {
            try
            {
                // Looked up directly rather than through GetWindowsServerInstance, so an unknown
                // ID is a silent no-op instead of a fault.
                WindowsServerInstance wsInstance = (WindowsServerInstance)s_windowsServerInstances.Get(id);
                if (wsInstance != null)
                {
                    LogFacade.LogInfoFormat("Destroying Windows Server instance ID={0}", id);
                    // Taking the instance lock waits for any running operation on it to finish
                    // before the entry is removed and disposed.
                    lock (wsInstance)
                    {
                        s_windowsServerInstances.Remove(id);
                        wsInstance.Dispose();
                    }
                }
            }
            catch (Exception exception)
            {
                LogFacade.LogError("DestroyWindowsServerInstance failed", exception);
                throw GetSystemImageBackupFaultException(exception);
            }
        }

        public void RunBackupFeatureInstallation(int instanceID)
        {
            try
            {
                WindowsServerInstance wsInstance = GetWindowsServerInstance(instanceID);
                // The per-instance lock serializes operations on one session, while different
                // sessions can run in parallel.
                lock (wsInstance)
                {
                    BackupFeatureInstallTask bfi = new BackupFeatureInstallTask(wsInstance);
                    // The task runs on the calling thread while the lock is held, so the service
                    // call returns only after it finishes.
                    bfi.Execute();
                }
            }
            catch (Exception exception)
            {
                LogFacade.LogError("RunBackupFeatureInstallation failed", exception);
                throw GetSystemImageBackupFaultException(exception);
            }
        }

        public void RunGetVolumesValidForBackupSubjects(int instanceID, BackupSubjectBase[] subjects)
        {
            try
            {
                WindowsServerInstance wsInstance = GetWindowsServerInstance(instanceID);
                lock (wsInstance)
                {
                    ValidVolumesTask bfi = new ValidVolumesTask(wsInstance, subjects);
                    bfi.Execute();
                }
            }
            catch (Exception exception)
            {
                LogFacade.LogError("RunGetVolumesValidForBackupSubjects failed", exception);
                throw GetSystemImageBackupFaultException(exception);
            }
        }

        public void RunGetEstimatedBackupSize(int instanceID, BackupSubjectBase[] subjects)
        {
            try
            {
                WindowsServerInstance wsInstance = GetWindowsServerInstance(instanceID);
                lock (wsInstance)
                {
                    EstimateSizeTask bfi = new EstimateSizeTask(wsInstance, subjects);
                    bfi.Execute();
                }
            }
            catch (Exception exception)
            {
                LogFacade.LogError("RunGetEstimatedBackupSize failed", exception);
                throw GetSystemImageBackupFaultException(exception);
            }
        }

        public void CheckForBackupFeature(int instanceID)
        {
            try
            {
                WindowsServerInstance wsInstance = GetWindowsServerInstance(instanceID);
                lock (wsInstance)
                {
                    wsInstance.CheckForBackupFeature();
                }
            }
            catch (TorbeRo.Backup.Engine.WindowsServer.PowerShell.WindowsServerBackupFeatureNotInstalledException exception)
            {
                // This catch must stay before the general one so a missing backup feature reaches
                // the client as FeatureNotInstalledFault rather than BackupFault.
                LogFacade.LogError("CheckForBackupFeature failed", exception);
                throw new FaultException<FeatureNotInstalledFault>(new FeatureNotInstalledFault(exception.Message));
            }
            catch (Exception exception)
            {
                LogFacade.LogError("CheckForBackupFeature failed", exception);
                throw GetSystemImageBackupFaultException(exception);
            }
        }
        public int CreateVMInstance(string host, string login, string password)
        {
            try
            {
                // VM sessions use the same scheme: the session is created from host, login and
                // password, then numbered from s_nextVMInstanceID, starting at 2.
                VmInstance vmInstance = VmInstance.Create(host, login, password);
                int instanceID = Interlocked.Increment(ref s_nextVMInstanceID);
                s_vmInstances.Add(instanceID, vmInstance);
                LogFacade.LogInfoFormat("Virtual Machine instance ID={0} created", instanceID);
                return instanceID;
            }
            catch (Exception exception)
            {
                LogFacade.LogError("CreateVMInstance failed", exception);
                throw GetVMBackupFaultException(exception);
            }
        }

        public void DestroyVMInstance(int id)
        {
            try
            {
                // As with Windows Server sessions, an unknown ID does nothing, and the lock waits
                // for running work before disposal.
                VmInstance vmInstance = (VmInstance)s_vmInstances.Get(id);
                if (vmInstance != null)
                {
                    LogFacade.LogInfoFormat("Destroying Virtual Machine instance ID={0}", id);
                    lock (vmInstance)
                    {
                        s_vmInstances.Remove(id);
                        vmInstance.Dispose();
                    }
                }
            }
            catch (Exception exception)
            {
                LogFacade.LogError("DestroyVMInstance failed", exception);
                throw GetVMBackupFaultException(exception);
            }
        }
        public List<HostInfo> GetHosts(int instanceID)
        {
            try
            {
                VmInstance vmInstance = GetVMInstance(instanceID);
                // Each VM query holds the session lock, so calls on one session never overlap.
                lock (vmInstance)
                {
                    return vmInstance.GetHosts();
                }
            }
            catch (Exception exception)
            {
                LogFacade.LogError("GetVirtualMachines failed", exception);
                throw GetVMBackupFaultException(exception);
            }
        }
        public List<VirtualMachineInfo> GetVirtualMachines(int instanceID, string host)
        {
            try
            {
                VmInstance vmInstance = GetVMInstance(instanceID);
                lock (vmInstance)
                {
                    // The host argument is passed through unchanged to the session's query.
                    return vmInstance.GetVirtualMachines(host);
                }
            }
            catch (Exception exception)
            {
                LogFacade.LogError("GetVirtualMachines failed", exception);
                throw GetVMBackupFaultException(exception);
            }
        }
        public int GetSocketCount(int instanceID, string host)
        {
            try
            {
                VmInstance vmInstance = GetVMInstance(instanceID);
                lock (vmInstance)
                {
                    return vmInstance.GetSocketCount(host);
                }
            }
            catch (Exception exception)
            {
                LogFacade.LogError("GetSocketCount failed", exception);
                throw GetVMBackupFaultException(exception);
            }
        }
        public List<DatastoreInfo> GetDatastores(int instanceID, string host)
        {
            try
            {
                VmInstance vmInstance = GetVMInstance(instanceID);
                lock (vmInstance)
                {
                    return vmInstance.GetDatastores(host);
                }
            }
            catch (Exception exception)
            {
                LogFacade.LogError("GetDatastores failed", exception);
                throw GetVMBackupFaultException(exception);
            }
        }
        public bool IsVCenter(int instanceID)
        {
            try
            {
                VmInstance vmInstance = GetVMInstance(instanceID);
                lock (vmInstance)
                {
                    return vmInstance.IsVcenter();
                }
            }
            catch (Exception exception)
            {
                LogFacade.LogError("GetDatastores failed", exception);
                throw GetVMBackupFaultException(exception);
            }
        }
    }
}
