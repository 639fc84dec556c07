/// <summary>
/// Runs the base task after building an action context from this task, then resets that context if
/// one was built.
/// </summary>
public class ChunkedFinishTask : ChunkedTaskCore
{
    public ChunkedFinishTask(ItemBase source, Folder destination, CommandArgs args)
        : base(source, destination, args)
    {
    }

    protected override void Execute()
    {
        ActionContext context = CommandHelper.BuildAcl(this);
        base.Execute();

        if (context != null)
        {
            context.Reset();
        }
    }
}
