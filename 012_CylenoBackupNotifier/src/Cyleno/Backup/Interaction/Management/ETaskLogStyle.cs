namespace Cyleno.Backup.Interaction.Management
{
    /// <summary>
    /// Protocol item style.
    /// </summary>
    public enum ETaskLogStyle : int
    {
        /// <summary>
        /// None.
        /// </summary>
        ENone = 0,
        
        /// <summary>
        /// Bold.
        /// </summary>
        EBold = 1,
        
        /// <summary>
        /// Gray.
        /// </summary>
        EGray = 2
    }
}
