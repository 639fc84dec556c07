/*
 * Builds the ACL command before the chunked copy, while the destination's prior state is readable,
 * then runs it.
 */
using TorbeRo.Client;

public class CopyMoveTask : ChunkedTaskCore
{
	public CopyMoveTask(ItemBase item, Folder folder, CommandArgs args) : base(item, folder, args)
	{
	}

	protected override void ExecuteCore()
	{
		ActionContext aclCommand = CommandHelper.BuildAcl(this);
		base.ExecuteCore();
		if (aclCommand != null)
		{
			aclCommand.Run();
		}
	}
}
