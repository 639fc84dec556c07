using TorbeRo.Client;

public class CopyMoveTask : ChunkedTaskCore
{
	public CopyMoveTask(ItemBase item, Folder folder, CommandArgs args) : base(item, folder, args)
	{
	}

	protected override void A()
	{
		// Built before the transfer and applied only after it completes.
		ActionContext aclCommand = CommandHelper.BuildAcl(this);
		base.A();
		if (aclCommand != null)
		{
			aclCommand.G();
		}
	}
}
