/*
 * Builds the folder and file nodes for the shared-bucket view and validates new shares.
 * TryAddShare refuses a name that is already shared, or that matches a bucket listed under the
 * root (ignoring case). It then asks the service whether the bucket can be accessed, and any
 * exception becomes the error output. It does not add the name to SharedBuckets itself. m_settings
 * must be a WalrusSettings because it is cast without a check.
 */
using System;
using TorbeRo.Client.Options;
using TorbeRo.WalrusClient.Properties;
using StringTables;

public class SharedItemsProvider : ItemWrapperFactory
{
    public SharedItemsProvider(Settings settings)
    {
        m_settings = settings;
    }

    protected override Folder CreateRoot()
    {
        return new WalrusItem(m_settings);
    }

    public bool TryAddShare(string bucketName, bool isS3, out Exception error)
    {
        error = null;
        if (((WalrusSettings)m_settings).SharedBuckets.Contains(bucketName))
        {
            error = new Exception(string.Format(Resources.strAlreadyAdded, bucketName));
            return false;
        }

        // CreateRoot builds a new WalrusItem on every call, so each check lists the buckets again.
        foreach (Folder bucket in CreateRoot().GetChildFolders(null, System.IO.SearchOption.TopDirectoryOnly))
        {
            if (((ItemBase)bucket).GetName().Equals(bucketName, StringComparison.CurrentCultureIgnoreCase))
            {
                error = new Exception(string.Format(Resources.strYouAreOwner));
                return false;
            }
        }

        var client = ClientFactory.GetClient(m_settings, isS3);
        try
        {
            return client.CheckBucketAccess(bucketName);
        }
        catch (Exception ex)
        {
            error = ex;
            return false;
        }
    }

    public Folder CreateFolderNode(string bucketName)
    {
        Folder folder = new WalrusItem(m_settings, bucketName, null);
        ((ItemBase)folder).Parent = CreateRoot();
        return folder;
    }

    public override ItemSummary GetItem(string path, bool isS3)
    {
        // Example: "bucket/dir/a.txt" gives the folder "bucket/dir" and the file "a.txt". "a.txt"
        // (index -1) and "/a.txt" (index 0) both throw.
        int index = path.LastIndexOf('/');
        if (index <= 0)
        {
            throw new ArgumentException(StringTable.Text35());
        }

        string folderPath = path.Substring(0, index);
        var parent = (WalrusItem)GetFolder(folderPath, isS3);
        // The substring starts at the slash, which is why the name is trimmed before the file item
        // is created.
        string fileName = path.Substring(path.LastIndexOf('/'));

        var file = (WalrusFileItem)((Folder)parent).CreateChildFile(fileName.TrimStart('/'));
        return file;
    }
}
