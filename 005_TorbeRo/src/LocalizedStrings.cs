// Hidden strings of the scheduler (LocalizedStrings): each member returns its own name, except
// FileMask, whose comment names the file and line that state its value.
internal static class LocalizedStrings
{
    /// <summary>
    /// Every value here is its member's name verbatim. Renaming a member without changing its
    /// literal makes the text callers receive differ from the name they use.
    /// </summary>
    public static string Application { get { return "Application"; } }
    /// <summary>
    /// The same spelling is in the name and the value; changing one alone changes what callers
    /// receive.
    /// </summary>
    public static string BackupTaskCompeleted { get { return "BackupTaskCompeleted"; } }
    public static string BackupTaskFull { get { return "BackupTaskFull"; } }
    public static string BackupTaskStarted { get { return "BackupTaskStarted"; } }
    public static string DisplayIdentifierDefault { get { return "DisplayIdentifierDefault"; } }
    /// <summary>
    /// The value holds no {0}, so string.Format with it returns "DisplayIdentifierFormat"
    /// unchanged, whatever arguments are passed.
    /// </summary>
    public static string DisplayIdentifierFormat { get { return "DisplayIdentifierFormat"; } }
    public static string DisplayIdentifierOem { get { return "DisplayIdentifierOem"; } }
    public static string DisplayIdentifierPart1 { get { return "DisplayIdentifierPart1"; } }
    public static string DisplayIdentifierPart2 { get { return "DisplayIdentifierPart2"; } }
    public static string DisplayIdentifierPart3 { get { return "DisplayIdentifierPart3"; } }
    public static string ExceptionMessage { get { return "ExceptionMessage"; } }
    public static string ExceptionStackTrace { get { return "ExceptionStackTrace"; } }
    public static string FacadeCallbackChannel { get { return "FacadeCallbackChannel"; } }
    /// <summary>
    /// This is the one member holding a format: {0} takes the extension, so ".abc" gives the mask
    /// "*.abc". No dot is added here, so the extension must bring its own.
    /// </summary>
    public static string FileMask { get { return "*{0}"; } }  // the plan-file mask, as 005_TorbeRo/src/SchedulerService.cs:837 states it with ProjectFileExtension
    public static string FolderMonitor_OnFileObserved { get { return "FolderMonitor_OnFileObserved"; } }
    public static string intBackupTaskCleanup { get { return "intBackupTaskCleanup"; } }
    public static string intBackupTaskInc { get { return "intBackupTaskInc"; } }
    public static string intBackupTaskWait { get { return "intBackupTaskWait"; } }
    public static string PlanServerProxyInstallBackupFeatureWrapperOperationName { get { return "PlanServerProxyInstallBackupFeatureWrapperOperationName"; } }
    public static string PlanServerProxyInstallBackupFeatureWrapperWorkFinished { get { return "PlanServerProxyInstallBackupFeatureWrapperWorkFinished"; } }
    public static string PlanServerProxyInstallBackupFeatureWrapperWorkStarted { get { return "PlanServerProxyInstallBackupFeatureWrapperWorkStarted"; } }
    public static string PlanServerProxyOfflineBackupManagerCustomCallbackHandleCleanupInternalInformation { get { return "PlanServerProxyOfflineBackupManagerCustomCallbackHandleCleanupInternalInformation"; } }
    public static string PlanServerProxyOfflineBackupManagerOnCleanupOfflineBackupSessionsError { get { return "PlanServerProxyOfflineBackupManagerOnCleanupOfflineBackupSessionsError"; } }
    public static string PlanServerProxyOfflineBackupManagerOnCleanupOfflineBackupSessionsInformation { get { return "PlanServerProxyOfflineBackupManagerOnCleanupOfflineBackupSessionsInformation"; } }
    public static string PlanServerProxyPresentBackupSubjectWrapperInvoked { get { return "PlanServerProxyPresentBackupSubjectWrapperInvoked"; } }
    public static string PlanServerProxyPresentBackupSubjectWrapperWorkFinished { get { return "PlanServerProxyPresentBackupSubjectWrapperWorkFinished"; } }
    public static string PlanServerProxyRefreshVolumeInformationWrapperInvoked { get { return "PlanServerProxyRefreshVolumeInformationWrapperInvoked"; } }
    public static string PlanServerProxyRefreshVolumeInformationWrapperOperationName { get { return "PlanServerProxyRefreshVolumeInformationWrapperOperationName"; } }
    public static string PlanServerProxyRefreshVolumeInformationWrapperWorkFinished { get { return "PlanServerProxyRefreshVolumeInformationWrapperWorkFinished"; } }
    public static string PlanStatusMonitorCallFailed { get { return "PlanStatusMonitorCallFailed"; } }
    public static string PlanStatusMonitorSocketCallEndOfType { get { return "PlanStatusMonitorSocketCallEndOfType"; } }
    public static string PlanStatusMonitorSocketCallOfType { get { return "PlanStatusMonitorSocketCallOfType"; } }
    public static string ProjectWatcherCreated { get { return "ProjectWatcherCreated"; } }
    public static string SchedulerLoggerName { get { return "SchedulerLoggerName"; } }
    public static string taskDeferred { get { return "taskDeferred"; } }
    public static string TordaFenSchedulerService { get { return "TordaFenSchedulerService"; } }
    public static string TracingExceptionInnerException { get { return "TracingExceptionInnerException"; } }
}
