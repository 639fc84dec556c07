/*
 * Edits the network share credentials kept in EngineSettings.Instance.NetworkShares, shown as a
 * two-column list of share and login. Each row's Tag holds the settings object it shows, which is
 * how delete and edit map a selected row back to the shared list. Add and edit open an
 * EditNetworkCreds dialog and delete asks for confirmation; each successful change sets
 * m_isChanged, and closing the form by any route then saves the settings once. Column clicks drive
 * m_columnSorter, and the edit and delete buttons follow whether a row is selected.
 */
namespace TorbeRo.Backup.Console.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using Engine;
    using Client.Options;
    using Properties;

    /// <summary>
    /// Network credentials dialog.
    /// </summary>
    public class NetworkCredsDialog : BaseDialog
    {
        /// <summary>
        /// Is dialog data changed.
        /// </summary>
        private bool m_isChanged;

        /// <summary>
        /// Column sorter.
        /// </summary>
        private ListColumnSorter m_columnSorter;

        #region Components

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        
        /// <summary>
        /// btnEdit and btnDelete are enabled only while a row is selected, as set by
        /// lvNetworkPaths_SelectedIndexChanged; double-click editing checks the same flag.
        /// </summary>
        private global::System.Windows.Forms.Button btnAdd;
        private global::System.Windows.Forms.Button btnEdit;
        private global::System.Windows.Forms.Button btnDelete;
        /// <summary>
        /// Single-select and full-row, so SelectedItems holds at most one row and the handlers read
        /// only index 0.
        /// </summary>
        private global::System.Windows.Forms.ListView lvNetworkPaths;
        private global::System.Windows.Forms.ColumnHeader colSharedFolder;
        private global::System.Windows.Forms.ColumnHeader colLogin;
        protected global::System.Windows.Forms.Label headerLabel;
        protected global::System.Windows.Forms.Label noteLabel;
        protected global::System.Windows.Forms.PictureBox iconPictureBox;
        #endregion

        /// <summary>
        /// Initializes a new instance of the NetworkCredsDialog class.
        /// </summary>
        public NetworkCredsDialog()
        {
            // InitNetworkList must follow InitializeComponent because it fills the list view
            // created there.
            this.InitializeComponent();
            this.InitNetworkList();
        }

        /// <summary>
        /// Init network list.
        /// </summary>
        private void InitNetworkList()
        {
            this.lvNetworkPaths.Items.Clear();
            foreach (NetworkCredentialsSettings share in EngineSettings.Instance.NetworkShares)
            {
                this.lvNetworkPaths.Items.Add(GetListViewItem(share));
            }

            // A new sorter is attached after the rows are added; lvNetworkPaths_ColumnClick later
            // changes its column and order.
            this.m_columnSorter = new ListColumnSorter();
            this.lvNetworkPaths.ListViewItemSorter = this.m_columnSorter;
        }

        /// <summary>
        /// The subitem order, Share then Login, matches the column order colSharedFolder, colLogin.
        /// </summary>
        private static ListViewItem GetListViewItem(NetworkCredentialsSettings s)
        {
            var item = new ListViewItem(new[] { s.Share, s.Login }) {Tag = s};
            return item;
        }

        // When user makes double-click on ListView element - open edit dialog.
        private void lvNetworkPaths_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.btnEdit.Enabled)
            {
                // GetItemAt returns null for a click on empty space, so only a double-click on a
                // row opens the editor.
                ListViewItem item = this.lvNetworkPaths.GetItemAt(e.X, e.Y);
                if (item != null)
                {
                    this.EditCreds();
                }
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            this.EditCreds();
        }

        // When user clicks on btnAdd...
        private void btnAdd_Click(object sender, EventArgs e)
        {
            using (var dialog = new EditNetworkCreds())
            {
                // The using block disposes the editor whichever button closed it; only OK changes
                // anything.
                if (DialogResult.OK == dialog.ShowDialog(this))
                {
                    NetworkCredentialsSettings item = dialog.Credentials;
                    
                    // If item is already in the list - show warning message.
                    if (EngineSettings.Instance.NetworkShares.Contains(item))
                    {
                        // A duplicate, as decided by the list's Contains and whatever equality
                        // NetworkCredentialsSettings defines, only warns and leaves the list, the
                        // view and the flag untouched.
                        MessageBox.Show(this, Resources.strNetworkPathExists, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        // If item is new - add it to list.
                        EngineSettings.Instance.NetworkShares.Add(item);
                        this.lvNetworkPaths.Items.Add(GetListViewItem(item));
                        this.m_isChanged = true;
                    }
                }
            }
        }

        // When user clicks on btnDelete.
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.lvNetworkPaths.SelectedItems.Count == 0)
            {
                return;
            }

            // Button2, which is No, is the default, so pressing Enter keeps the entry.
            if (DialogResult.Yes == MessageBox.Show(
                                    this, 
                                    Resources.strNetworkPathDeleteConfirmation, 
                                    Text, 
                                    MessageBoxButtons.YesNo, 
                                    MessageBoxIcon.Question,
                                    MessageBoxDefaultButton.Button2))
            {
                // The Tag is read before the row leaves the view, because removing the row also
                // removes it from SelectedItems.
                EngineSettings.Instance.NetworkShares.Remove((NetworkCredentialsSettings)this.lvNetworkPaths.SelectedItems[0].Tag);
                this.lvNetworkPaths.Items.Remove(this.lvNetworkPaths.SelectedItems[0]);
                this.m_isChanged = true;
            }
        }

        // When user clicks on btnEdit...
        private void EditCreds()
        {
            // Shared by the Edit button and double-click; with no selection it does nothing.
            if (this.lvNetworkPaths.SelectedItems.Count == 0)
            {
                return;
            }

            using (var dialog = new EditNetworkCreds())
            {
                var selected = (NetworkCredentialsSettings)this.lvNetworkPaths.SelectedItems[0].Tag;
                dialog.Credentials = selected;

                if (DialogResult.OK == dialog.ShowDialog(this))
                {
                    int index = EngineSettings.Instance.NetworkShares.IndexOf(selected);
                    NetworkCredentialsSettings item = dialog.Credentials;

                    // The row is replaced at its own view position with one built from the
                    // returned Credentials, so its place in the list does not move.
                    index = this.lvNetworkPaths.SelectedItems[0].Index;
                    this.lvNetworkPaths.Items.RemoveAt(index);
                    this.lvNetworkPaths.Items.Insert(index, GetListViewItem(item));

                    this.m_isChanged = true;
                }
            }
        }

        // Resize listview size when dialog resized.
        private void NetworkSettingsDialog_Resize(object sender, EventArgs e)
        {
            // Attached to the list's Resize, not the form's. The shared-folder column takes
            // whatever width the login column and 30 pixels leave: for example, a 400-pixel list
            // with a 120-pixel login column gives 250.
            this.colSharedFolder.Width = this.lvNetworkPaths.Width - this.colLogin.Width - 30;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
        }

        private void lvNetworkPaths_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnEdit.Enabled = btnDelete.Enabled = lvNetworkPaths.SelectedItems.Count > 0;
        }

        private void NetworkCredsDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs for OK, Cancel and the close box alike; EngineSettings.Save is called only when
            // at least one add, edit or delete succeeded.
            if (this.m_isChanged)
            {
                EngineSettings.Save();
            }
        }

        // Fires when user click on Share or Login columns in ListView.
        private void lvNetworkPaths_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the current sort column flips its order; clicking another column makes it
            // the sort column, ascending. For example, when sorted ascending by column 0, a click
            // on column 0 gives descending, and a later click on column 1 gives column 1
            // ascending.
            if (e.Column == this.m_columnSorter.SortCulumn)
            {
                if (this.m_columnSorter.SortOrder == SortOrder.Ascending)
                {
                    this.m_columnSorter.SortOrder = SortOrder.Descending;
                }
                else
                {
                    this.m_columnSorter.SortOrder = SortOrder.Ascending;
                }
            }
            else
            {
                this.m_columnSorter.SortCulumn = e.Column;
                this.m_columnSorter.SortOrder = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            this.lvNetworkPaths.Sort();
        }

        private void lblHeader_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ConsoleActions.ConfigureServiceLogon(true);
        }

        /// <summary>
        /// Dispose dialog.
        /// </summary>
        /// <param name="disposing">Component needs dispose.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && this.components != null ) 
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Wires every event handler used above and makes btnOK the CancelButton, so Escape
        /// triggers it. Some controls take resources under keys such as lblLeftTitle and lblHeader
        /// that differ from their field names.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkCredsDialog));
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.lvNetworkPaths = new System.Windows.Forms.ListView();
            this.colSharedFolder = new System.Windows.Forms.ColumnHeader();
            this.colLogin = new System.Windows.Forms.ColumnHeader();
            this.headerLabel = new System.Windows.Forms.Label();
            this.noteLabel = new System.Windows.Forms.Label();
            this.iconPictureBox = new System.Windows.Forms.PictureBox();
            this.ButtonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // lvNetworkPaths
            // 
            resources.ApplyResources(this.lvNetworkPaths, "lvNetworkPaths");
            this.lvNetworkPaths.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colSharedFolder,
            this.colLogin});
            this.lvNetworkPaths.FullRowSelect = true;
            this.lvNetworkPaths.GridLines = true;
            this.lvNetworkPaths.HideSelection = false;
            this.lvNetworkPaths.MultiSelect = false;
            this.lvNetworkPaths.Name = "lvNetworkPaths";
            this.lvNetworkPaths.UseCompatibleStateImageBehavior = false;
            this.lvNetworkPaths.View = System.Windows.Forms.View.Details;
            this.lvNetworkPaths.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvNetworkPaths_ColumnClick);
            this.lvNetworkPaths.SelectedIndexChanged += new System.EventHandler(this.lvNetworkPaths_SelectedIndexChanged);
            this.lvNetworkPaths.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvNetworkPaths_MouseDoubleClick);
            this.lvNetworkPaths.Resize += new System.EventHandler(this.NetworkSettingsDialog_Resize);
            // 
            // colSharedFolder
            // 
            resources.ApplyResources(this.colSharedFolder, "colSharedFolder");
            // 
            // colLogin
            // 
            resources.ApplyResources(this.colLogin, "colLogin");
            // 
            // headerLabel
            // 
            resources.ApplyResources(this.headerLabel, "lblLeftTitle");
            this.headerLabel.Name = "lblLeftTitle";
            // 
            // noteLabel
            // 
            resources.ApplyResources(this.noteLabel, "lblHeader");
            this.noteLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.noteLabel.Name = "lblHeader";
            // 
            // iconPictureBox
            // 
            this.iconPictureBox.Image = global::TorbeRo.Backup.Console.Properties.Resources.options;
            resources.ApplyResources(this.iconPictureBox, "pbLeftTitleImage");
            this.iconPictureBox.Name = "pbLeftTitleImage";
            this.iconPictureBox.TabStop = false;
            // 
            // NetworkSettingsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.Controls.Add(this.headerLabel);
            this.Controls.Add(this.iconPictureBox);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.lvNetworkPaths);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.noteLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "NetworkSettingsDialog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NetworkCredsDialog_FormClosing);
            this.Controls.SetChildIndex(this.noteLabel, 0);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.btnEdit, 0);
            this.Controls.SetChildIndex(this.lvNetworkPaths, 0);
            this.Controls.SetChildIndex(this.btnDelete, 0);
            this.Controls.SetChildIndex(this.iconPictureBox, 0);
            this.Controls.SetChildIndex(this.headerLabel, 0);
            this.ButtonsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
