/// <summary>
/// For a folder that still holds items, only completes as a rename; otherwise runs the base task
/// with an action context and merged headers, then resets the context if one was built.
/// </summary>
public class ChunkedSkipTask : ChunkedTaskBase
{
    public ChunkedSkipTask(ItemBase source, Folder destination, CommandArgs args)
        : base(source, destination, args)
    {
    }

    protected override void Execute()
    {
        if (Source is Folder && ((Folder)Source).GetItems().Length > 0)
        {
            base.OperationCompletedRename();
        }
        else
        {
            ActionContext context = CommandHelper.BuildAcl(this);
            CommandHelper.MergeKeepHeaders(this);

            base.Execute();

            if (context != null)
            {
                context.Reset();
            }
        }
    }
}
