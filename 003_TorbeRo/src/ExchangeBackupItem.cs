/*
 * Wraps one ExchangeBackupInfo as a list row: the entity's display name, the creation time in
 * local time, and three formatted sizes.
 */
using System;
using BackupEntity = BackupItem;

public class ExchangeBackupItem : VirtualListItem
{
	public new ExchangeBackupInfo GetParentNode()
	{
		return (ExchangeBackupInfo)itemValue;
	}

	public override string[] GetSubItems()
	{
		DateTime localTime = GetParentNode().CreationTime.ToLocalTime();
		string ct = localTime.ToShortDateString() + Localization.ResourceKeys.Space() + localTime.ToShortTimeString();

		return new string[]  	{((BackupEntity)GetParentNode().Entity).DisplayName,
			ct,
			SizeFormatter.FormatSize(GetParentNode().LastCompressedSize),
			SizeFormatter.FormatSize(GetParentNode().Size),
							SizeFormatter.FormatSize(GetParentNode().CompressedSize)
							};
	}

	public ExchangeBackupItem(BackupTreeNode parent, ExchangeBackupInfo backupInfo) :
		base(backupInfo)
	{
		// The owning tree node is kept in parentNode, and every Exchange row uses image index 0.
		parentNode = parent;
		imageIndex = 0;
	}
}
