using TorbeRo.Backup.Engine.Plan;
using Xunit;

// The restore wizard's tree of the storage: each node takes the selected items at or below its path.
public class RestoreTreeTests
{
    private sealed class HistoryFolder : BackupItem
    {
        public HistoryFolder(string path) : base(path, null) { }
    }

    // C:\Data takes its own file and leaves the file of its sibling C:\Database to that node.
    [Fact]
    public void FolderLeavesTheItemsOfASiblingThatBeginsWithItsName()
    {
        var node = new RestorePlanTreeNode { NodeInfo = new HistoryFolder(@"C:\Data") };
        var items = new PlanItems { new PlanItem(@"C:\Data\a.txt"), new PlanItem(@"C:\Database\b.txt") };

        node.FilterPlanItems(ref items);

        Assert.Equal(@"C:\Database\b.txt", Assert.Single(items).Path);
        Assert.Equal(2, node.State);
    }
}
