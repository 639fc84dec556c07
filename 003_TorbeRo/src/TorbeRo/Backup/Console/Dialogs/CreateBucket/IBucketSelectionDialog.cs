using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Dialogs.CreateBucket
{
    /// <summary>
    /// A "create bucket/container/vault" dialog as SelectBucketAndPath uses it: shown modally; after
    /// OK it names the new bucket (and its region), or says the user picked an own bucket.
    /// </summary>
    public interface IBucketSelectionDialog
    {
        DialogResult ShowSelectionDialog(IWin32Window owner);

        bool OwnBucketSelected { get; }

        string BucketName { get; }

        string BucketRegion { get; }
    }
}
