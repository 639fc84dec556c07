/*
 * List panel that starts with the loading model and bases its selection, restore plan and context
 * menu on the list's first selected row. The restore plan is the one returned by the selected
 * row's parent node, not one built from checked items. The context menu is configured only when
 * that parent node's type is exactly BackupTreeNode or CloudFolderNode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.VirtualList;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan;


public class ComputersBackupControl : BaseRightPanelControl<VirtualListItem>
{
    private IContainer components;

    public override VirtualListItem SelectedItem
    {
        get
        {
            // When several rows are selected, only the first entry of SelectedIndices is used;
            // with none, the result is null.
            if( virtualListView.listView.SelectedIndices.Count > 0 )
            {
                int top = virtualListView.listView.SelectedIndices[ 0 ];
                return virtualListView.GetRow( top );
            }
            else
                return null;
        }
    }

    public ComputersBackupControl()
    {
        InitializeComponent();

        // The list starts with the loading model, so it shows its placeholder row until another
        // model is assigned.
        virtualListView.Model = new LoadingListViewManager();
    }

    public override BaseRestorePlan GetRestorePlan()
    {
        // No selection, or a row with no parent node, gives a null plan instead of a plan built by
        // the base class.
        if( SelectedItem == null ) return null;
        if( SelectedItem.GetParentNode() == null ) return null;

        return SelectedItem.GetParentNode().VirtualListElement();
    }

    protected override void ConfigureContextMenu()
    {
        if( SelectedItem == null ) return;
        if( SelectedItem.GetParentNode() == null ) return;

        var allowTypes = new List < Type >()
        { 
            typeof( BackupTreeNode ),
            typeof( CloudFolderNode )
        };

        // Contains on a list of Type objects is an exact match, so subclasses of the two allowed
        // node types do not qualify.
        Type currenType = SelectedItem.GetParentNode().GetType();

        // When the type does not match, the base ShowContextMenu has already hidden every menu
        // item, so the menu opens with nothing visible.
        if( allowTypes.Contains( currenType ) )
        {
            base.ConfigureContextMenu();
        }
    }

    #region Component Designer .NET generated code

    protected override void Dispose( bool disposing )
    {
        if( disposing && (components != null) )
        {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ComputersBackupControl ) );
        SuspendLayout();
        // 
        // ComputersBackupControl
        // 
        resources.ApplyResources( this, "$this" );
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        Name = "RestoreExchangeListView";
        ResumeLayout( false );
    }

    #endregion Component Designer .NET generated code
}
