using System;
using System.Collections.Generic;

/// <summary>Rows a list model has loaded, and whether it is still loading more.</summary>
public class StatusEventArgs2 : EventArgs
{
    private readonly bool loading;
    private readonly List<VirtualListItem> rows;

    public StatusEventArgs2(bool loading, List<VirtualListItem> rows)
    {
        this.loading = loading;
        this.rows = rows;
    }

    public bool IsLoading()
    {
        return loading;
    }

    public List<VirtualListItem> GetRows()
    {
        return rows;
    }
}
