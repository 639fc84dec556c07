namespace TorbeRo.Backup.Console
{
    /// <summary>
    /// Hidden-string class of control names (missing from the tree): each member returns its own
    /// name. EditStorageAccount passes ObjRes.Bucket to the options page's SetFocusTo.
    /// </summary>
    public static class ObjRes
    {
        public static string Bucket
        {
            get { return "Bucket"; }
        }
    }
}
