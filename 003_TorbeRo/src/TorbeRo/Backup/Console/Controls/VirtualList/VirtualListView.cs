using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls.VirtualList
{
    /// <summary>
    /// List of the storage browser's right panel: an inner ListView (listView) in virtual mode
    /// that shows Elements, laid out by its model (VirtualListViewManager: columns, view, header
    /// style, sorter, loading row). The model raises ItemsChanged with new rows when it has
    /// loaded them; a click on a column header sorts by that column.
    /// </summary>
    public class VirtualListView : UserControl
    {
        internal readonly ListView listView;
        private List<VirtualListItem> elements = new List<VirtualListItem>();
        private BackupNodeBase manager;

        public VirtualListView()
        {
            listView = new ListView();
            listView.Name = "listView";
            listView.Dock = DockStyle.Fill;
            listView.VirtualMode = true;
            listView.FullRowSelect = true;
            listView.HideSelection = false;
            listView.RetrieveVirtualItem += listView_RetrieveVirtualItem;
            listView.ColumnClick += listView_ColumnClick;
            listView.KeyDown += delegate(object sender, KeyEventArgs e) { OnKeyDown(e); };
            listView.MouseClick += delegate(object sender, MouseEventArgs e) { OnMouseClick(e); };
            listView.MouseDoubleClick += delegate(object sender, MouseEventArgs e) { OnMouseDoubleClick(e); };
            Controls.Add(listView);
        }

        /// <summary>The model; setting it applies its layout and shows its placeholder row.</summary>
        public BackupNodeBase VirtualListViewManager
        {
            get { return manager; }
            set
            {
                if (manager == value)
                    return;
                if (manager != null)
                    manager.RemoveItemsChanged(OnItemsChanged);
                manager = value;
                if (manager == null)
                    return;
                manager.AddItemsChanged(OnItemsChanged);
                listView.BeginUpdate();
                try
                {
                    listView.Columns.Clear();
                    listView.Columns.AddRange(manager.GetColumnHeaders());
                    // a virtual list has no tile view: the placeholder model's tiles show as large icons
                    View view = manager.GetView();
                    listView.View = view == View.Tile ? View.LargeIcon : view;
                    listView.HeaderStyle = manager.ShowColumnHeaders() ? ColumnHeaderStyle.Clickable : ColumnHeaderStyle.None;
                    listView.Enabled = manager.AllowsSelection();
                }
                finally
                {
                    listView.EndUpdate();
                }
                if (manager.ShowsLoadingItem())
                    Elements = new List<VirtualListItem> { manager.CreatePlaceholderElement() };
            }
        }

        /// <summary>The rows shown, in display order.</summary>
        public List<VirtualListItem> Elements
        {
            get { return elements; }
            set
            {
                elements = value ?? new List<VirtualListItem>();
                foreach (VirtualListItem element in elements)
                    element.SetListView(this);
                listView.SelectedIndices.Clear();
                listView.VirtualListSize = elements.Count;
                listView.Invalidate();
            }
        }

        public VirtualListItem GetElementAt(int index)
        {
            if (index < 0 || index >= elements.Count)
                return null;
            return elements[index];
        }

        private void OnItemsChanged(object sender, EventArgs e)
        {
            StatusEventArgs2 args = e as StatusEventArgs2;
            if (args == null)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new StatusChangedHandler(OnItemsChanged), sender, e);
                return;
            }
            List<VirtualListItem> rows = args.GetRows();
            if (args.IsLoading() && manager != null && manager.ShowsLoadingItem())
            {
                rows = new List<VirtualListItem>(rows ?? new List<VirtualListItem>());
                rows.Add(manager.CreatePlaceholderElement());
            }
            Elements = rows;
        }

        private void listView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            VirtualListItem element = GetElementAt(e.ItemIndex);
            e.Item = element != null ? element.GetListViewItem() : new ListViewItem(string.Empty);
        }

        /// <summary>The same column again flips the order; another column sorts ascending.</summary>
        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (manager == null)
                return;
            ItemSorter sorter = manager.GetViewSettings();
            if (sorter == null)
                return;
            if (sorter.SortColumn == e.Column)
                sorter.SortOrder = sorter.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            else
            {
                sorter.SortColumn = e.Column;
                sorter.SortOrder = SortOrder.Ascending;
            }
            List<VirtualListItem> sorted = new List<VirtualListItem>(elements);
            sorted.Sort(sorter);
            Elements = sorted;
        }

        // The storage page's names for the model, the rows and the inner list.
        public BackupNodeBase Model { get { return VirtualListViewManager; } set { VirtualListViewManager = value; } }
        public BackupNodeBase Root { get { return VirtualListViewManager; } }
        public List<VirtualListItem> ListEntries { get { return Elements; } set { Elements = value; } }
        public ListView InnerListView { get { return listView; } }
        public VirtualListItem GetRow(int index) { return GetElementAt(index); }
        public VirtualListItem GetItem(int index) { return GetElementAt(index); }
        // The names the panels call.
        public ListView ListView => listView;
        public VirtualListItem GetItemByIndex(int index) => GetElementAt(index);
        public VirtualListItem GetItemById(int index) => GetElementAt(index);
        public BackupNodeBase Manager { get { return VirtualListViewManager; } set { VirtualListViewManager = value; } }
        public BackupNodeBase viewSettings { get { return VirtualListViewManager; } set { VirtualListViewManager = value; } }
        public List<VirtualListItem> Rows { get { return Elements; } set { Elements = value; } }
    }
}
