using System;
using System.Collections;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Dialogs
{
    /// <summary>
    /// ListView sorter by the text of one column (network credentials list): SortCulumn is the
    /// column index, SortOrder the direction; SortOrder.None keeps the order.
    /// </summary>
    public class ListColumnSorter : IComparer
    {
        public ListColumnSorter()
        {
            SortCulumn = 0;
            SortOrder = SortOrder.None;
        }

        public int SortCulumn { get; set; }

        public SortOrder SortOrder { get; set; }

        public int Compare(object x, object y)
        {
            ListViewItem itemX = (ListViewItem)x;
            ListViewItem itemY = (ListViewItem)y;
            string textX = SortCulumn < itemX.SubItems.Count ? itemX.SubItems[SortCulumn].Text : string.Empty;
            string textY = SortCulumn < itemY.SubItems.Count ? itemY.SubItems[SortCulumn].Text : string.Empty;
            int result = string.Compare(textX, textY, StringComparison.CurrentCultureIgnoreCase);
            if (SortOrder == SortOrder.Ascending)
                return result;
            if (SortOrder == SortOrder.Descending)
                return -result;
            return 0;
        }
    }
}
