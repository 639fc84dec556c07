/*
 * Two commands for shared buckets. SharedItemCommand runs the base command inside an action
 * context. RemoveSharedCommand deletes the current bucket's name from the shared-bucket list in
 * the Walrus settings.
 */
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

public class SharedItemCommand : CommandBase
{
    public SharedItemCommand(ItemBase item, Folder folder, CommandArgs args) 
        : base(item, folder, args)
    {
    }
    
    protected override void Execute()
    {
        // A folder with a non-empty Key returns early, before any context is created or any
        // preparation runs.
        if (CurrentCommandParameter is Folder && !string.IsNullOrEmpty(((Folder)CurrentCommandParameter).Key))
        {
            return;
        }

        ActionContext context = CommandHelper.CreateContext((ConfigurableCommand)this);
        CommandHelper.Prepare(this);

        base.Execute();

        // CreateContext may return null, and Complete is called only when a context was created.
        if (context != null)
        {
            context.Complete();
        }
    }
}

public class RemoveSharedCommand : ConfigurableCommand
{
    public RemoveSharedCommand(ItemBase item, Folder folder) :
        base(item, folder)
    {
        m_commandType = CommandType.Custom3;
    }

    public RemoveSharedCommand(object parent) :
        base(parent)
    {
        m_commandType = CommandType.Custom3;
    }

    protected override void Execute()
    {
        // With settings of any other type this command does nothing.
        if (CurrentCommandParameter.Settings is WalrusSettings)
        {
            ((WalrusSettings)CurrentCommandParameter.Settings).SharedBuckets.Remove(CurrentCommandParameter.BucketName);
        }
    }
}
