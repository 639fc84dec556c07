/*
 * Defines the backup history list view: five columns, a BackupItemComparer created on first use,
 * and a placeholder row shown while data loads. The placeholder is checked so the comparer keeps
 * it apart from real rows.
 */
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

public class BackupHistoryNode : BackupNodeBase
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

	public override ItemSorter GetSorter()
	{
		// The comparer is made once and kept in sorter, so later calls get the same instance with
		// its current column and order.
		return sorter ?? (sorter = new BackupItemComparer());
	}

	public override VirtualListItem CreateLoadingItem()
	{
		string[] texts = { Resources.strRetrievingData, string.Empty, string.Empty, string.Empty, string.Empty };
		VirtualListItem loadingItem = new VirtualListItem(texts, 3);
		loadingItem.SetChecked(true);
		return loadingItem;
	}
}
