using System.Collections.Generic;
using TorbeRo.Client;
using TorbeRo.S3Client.Data;

/// <summary>
/// The bucket at the top of the archive-to-Glacier tree. It takes the bucket's lifecycle rules:
/// those under a folder go to that folder's node, the rest are saved back unchanged.
/// </summary>
class LifecycleRootNode : LifecycleTreeNode
{
    private const int BucketImageIndex = 6;

    /// <summary>
    /// Whether move rules for prefixes that are not folders of the bucket (custom paths) are
    /// shown as nodes of their own. Set before FillFromLifecycleConfig.
    /// </summary>
    public bool ConcatDeleteMarkersRules
    {
        get { return m_showCustomPaths; }
        set { m_showCustomPaths = value; }
    }

    /// <summary>Shows the bucket, with its folders loaded on expand.</summary>
    public void Fill(CloudFolder bucket)
    {
        Text = bucket.FolderName.TrimEnd('/');
        SetFolder(bucket, GetPrefix(bucket), BucketImageIndex + TorbeRo.Backup.Console.Dialogs.ArchiveToGlacier.ArchiveToGlacierSettings.CountOfBrowserTreeImages);
    }

    /// <summary>Takes every rule of the configuration; the list is left empty.</summary>
    public void FillFromLifecycleConfig(List<LifecycleRule> rules)
    {
        TakeRules(rules);
        m_pendingRules.AddRange(rules);
        rules.Clear();
        UpdateState();
    }
}
