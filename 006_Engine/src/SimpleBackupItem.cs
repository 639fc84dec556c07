/// <summary>
/// Backup item whose name, inclusion flag and sizes are fixed at construction. The fallback name is
/// empty, so ToString returns the name when it is non-empty and an empty string otherwise.
/// Available size is totalSize minus usedSize.
/// </summary>
internal class SimpleBackupItem : BackupItem3
{
    #region Local variables

    private string m_name;
    private bool m_isIncluded;
    private long m_totalSize;
    private long m_usedSize;

    #region public constructor

    internal SimpleBackupItem(string name, bool isIncluded, long totalSize, long usedSize)
    {
        m_name = name;
        m_isIncluded = isIncluded;
        m_totalSize = totalSize;
        m_usedSize = usedSize;
    }

    #endregion

    #endregion

    #region Overrides

    public override string GetDisplayName()
    {
        return m_name;
    }

    public override string GetFallbackName()
    {
        return string.Empty;
    }

    public override bool IsIncluded()
    {
        return m_isIncluded;
    }

    public override long GetUsedSize()
    {
        return m_usedSize;
    }

    public override long GetTotalSize()
    {
        return m_totalSize;
    }

    #endregion
}
