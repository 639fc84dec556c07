using System;
using System.Collections.Generic;
using System.ServiceModel;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;

namespace TorbeRo.Backup.Engine.Status.Monitoring
{
    /// <summary>
    /// The scheduler service's contract: the status and flags of running plans, subscriptions of
    /// consoles and workers, and the Windows Server Backup and VMware sessions that a console
    /// drives through the service. The scheduler implements it (005 PlanStatusMonitor); the
    /// engine's WindowsServerClient calls it.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IPlanStatusMonitorCallback))]
    [ServiceKnownType(typeof(PlanStatus))]
    [ServiceKnownType(typeof(CopyStatus))]
    [ServiceKnownType(typeof(BackupSubjectVolumeCommunication))]
    [ServiceKnownType(typeof(BackupSubjectSystemStateCommunication))]
    [ServiceKnownType(typeof(BackupSubjectBareMetalCommunication))]
    public interface IPlanStatusMonitor
    {
        /// <summary>
        /// Failures come back as FaultException&lt;ErrorInfo&gt;. Subscribe, Unsubscribe and
        /// GetServiceRunningAccount declare no fault type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        void UpdatePlanStatus(XmlStatus planStatus);

        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        XmlStatus GetPlanStatus(Guid planID, string planFolder);

        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        PlanFlag GetPlanFlag(Guid planID, string planFolder);

        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        void UpdatePlanFlag(PlanFlag planFlag);

        [OperationContract]
        bool Subscribe(string subscriberName);

        [OperationContract]
        bool Unsubscribe();

        /// <summary>Checks the path with the given account on the service's machine; returns the
        /// error text, empty when the path is accessible.</summary>
        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        string IsPathAccessible(string path, string login, string password, bool onlyReadAccess, string pathToEngineSettings);

        [OperationContract]
        string GetServiceRunningAccount();

        /// <summary>
        /// The returned id is the instanceID for the Run and Check calls below and the argument to
        /// DestroyWindowsServerInstance.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        [FaultContract(typeof(ServiceFault))]
        [FaultContract(typeof(OperationFault))]
        int CreateWindowsServerInstance();

        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        [FaultContract(typeof(ServiceFault))]
        void DestroyWindowsServerInstance(int id);

        /// <summary>
        /// Returns without a result; the outcome arrives later through
        /// BackupFeatureInstallationFinished on the callback. The duplex channel has to stay open
        /// until then.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        [FaultContract(typeof(ServiceFault))]
        void RunBackupFeatureInstallation(int instanceID);

        /// <summary>
        /// subjects is declared as BackupSubjectBase, and only the derived types named in
        /// ServiceKnownType on this contract can be sent. The result arrives through
        /// GetVolumesValidForBackupSubjectsFinished.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        [FaultContract(typeof(ServiceFault))]
        void RunGetVolumesValidForBackupSubjects(int instanceID, BackupSubjectBase[] subjects);

        /// <summary>
        /// The size arrives later through GetEstimatedBackupSizeFinished, together with an error
        /// text.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        [FaultContract(typeof(ServiceFault))]
        void RunGetEstimatedBackupSize(int instanceID, BackupSubjectBase[] subjects);

        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        [FaultContract(typeof(ServiceFault))]
        [FaultContract(typeof(OperationFault))]
        void CheckForBackupFeature(int instanceID);

        /// <summary>
        /// Returns the instanceID used by the VMware calls below; DestroyVMInstance takes the same
        /// id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        [FaultContract(typeof(RemoteObjectNotFoundFault))]
        int CreateVMInstance(string host, string login, string password);

        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        [FaultContract(typeof(RemoteObjectNotFoundFault))]
        void DestroyVMInstance(int id);

        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        [FaultContract(typeof(RemoteObjectNotFoundFault))]
        List<LabelHolder> GetHosts(int instanceID);

        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        [FaultContract(typeof(RemoteObjectNotFoundFault))]
        List<TagHolder> GetVirtualMachines(int instanceID, string host);

        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        [FaultContract(typeof(RemoteObjectNotFoundFault))]
        int GetSocketCount(int instanceID, string host);

        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        [FaultContract(typeof(RemoteObjectNotFoundFault))]
        List<TextHolder> GetDatastores(int instanceID, string host);

        [OperationContract]
        [FaultContract(typeof(ErrorInfo))]
        [FaultContract(typeof(RemoteObjectNotFoundFault))]
        bool IsVCenter(int instanceID);
    }

    /// <summary>
    /// What the service calls back on a subscriber.
    /// </summary>
    public interface IPlanStatusMonitorCallback
    {
        /// <summary>
        /// This is the only two-way callback, so the service's call waits for the subscriber's
        /// answer. The others are one-way: the service does not wait and receives no exception from
        /// the subscriber.
        /// </summary>
        [OperationContract]
        string GetSubscriberName();

        /// <summary>
        /// Carries only the key. The same planID and planFolder pair is what GetPlanStatus takes to
        /// read the status.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void PlanStatusChanged(Guid planID, string planFolder);

        [OperationContract(IsOneWay = true)]
        void PlanFlagChanged(PlanFlag planFlag);

        [OperationContract(IsOneWay = true)]
        void BackupFeatureInstallationFinished(string error);

        [OperationContract(IsOneWay = true)]
        void GetVolumesValidForBackupSubjectsFinished(List<BackupSubjectItem> result, string error);

        [OperationContract(IsOneWay = true)]
        void GetEstimatedBackupSizeFinished(long result, string error);
    }
}
