/*
 * Defines the list view for history grouped by backup type: five columns headed by the backup
 * type, a checked placeholder row shown while data loads, and a BackupItemComparer created on
 * first request. The comparer keeps that checked placeholder apart from real rows.
 */
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

public class BackupTypeHistoryNode : BackupNodeBase
{
	public override ColumnHeader[] GetColumnHeaders()
	{
		return new ColumnHeader[] {
			new ColumnHeader { Text = Resources.strColumnBackupType, Width = 300 },
			new ColumnHeader { Text = Resources.strDate, Width = 150 },
			new ColumnHeader { Text = Resources.strColumnLastCompressedSize, Width = 100 },
			new ColumnHeader { Text = Resources.strColumnCompressed, Width = 100 },
			new ColumnHeader { Text = Resources.strColumnEncrypted, Width = 100 }
		};
	}

	public override VirtualListItem CreatePlaceholderElement()
	{
		string[] texts = { Resources.strRetrievingData, string.Empty, string.Empty, string.Empty, string.Empty };
		VirtualListItem loadingItem = new VirtualListItem(texts, 3);
		loadingItem.SetChecked(true);
		return loadingItem;
	}

	public override ItemSorter GetViewSettings()
	{
		// Cached in sorter, so the chosen sort column and order survive between calls.
		return sorter ?? (sorter = new BackupItemComparer());
	}
}
