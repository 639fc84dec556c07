using System.IO;
using TorbeRo.Client;
using StringTables;

public class FolderMarkerUpload : ChunkedUploadTask
{
	public FolderMarkerUpload(ItemBase item, Folder folder, CommandArgs args) : base(item, folder, args)
	{
	}

	/// <summary>
	/// The ACL targets the marker object. It is built before base.ExecuteCore() uploads the marker and is run
	/// only afterwards, so the object exists by then.
	/// </summary>
	protected override void ExecuteCore()
	{
		FileInfo file = new FileInfo(base.GetSource().GetPath());
		if (file.Exists)
		{
			((ItemSummary)base.GetSource()).SetLength(file.Length);
		}
		ActionContext aclCommand;
		{
			aclCommand = null;
			if (base.GetDestination() is WalrusItem)
			{
				ItemBase target = base.GetDestination();
				if (base.GetSource() is ItemSummary)
				{
					WalrusFileItem marker;
					string name;
					{
						name = string.Format(StringTable.Text84(), target.GetPath(), base.GetSource().GetName());
						marker = new WalrusFileItem(base.GetDestination().GetSettings(), null, ((WalrusItem)target).GetBucketName(), name, 0L, System.DateTime.MinValue);
					}
					target = marker;
				}
				aclCommand = new AclSetCommand(target, null);
				aclCommand.SetAclToApply(base.GetAcl());
			}
		}
		base.ExecuteCore();
		if (aclCommand != null)
		{
			aclCommand.Run();
		}
	}
}
