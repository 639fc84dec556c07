/// <summary>
/// Keeps ItemSorter's behaviour: column 0, ascending, ordinal text comparison.
/// </summary>
internal class VMwareItemComparer : ItemSorter
{
    #region Constructors

    public VMwareItemComparer()
    {
    }

    #endregion // Constructors
}
