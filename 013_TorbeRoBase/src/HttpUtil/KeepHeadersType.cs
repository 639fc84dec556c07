namespace TorbeRo.Base.HttpUtil
{
    /// <summary>
    /// What happens to an object's HTTP headers on copy: None and SDKDefault defer to the
    /// configured copy options; LeaveExisting lets the file's value win, KeepBoth keeps both sets.
    /// </summary>
    public enum KeepHeadersType
    {
        None = 0,
        SDKDefault = 1,
        CopyHeaders = 2,
        KeepHeaders = 3,
        ReplaceHeaders = 4,
        LeaveExisting = 5,
        KeepBoth = 6,
    }
}
