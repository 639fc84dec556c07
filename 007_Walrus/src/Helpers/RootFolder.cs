using TorbeRo.Client.Options;

/// <summary>
/// The item of a bucket reached without its parents (by name from the account's root, or as the
/// bucket of an item whose parents are not linked).
/// </summary>
public class RootFolder : WalrusItem
{
    public RootFolder(Settings settings, string bucketName)
        : base(settings, bucketName, null)
    {
    }
}
