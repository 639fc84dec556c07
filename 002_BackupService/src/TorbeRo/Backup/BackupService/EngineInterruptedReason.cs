namespace TorbeRo.Backup.BackupService
{
    [System.Reflection.Obfuscation]
    public enum EngineInterruptedReason
    {
        /// <summary>
        /// Zero means the run was not interrupted; callers compare against None.
        /// </summary>
        None = 0,
        // Other runners compare against these for "not interrupted".
        Undefined = 0,
        Unknown = 0,
        Ok = 0,
        Manual = 1,
        Schedule = 2,
        FatalError = 3,
        ImportError = 4,
        PreActionFailed = 5
    }
}
