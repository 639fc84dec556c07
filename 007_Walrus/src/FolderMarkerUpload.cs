using TorbeRo.Client;
using StringTables;

public class FolderMarkerUpload : ChunkedUploadTask
{
	public FolderMarkerUpload(ItemBase item, Folder folder, CommandArgs args) : base(item, folder, args)
	{
	}

	/// <summary>
	/// The ACL targets the marker object. It is built before base.A() uploads the marker and is run
	/// only afterwards, so the object exists by then.
	/// </summary>
	protected override void A()
	{
		fZ file = new fZ(base.D().d());
		if (file.a())
		{
			((ItemSummary)base.D()).A(file.h());
		}
		ActionContext aclCommand;
		{
			aclCommand = null;
			if (base.d() is WalrusItem)
			{
				ItemBase target = base.d();
				if (base.D() is ItemSummary)
				{
					WalrusFileItem marker;
					string name;
					{
						name = string.Format(StringTable.Text84(), target.d(), base.D().b());
						marker = new WalrusFileItem(base.d().A(), null, ((WalrusItem)target).GetBucketName(), name, 0L, System.DateTime.MinValue);
					}
					target = marker;
				}
				aclCommand = new AclSetCommand(target, null);
				aclCommand.A(base.e());
			}
		}
		base.A();
		if (aclCommand != null)
		{
			aclCommand.G();
		}
	}
}
