/*
 * Orders VirtualListItems by the text of one sub-item column, in the direction held in SortOrder;
 * the defaults are column 0, ascending.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

public class ItemSorter : IComparer<VirtualListItem>
{
    #region Protected Fields

    /// <summary>
    /// Index into each item's sub-items that Compare reads.
    /// </summary>
    protected int sortColumn;
    protected SortOrder sortOrder;

    #endregion // Protected Fields

    #region Constructors

    public ItemSorter()
    {
        sortColumn = 0;
        sortOrder = SortOrder.Ascending;
    }

    #endregion // Constructors

    #region Public Properties

    /// <summary>
    /// Index of the column to sort by
    /// </summary>
    public int SortColumn
    {
        get
        {
            return sortColumn;
        }
        set
        {
            sortColumn = value;
        }
    }

    /// <summary>
    /// Sort direction
    /// </summary>
    public SortOrder SortOrder
    {
        get
        {
            return sortOrder;
        }
        set
        {
            sortOrder = value;
        }
    }

    #endregion // Public Properties

    #region Public Methods

    /// <summary>
    /// Compares two items by the sort column
    /// </summary>
    /// <param name="x">First item.</param>
    /// <param name="y">Second item.</param>
    /// <returns>Compare result.</returns>
    public virtual int Compare(VirtualListItem x, VirtualListItem y)
    {
        // Ordinal, culture-free comparison of the column's sub-item text; SortColumn must be a
        // valid index into both items' sub-items.
        int result = string.CompareOrdinal(x.GetSubItems()[SortColumn], y.GetSubItems()[SortColumn]);

        if (sortOrder == SortOrder.Ascending)
        {
            return result;
        }

        // Negating reverses the order: comparing "b" with "a" gives a positive result, and -result
        // makes it negative, so "b" sorts first.
        if (sortOrder == SortOrder.Descending)
        {
            return -result;
        }

        // Any other SortOrder, such as None, makes every pair compare equal.
        return 0;
    }

    #endregion // Public Methods

    // The sorters' names for SortColumn and SortOrder.
    public int GetSortColumn() { return SortColumn; }
    public int GetColumn() { return SortColumn; }
    public int Column { get { return SortColumn; } set { SortColumn = value; } }
    public SortOrder GetSortOrder() { return SortOrder; }
    public SortOrder GetSortDirection() { return SortOrder; }
    public SortOrder SortDirection { get { return SortOrder; } set { SortOrder = value; } }
}
