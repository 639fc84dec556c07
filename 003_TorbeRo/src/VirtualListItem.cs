/*
 * Row model for the virtual list. It holds a value, optional column texts and icons, and builds
 * one ListViewItem on demand that points back to it through Tag. Checking and state images are
 * separate. isChecked is a plain flag, while ToggleState and ClearState change the state image
 * only when the row sits in a list view that has a state image list.
 */
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.VirtualList;

public class VirtualListItem
{
    protected readonly object itemValue;
    protected bool isChecked;
    protected string[] subItemTexts;
    protected ListViewItem listViewItem;
    protected VirtualListView listView;
    protected BackupTreeNode parentNode;
    protected int imageIndex = -1;
    protected int stateImageIndex = -1;

    public VirtualListItem(object value)
    {
        itemValue = value;
    }

    /// <summary>
    /// Rows built from texts have no value, so GetValue returns null for them.
    /// </summary>
    public VirtualListItem(string[] subItems, int imageIndex)
        : this(null)
    {
        subItemTexts = subItems;
        this.imageIndex = imageIndex;
    }

    public BackupTreeNode GetParentNode()
    {
        return parentNode;
    }

    public void SetParentNode(BackupTreeNode node)
    {
        parentNode = node;
    }

    public void SetListView(VirtualListView view)
    {
        listView = view;
    }

    public virtual ListViewItem GetListViewItem()
    {
        // The ListViewItem is built once and cached, so texts changed later through SetSubItems
        // don't reach it.
        if (listViewItem == null)
        {
            listViewItem = new ListViewItem(GetSubItems(), GetImageIndex());
            listViewItem.StateImageIndex = GetStateImageIndex();
            listViewItem.Tag = this;
        }
        return listViewItem;
    }

    public virtual int GetImageIndex()
    {
        return imageIndex;
    }

    public virtual int GetStateImageIndex()
    {
        return stateImageIndex;
    }

    public virtual void SetStateImageIndex(int index)
    {
        stateImageIndex = index;
        // GetListViewItem creates the item if needed; once the item is attached to a list, only
        // its bounds are repainted.
        ListViewItem item = GetListViewItem();
        if (item == null)
        {
            return;
        }
        item.StateImageIndex = stateImageIndex;
        ListView owner = item.ListView;
        if (owner != null)
        {
            owner.BeginUpdate();
            owner.Invalidate(item.Bounds);
            owner.EndUpdate();
        }
    }

    public virtual string[] GetSubItems()
    {
        // Column texts are chosen in this order: explicit texts, then a string-array value, then
        // the value's ToString, then a single empty string when the value is null.
        if (subItemTexts != null)
        {
            return subItemTexts;
        }
        string[] texts = itemValue as string[];
        if (texts != null)
        {
            return texts;
        }
        return new string[] { itemValue == null ? string.Empty : itemValue.ToString() };
    }

    public virtual void SetSubItems(string[] texts)
    {
        subItemTexts = texts;
    }

    public object GetValue()
    {
        return itemValue;
    }

    public bool IsChecked()
    {
        return isChecked;
    }

    public void SetChecked(bool value)
    {
        isChecked = value;
    }

    public virtual void ToggleState()
    {
        if (!HasStateImages())
        {
            return;
        }
        // Any nonzero index, including -1, becomes 0, and 0 becomes 1.
        SetStateImageIndex(GetStateImageIndex() != 0 ? 0 : 1);
    }

    public virtual void ClearState()
    {
        if (!HasStateImages())
        {
            return;
        }
        SetStateImageIndex(0);
    }

    private bool HasStateImages()
    {
        // Calling this builds the ListViewItem if it doesn't exist yet.
        ListViewItem item = GetListViewItem();
        return item != null && item.ListView != null && item.ListView.StateImageList != null;
    }

    public BackupTreeNode StorageNode => GetParentNode();
}
