/// <summary>
/// Releasable whose Release does nothing; CreateDefault passes it in.
/// </summary>
internal class EmptyReleasable : ReleasableBase
{
    #region Overrides

    public override void Release()
    {
    }

    #endregion
}
