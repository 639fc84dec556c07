/*
 * Defines the list view for file backup history: five columns headed by name, a checked
 * placeholder row shown while data loads, and a BackupItemComparer created once and then reused.
 */
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

public class FileBackupHistoryNode : BackupNodeBase
{
	public override ColumnHeader[] CreateColumns()
	{
		return new ColumnHeader[] {
			new ColumnHeader { Text = Resources.strColumnName, Width = 300 },
			new ColumnHeader { Text = Resources.strDate, Width = 150 },
			new ColumnHeader { Text = Resources.strColumnLastCompressedSize, Width = 100 },
			new ColumnHeader { Text = Resources.strColumnCompressed, Width = 100 },
			new ColumnHeader { Text = Resources.strColumnEncrypted, Width = 100 }
		};
	}

	public override VirtualListItem CreateLoadingItem()
	{
		string[] texts = { Resources.strRetrievingData, string.Empty, string.Empty, string.Empty, string.Empty };
		VirtualListItem loadingItem = new VirtualListItem(texts, 3);
		// Checked so that BackupItemComparer keeps this row apart from real backups during
		// sorting.
		loadingItem.SetChecked(true);
		return loadingItem;
	}

	public override ItemSorter GetSorter()
	{
		return sorter ?? (sorter = new BackupItemComparer());
	}
}
