/// <summary>
/// Base for a backup storage item that reports its names, inclusion and sizes. GetAvailableSize is
/// total minus used in checked arithmetic, so the default long.MaxValue for both gives 0. ToString
/// prefers the display name and falls back when it is null or empty.
/// </summary>
public abstract class BackupItem3
{
    #region Public properties

    public abstract string GetDisplayName();

    public abstract string GetFallbackName();

    public abstract bool IsIncluded();

    public BackupSubjectItem CreateView()
    {
        return new BackupSubjectItem(this);
    }

    public virtual long GetUsedSize()
    {
        return long.MaxValue;
    }

    public virtual long GetTotalSize()
    {
        return long.MaxValue;
    }

    public long GetAvailableSize()
    {
        checked
        {
            return GetTotalSize() - GetUsedSize();
        }
    }

    #endregion

    #region Overrides

    public override string ToString()
    {
        if (!string.IsNullOrEmpty(GetDisplayName()))
        {
            return GetDisplayName();
        }

        return GetFallbackName();
    }

    #endregion
}
