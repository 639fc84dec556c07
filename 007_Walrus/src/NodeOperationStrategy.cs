/*
 * Runs a node operation inside an action context. BeginAction opens the context for this command,
 * and ApplySettings runs before the base completion. The context is finished afterwards only when
 * BeginAction returned one.
 */
using TorbeRo.Base.Collections;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client;
using TorbeRo.Client.Command.Strategy;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using System.Web;
using TorbeRo.Base.Data;

public class NodeOperationStrategy : OperationStrategyBase
{
    public NodeOperationStrategy(ItemBase item, Folder folder, CommandArgs args) : base(item, folder, args) { }
    protected override void Complete()
    {
        ActionContext context;
        context = CommandHelper.BeginAction((ConfigurableCommand)this, true);
        CommandHelper.ApplySettings(this);
        base.Complete();
        if (context != null)
        {
            context.Finish();
        }
    }
}
