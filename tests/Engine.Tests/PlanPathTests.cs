using System.Collections.Generic;
using TorbeRo.Backup.Engine.Plan;
using Xunit;

public class PlanPathTests
{
    [Fact]
    public void SiblingFolderWithTheSamePrefixIsNotPartOfThePlan()
    {
        var items = new PlanItems();
        items.Add(@"C:\Data");

        // As FileBackupEngine.TryBackupFile asks for a folder of the full scan.
        Assert.True(Plan.IsPathBelongsToPlan(@"C:\Data\Reports", items, null, null, new List<string>(), true, false));
        // "C:\DataOld" starts with the same characters as "C:\Data" but is a sibling, so it must
        // not match.
        Assert.False(Plan.IsPathBelongsToPlan(@"C:\DataOld", items, null, null, new List<string>(), true, false));
    }
}
