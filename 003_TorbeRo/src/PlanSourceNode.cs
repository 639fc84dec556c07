/// <summary>
/// Top node of the restore selection tree for one backup source (a plan's history in one backup
/// path); its item is the history's root folder, whose folders and files are its children.
/// </summary>
public class PlanSourceNode : PlanTreeNode
{
    public PlanSourceNode(CloudHistoryDatabase source)
    {
        restoreContext = source;
    }
}
