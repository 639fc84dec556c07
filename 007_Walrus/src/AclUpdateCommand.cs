/*
 * Creates a child file named after the source in the destination, then has the source, cast to
 * PseudoFolderItem, repair chunks into it.
 */
using TorbeRo.Base.Collections;
using TorbeRo.Client;

public class AclUpdateCommand : ConfigurableCommand
{
	public AclUpdateCommand(ItemBase item, Folder folder) : base(item, folder)
	{
	}

	public AclUpdateCommand(object state) : base(state)
	{
	}

	protected override void ExecuteCore()
	{
		ItemSummary item = base.GetDestination().CreateChildFile(base.GetSource().GetName());
		PseudoFolderItem folder = (PseudoFolderItem)base.GetSource();
		folder.RepairChunks(item, this);
	}
}
