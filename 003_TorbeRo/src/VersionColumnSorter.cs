/*
 * An IComparer for FileVersionListItem rows that orders them by one field of their StoredVersion,
 * chosen by column index, and then applies the sort direction. Column 0 compares item names
 * ignoring case, 1 compares dates, 2 and 3 compare sizes, 4 the encryption flag and 5 the
 * differential flag; any other column makes all rows equal.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using BackupEntity = BackupItem;

/// <summary>
///     Sorts file versions by the selected column
/// </summary>
internal class VersionColumnSorter : IComparer
{
    protected int Column;
    protected SortOrder SortDirection;

    public void SetColumn(int column)
    {
        Column = column;
    }

    public int GetColumn()
    {
        return Column;
    }

    public void SetSortDirection(SortOrder order)
    {
        SortDirection = order;
    }

    public SortOrder GetSortDirection()
    {
        return SortDirection;
    }

    public VersionColumnSorter()
        : this(0, SortOrder.Ascending)
    {
    }

    public VersionColumnSorter(int column, SortOrder order)
    {
        SetColumn(column);
        SetSortDirection(order);
    }

    public int Compare(object x, object y)
    {
        StoredVersion first = ((FileVersionListItem)x).GetVersion();
        StoredVersion second = ((FileVersionListItem)y).GetVersion();
        int result = 0;

        // The same version object compares equal without any field being read.
        if (first == second)
            return 0;

        switch (GetColumn())
        {
            case 0:
                result = string.Compare(((BackupEntity)first.GetItem()).GetName(),
                                        ((BackupEntity)second.GetItem()).GetName(),
                                        StringComparison.InvariantCultureIgnoreCase);
                break;
            case 1:
                result = DateTime.Compare(first.GetDate(), second.GetDate());
                break;
            case 2:
                // An unknown original size sorts before any known one, and two unknown sizes are
                // equal; for example, null against 500 gives -1 before the direction is applied.
                if (!first.OriginalSize.HasValue)
                    result = second.OriginalSize.HasValue ? -1 : 0;
                else if (!second.OriginalSize.HasValue)
                    result = 1;
                else
                    result = CompareSizes(first.OriginalSize.Value, second.OriginalSize.Value);
                break;
            case 3:
                result = CompareSizes(first.CompressedSize, second.CompressedSize);
                break;
            case 4:
                // Equal known values compare as 0. Otherwise an encrypted first item sorts after,
                // an unencrypted one before, and an unknown item sorts before any known one.
                if (!first.IsEncrypted.HasValue)
                {
                    result = second.IsEncrypted.HasValue ? -1 : 0;
                }
                else
                {
                    result = first.IsEncrypted.Value ? 1 : -1;
                    if (!second.IsEncrypted.HasValue)
                        result = 1;
                    else if (first.IsEncrypted == second.IsEncrypted)
                        result = 0;
                }
                break;
            case 5:
                // The result starts from the first item's flag and becomes zero when both flags
                // match: true against false gives 1, false against true gives -1.
                result = first.IsDifferential ? 1 : -1;
                if (first.IsDifferential == second.IsDifferential)
                    result = 0;
                break;
        }

        // Descending negates the result, so an ascending 1 becomes -1; SortOrder.None makes every
        // pair compare equal.
        if (GetSortDirection() == SortOrder.Ascending)
            return result;
        if (GetSortDirection() == SortOrder.Descending)
            return -result;
        return 0;
    }

    /// <summary>
    /// Returns only -1, 0 or 1; comparing directly avoids the overflow that subtracting two longs
    /// into an int could cause.
    /// </summary>
    private static int CompareSizes(long x, long y)
    {
        if (x < y)
            return -1;
        if (x > y)
            return 1;
        return 0;
    }

    public SortOrder Order { get { return GetSortDirection(); } set { SetSortDirection(value); } }
}
