namespace Cyleno.Backup.Interaction.Management
{
    /// <summary>
    /// Protocol item status.
    /// </summary>
    public enum ETaskLogRecordStatus : int
    {
        /// <summary>
        /// None.
        /// </summary>
        ENone = -1,
        
        /// <summary>
        /// Succedded.
        /// </summary>
        ESucceeded = 0,
       
        /// <summary>
        /// Warning.
        /// </summary>
        EWarning = 1,
        
        /// <summary>
        /// Failed.
        /// </summary>
        EFailed = 2
    }
}
