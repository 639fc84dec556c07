using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.VirtualList;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan;

namespace TorbeRo.Backup.Console.Controls
{
    /// <summary>
    /// Right panel listing the Exchange backups of a host or storage group (rows:
    /// ExchangeBackupItem). Restore plans come from the tree nodes, so the panel only reports
    /// the selected backup.
    /// </summary>
    public class RestorePointPanel : BaseRightPanelControl<ExchangeBackupInfo>
    {
        public RestorePointPanel()
        {
            virtualListView.VirtualListViewManager = new ExchangeListViewManager();
        }

        public override ExchangeBackupInfo SelectedItem
        {
            get
            {
                if (virtualListView.listView.SelectedIndices.Count == 0)
                    return null;
                var row = virtualListView.GetElementAt(virtualListView.listView.SelectedIndices[0]) as ExchangeBackupItem;
                return row != null ? row.GetParentNode() : null;
            }
        }
    }

    /// <summary>Columns and loading row of the Exchange backup list.</summary>
    public class ExchangeListViewManager : BackupNodeBase
    {
        public override ColumnHeader[] GetColumnHeaders()
        {
            // Same order as ExchangeBackupItem's sub-items: database, date, last compressed size,
            // size, compressed size.
            return new ColumnHeader[]
            {
                new ColumnHeader { Text = Resources.strName, Width = 250 },
                new ColumnHeader { Text = Resources.strDate, Width = 150 },
                new ColumnHeader { Text = Resources.strColumnLastCompressedSize, Width = 100 },
                new ColumnHeader { Text = Resources.strSize, Width = 100 },
                new ColumnHeader { Text = Resources.strColumnCompressed, Width = 100 }
            };
        }

        public override VirtualListItem CreatePlaceholderElement()
        {
            // Checked, so the sorter keeps the loading row after the backups.
            var result = new VirtualListItem(new[] { Resources.strRetrievingData, string.Empty, string.Empty, string.Empty, string.Empty }, 3);
            result.SetChecked(true);
            return result;
        }
    }
}
