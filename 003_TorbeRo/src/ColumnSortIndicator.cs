/*
 * Sets the sort-arrow flags on one column header of a ListView, and reads a control's window style
 * to tell whether its scroll bars are shown, all through user32 calls. SetColumnSortOrder gets the
 * header control with LVM_GETHEADER, reads the column's format into ListViewColumn with
 * HDM_GETITEM, changes only the sort bits and writes the value back with HDM_SETITEM.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
///     Shows sort arrows in list view column headers and checks scroll bars of controls
/// </summary>
internal class ColumnSortIndicator
{
    /// <summary>
    /// Native header-control and window-style values passed to SendMessage and GetWindowLong; they
    /// must equal the values the header control and GWL_STYLE expect.
    /// </summary>
    private const int HDI_FORMAT = 0x4;
    private const int HDF_SORTUP = 0x400;
    private const int HDF_SORTDOWN = 0x200;
    private const uint LVM_GETHEADER = 0x101F;
    private const int HDM_GETITEM = 0x120B;
    private const int HDM_SETITEM = 0x120C;
    private const int WS_HSCROLL = 0x100000;
    private const int WS_VSCROLL = 0x200000;
    private const int GWL_STYLE = -16;

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Passing the struct by ref makes the marshaller copy it into the native call and copy the
    /// filled fields back, which HDM_GETITEM relies on.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref ListViewColumn lParam);

    [DllImport("user32", EntryPoint = "GetWindowLong", CharSet = CharSet.Auto)]
    private static extern int GetWindowLong(IntPtr hWnd, int index);

    /// <summary>
    ///     Shows sort arrow of the given order in the column header
    /// </summary>
    public static void SetColumnSortOrder(ListView listView, int columnIndex, SortOrder order)
    {
        IntPtr header = SendMessage(listView.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
        var column = new ListViewColumn();
        IntPtr columnPtr = new IntPtr(columnIndex);
        // Only the format field is requested and written, so the column's width, text and image
        // stay as they are.
        column.Mask = HDI_FORMAT;
        SendMessage(header, HDM_GETITEM, columnPtr, ref column);

        if (order == SortOrder.Ascending)
        {
            // Clearing the opposite flag first keeps both arrows from being set at once; other
            // format bits, such as alignment, survive because the value was read before the
            // change.
            column.Format &= ~HDF_SORTDOWN;
            column.Format |= HDF_SORTUP;
        }
        else if (order == SortOrder.Descending)
        {
            column.Format &= ~HDF_SORTUP;
            column.Format |= HDF_SORTDOWN;
        }
        else if (order == SortOrder.None)
        {
            column.Format &= ~(HDF_SORTUP | HDF_SORTDOWN);
        }

        SendMessage(header, HDM_SETITEM, columnPtr, ref column);
    }

    /// <summary>
    ///     Checks whether the control shows a vertical scroll bar
    /// </summary>
    public static bool HasVerticalScrollbar(Control control)
    {
        // Reading Handle would create the window, so a control without one reports no scroll bar.
        if (!control.IsHandleCreated)
            return false;
        return (GetWindowLong(control.Handle, GWL_STYLE) & WS_VSCROLL) != 0;
    }

    /// <summary>
    ///     Checks whether the control shows a horizontal scroll bar
    /// </summary>
    public static bool HasHorizontalScrollbar(Control control)
    {
        if (!control.IsHandleCreated)
            return false;
        return (GetWindowLong(control.Handle, GWL_STYLE) & WS_HSCROLL) != 0;
    }

    /// <summary>
    ///     Header item data
    /// </summary>
    public struct ListViewColumn
    {
        /// <summary>
        /// Field order is the layout the header messages fill in; Format must stay the sixth field
        /// so the read and the write touch the right bits.
        /// </summary>
        public int Mask;
        public int Width;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string Text;
        public IntPtr TextBuffer;
        public int TextMaxLength;
        public int Format;
        public int SubItemIndex;
        public int ImageIndex;
        public int OrderIndex;
    }

    public static void SetHeaderSortState(ListView listView, int columnIndex, SortOrder order) => SetColumnSortOrder(listView, columnIndex, order);
}
