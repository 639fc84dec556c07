/*
 * An ItemSorter for SystemImageChildNode rows that starts sorted by date, newest first. Checked
 * rows always follow unchecked ones whatever the direction, because that test returns before the
 * direction is applied. Other pairs compare by the selected column, and the result is flipped for
 * descending.
 */
using System;
using System.Windows.Forms;
using BackupItemInfo = SystemImageBackupEntry;

/// <summary>
///     Sorts system image backup items of the virtual list view
/// </summary>
public class VirtualListViewManager : ItemSorter
{
    /// <summary>
    ///     Default ctor, sorts by date descending
    /// </summary>
    public VirtualListViewManager()
    {
        Column = 1;
        SortDirection = SortOrder.Descending;
    }

    public override int Compare(VirtualListItem x, VirtualListItem y)
    {
        BackupItemInfo first = ((SystemImageChildNode)x).GetParentNode();
        BackupItemInfo second = ((SystemImageChildNode)y).GetParentNode();

        if (x == y)
            return 0;
        // For example, a checked row against an unchecked one gives 1 in both ascending and
        // descending order.
        if (x.IsChecked() && !y.IsChecked())
            return 1;
        if (y.IsChecked() && !x.IsChecked())
            return -1;

        int result;
        switch (GetColumn())
        {
            case 0:
                // Columns 0, 3 and 4 compare the shown GetSubItems text, ignoring case; column 2
                // compares the raw size numbers.
                result = CompareText(x.GetSubItems()[0], y.GetSubItems()[0]);
                break;
            case 1:
                result = DateTime.Compare(first.GetDate(), second.GetDate());
                break;
            case 2:
                result = first.GetSize().CompareTo(second.GetSize());
                break;
            case 3:
                result = CompareText(x.GetSubItems()[3], y.GetSubItems()[3]);
                break;
            case 4:
                result = CompareText(x.GetSubItems()[4], y.GetSubItems()[4]);
                break;
            default:
                // Any column past 4 falls back to comparing the rows' ToString text.
                result = string.Compare(x.ToString(), y.ToString(), StringComparison.InvariantCultureIgnoreCase);
                break;
        }

        if (GetSortDirection() == SortOrder.Ascending)
            return result;
        if (GetSortDirection() == SortOrder.Descending)
            return -result;
        return 0;
    }

    private static int CompareText(string x, string y)
    {
        return string.Compare(x, y, StringComparison.InvariantCultureIgnoreCase);
    }
}
