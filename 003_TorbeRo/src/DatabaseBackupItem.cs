/*
 * Wraps one DatabaseBackupInfo as a row in the database backup list. The row text is built on
 * demand from the info: the backup type name, the creation time in local time, and three formatted
 * sizes. Full backups are drawn in bold, and full and differential backups each get their own
 * icon.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TorbeRo.Backup.Engine.Utils;

public class DatabaseBackupItem : VirtualListItem
{
	private readonly string textFileName;
	
	public new DatabaseBackupInfo GetParentNode()
	{
		// itemValue holds the DatabaseBackupInfo passed to the constructor, so this cast holds for
		// rows made by this class.
		return (DatabaseBackupInfo)itemValue;
	}

	public override string[] GetSubItems()
	{
		DateTime utc, ct;
		string s_ct, s_lcs, s_cs;

		utc = GetParentNode().CreationTime;
		// ToLocalTime treats a DateTime of Unspecified kind as UTC before converting it.
		ct = utc.ToLocalTime();
		s_ct = ct.ToShortDateString() + Localization.ResourceKeys.Space() + ct.ToShortTimeString();
		s_lcs = SizeFormatter.FormatSize(GetParentNode().SizeOfCompressed);
		s_cs = SizeFormatter.FormatSize(GetParentNode().OrigBytes);

		return new string[] {
					this.textFileName,						  
					s_ct,
					SizeFormatter.FormatSize(GetParentNode().LastCompressedSize),
					s_lcs,
					s_cs
					};
	}

	public override ListViewItem GetListViewItem()
	{
		ListViewItem item = base.GetListViewItem();
		if (GetParentNode().BackupType == BackupType.Full)
		{
			item.Font = new Font(item.Font, FontStyle.Bold);
		}

		return item;
	}

	public DatabaseBackupItem(BackupTreeNode treeNode, DatabaseBackupInfo backupInfo) : base(backupInfo)
	{
		parentNode = treeNode;
		switch (backupInfo.BackupType)
		{
		case BackupType.Full:
			imageIndex = 13;
			break;

		case BackupType.Differential:
			imageIndex = 14;
			break;

		default:
			imageIndex = 0;
			break;
		}

		this.textFileName = BackupTypeNames.GetName(backupInfo.BackupType);

	}

}
