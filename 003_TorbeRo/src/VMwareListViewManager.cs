/*
 * Supplies the VMware version list's columns, its loading placeholder row and a cached sorter.
 */
using TorbeRo.Backup.Console.Properties;
using System.Collections.Generic;
using System.Windows.Forms;

public class VMwareListViewManager : BackupNodeBase
{
    /// <summary>
    /// Loads column list
    /// </summary>
    /// <returns>Column list</returns>
    public override ColumnHeader[] GetColumnHeaders()
    {

        var vmHeader = new ColumnHeader();
        vmHeader.Text = Resources.strColumnBackupType;
        vmHeader.Width = 300;

        var time = new ColumnHeader();
        time.Text = Resources.strDate;
        time.Width = 150;

        var compressedSize = new ColumnHeader();
        compressedSize.Text = Resources.strColumnLastCompressedSize;
        compressedSize.Width = 100;

        var compress = new ColumnHeader();
        compress.Text = Resources.strColumnCompressed;
        compress.Width = 100;

        var encrypt = new ColumnHeader();
        encrypt.Text = Resources.strColumnEncrypted;
        encrypt.Width = 100;

        // Five columns in this order; sub-item arrays for this list, such as the placeholder's,
        // must line up with them.
        return new ColumnHeader[] { vmHeader, time, compressedSize, compress, encrypt };
    }

    /// <summary>
    /// Creates label about that virtual list loading
    /// </summary>
    /// <returns>List node</returns>
    public override VirtualListItem CreatePlaceholderElement()
    {
        // Five cells to match the five columns: the retrieving-data text in the first and the rest
        // empty.
        var result = new VirtualListItem(new[] { Resources.strRetrievingData, string.Empty, string.Empty, string.Empty, string.Empty }, 3);
        result.SetChecked(true);
        return result;
    }

    /// <summary>
    /// Creates comparer
    /// </summary>
    /// <returns>Comparer</returns>
    public override ItemSorter GetViewSettings()
    {
        // Created on the first call and cached in viewSettings, so later calls return the same
        // sorter with its column and order.
        return viewSettings ?? (viewSettings = new VMwareItemComparer());
    }
}
