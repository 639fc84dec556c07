/*
 * Supplies the presentation settings a virtual list asks of its model: column headers, whether
 * headers show, the view mode, whether rows can be selected, whether a loading row appears, a
 * placeholder row and a sorter created on first use. Listeners subscribe through AddItemsChanged
 * and RemoveItemsChanged, and subclasses push a new row list to them with RaiseItemsChanged
 * together with a loading flag. LoadingListViewManager overrides these settings to give a tile
 * view without headers, whose placeholder row shows the retrieving-data resource text and is
 * checked.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

public class BackupNodeBase : Component
{
    /// <summary>
    /// Created on first call to GetViewSettings and shared with the sorter property, so assigning
    /// either one replaces the value both return.
    /// </summary>
    protected ItemSorter viewSettings;

    /// <summary>
    /// Multicast delegate filled by AddItemsChanged and RemoveItemsChanged instead of a public
    /// event; only RaiseItemsChanged invokes it.
    /// </summary>
    private StatusChangedHandler itemsChanged;

    private IContainer components;

    public void AddItemsChanged( StatusChangedHandler handler )
    {
        itemsChanged += handler;
    }

    public void RemoveItemsChanged( StatusChangedHandler handler )
    {
        itemsChanged -= handler;
    }

    public virtual ItemSorter GetViewSettings()
    {
        // The ?? assignment stores the new sorter, so every later call returns the same instance
        // until the field is reassigned.
        return viewSettings ?? ( viewSettings = new ItemSorter() );
    }

    public virtual ColumnHeader[] GetColumnHeaders()
    {
        return new ColumnHeader[] { new ColumnHeader() };
    }

    public virtual bool ShowColumnHeaders()
    {
        return true;
    }

    public virtual View GetView()
    {
        return View.Details;
    }

    public virtual bool AllowsSelection()
    {
        return true;
    }

    public virtual bool ShowsLoadingItem()
    {
        return false;
    }

    public BackupNodeBase()
    {
        InitializeComponent();
    }

    public BackupNodeBase( IContainer container )
    {
        // Adding to the container means the container's own disposal also disposes this component.
        container.Add( this );
        InitializeComponent();
    }

    public virtual VirtualListItem CreatePlaceholderElement()
    {
        // The base placeholder row carries no data; subclasses override it to supply a visible
        // row.
        return new VirtualListItem( (object)null );
    }

    protected void RaiseItemsChanged( bool loading, List < VirtualListItem > rows )
    {
        // With no subscribers the delegate is null, and nothing is raised.
        if( itemsChanged != null )
        {
            // The loading flag and the row list are passed to listeners as given, with this model
            // as sender.
            itemsChanged( this, new StatusEventArgs2( loading, rows ) );
        }
    }

    protected override void Dispose( bool disposing )
    {
        if( disposing && ( components != null ) )
        {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
    }

    // The storage page's names for the placeholder row and the sorter.
    public VirtualListItem CreateLoadingItem() { return CreatePlaceholderElement(); }
    public VirtualListItem GetSubFolderElement() { return CreatePlaceholderElement(); }
    public VirtualListItem EntryC() { return CreatePlaceholderElement(); }
    protected ItemSorter sorter { get { return viewSettings; } set { viewSettings = value; } }
}

/// <summary>
/// Model used while data is still being fetched: no column headers, tile view, and ShowsLoadingItem
/// is true so the list shows the placeholder row built below.
/// </summary>
internal class LoadingListViewManager : BackupNodeBase
{
    public override ColumnHeader[] GetColumnHeaders()
    {
        ColumnHeader nameColumn = new ColumnHeader();
        nameColumn.Text = Resources.strColumnName;
        nameColumn.Width = 300;
        return new ColumnHeader[ 0 ];
    }

    public override bool ShowColumnHeaders()
    {
        return false;
    }

    public override View GetView()
    {
        return View.Tile;
    }

    public override bool ShowsLoadingItem()
    {
        return true;
    }

    public override VirtualListItem CreatePlaceholderElement()
    {
        VirtualListItem element = new VirtualListItem( new string[] { Resources.strRetrievingData }, 3 );
        element.SetChecked( true );
        return element;
    }

    public override ItemSorter GetViewSettings()
    {
        // Uses the same create-on-first-use rule as the base, so the sorter instance is kept
        // across calls.
        return viewSettings ?? ( viewSettings = new ItemSorter() );
    }

    public LoadingListViewManager()
    {
    }
}
