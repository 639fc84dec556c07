/*
 * Lists the stored accounts of one connection type and lets the user add, edit or delete them. The
 * constructor sets the icons and description from the account type, and AddConnections must then
 * fill the list and set the connection type that the edit dialog is created for. The first row is
 * always a "new account" row with no Tag; every other row carries its BaseConnection in Tag.
 * Double-click, Enter and the Edit button pass the Tag to EditConnection, where a null Tag means
 * adding. Subclasses can change how editing, deleting and row icons work.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Dialogs.Account;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;

namespace TorbeRo.Backup.Console.Controls
{
    public class SettingsTab : UserControl
    {
        /// <summary>
        /// Set only in AddConnections; EditConnection creates its dialog from this, so it must be
        /// set before any add or edit.
        /// </summary>
        private Type m_connectionType;
        private Type m_accountType;
        private readonly int m_simpleImageIndex;
        private readonly int m_addImageIndex;
        private IContainer components;
        private PictureBox pictBox;
        private Label lblLine;
        private Label lblDescription;
        private Button btnAdd;
        private Button btnEdit;
        private Button btnDelete;
        public ListView lstView;
        /// <summary>
        /// Holds 32×32 icons from the provider registry; m_simpleImageIndex and m_addImageIndex are
        /// indexes into it.
        /// </summary>
        private readonly ImageList m_imageList = new ImageList();

        public SettingsTab(Type c)
        {
            m_accountType = c;
            InitializeComponent();
            // Called before any rows exist, so Edit and Delete start disabled.
            UpdateButtonsState();

            m_imageList.ImageSize = new Size(32, 32);
            m_imageList.Images.AddRange(ProviderRegistry.GetAddIcons());
            lstView.LargeImageList = m_imageList;

            lblDescription.Text = ProviderRegistry.GetRegisteredAccountsLabel(c);
            pictBox.Image = ProviderRegistry.GetLargeIcon(c);
            m_simpleImageIndex = ProviderRegistry.GetLargeIconIndex(c);
            m_addImageIndex = ProviderRegistry.GetAddIconIndex(c);
        }

        public void AddConnections(System.Collections.IList cbList, Type connectionType)
        {
            m_connectionType = connectionType;   

            // The "new account" row is added first and has no Tag, which is how the other handlers
            // tell it apart.
            lstView.Items.Add(Resources.strNewAccount, m_addImageIndex);

            foreach (BaseConnection bc in cbList)
            {
                // An exact runtime type match, so connections of a derived type are not listed on
                // this tab.
                if (bc.GetType() == m_connectionType)
                {
                    AddConnectionItem(bc);
                }
            }
        }

        private void UpdateButtonsState()
        {
            // Edit and Delete are enabled only for a selected row that has a Tag. Selecting the
            // "new account" row disables them.
            bool enabled = (lstView.SelectedItems != null && lstView.SelectedItems.Count > 0);
            if (enabled)
                enabled = !(lstView.SelectedItems[0].Tag == null);
            btnEdit.Enabled = enabled;
            btnDelete.Enabled = enabled;
        }

        protected virtual void DeleteConnection(BaseConnection bc)
        {
            EngineSettings.Instance.DeleteAccount(bc);
            EngineSettings.Save();
        }

        protected virtual void EditConnection(BaseConnection bc, ListViewItem lvi)
        {
            EditStorageAccount dlg = EditStorageAccount.CreateForProvider(m_connectionType);

            // A null connection means add: the dialog starts without one and a new row is appended
            // on OK.
            if (bc != null)
                dlg.Connection = bc;

            // If the dialog is cancelled, neither the list nor the row changes.
            if (dlg.ShowDialog(FindForm()) != DialogResult.OK)
                return;

            if (bc == null)
            {
                AddConnectionItem(dlg.Connection);
            }
            else
            {
                // An edit only refreshes the shown name; the row's Tag keeps the connection object
                // it already had.
                lvi.Text = dlg.Connection.DisplayName;
            }
        }

        protected void AddConnectionItem(BaseConnection bc)
        {
            ListViewItem lvi = lstView.Items.Add(bc.DisplayName, GetImageIndex(bc));
            lvi.Tag = bc;
        }

        protected virtual int GetImageIndex(BaseConnection bc)
        {
            return m_simpleImageIndex;
        }

        #region Event Handlers

        private void lstView_DoubleClick(object sender, EventArgs e)
        {
            // Converts the cursor from screen to list coordinates so the hit test finds the row
            // under it.
            Point p = Cursor.Position;
            p = new Point(p.X, Cursor.Position.Y);
            p = lstView.PointToClient(p);

            ListViewHitTestInfo htInfo = lstView.HitTest(p);

            if (htInfo.Item == null)
                return;
            
            try
            {
                // Double-clicking the "new account" row passes a null Tag, so it opens the dialog
                // in add mode.
                EditConnection(htInfo.Item.Tag as BaseConnection, htInfo.Item);
            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Localization.ResourceKeys.EditAccountOnDoubleClickFailed(), ex);
                ErrorForm.Show(this, Resources.strFailedToEditAccount, ex);
            }
        }

        private void lstView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtonsState();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                EditConnection(null, null);
            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Localization.ResourceKeys.AddAccountFailed(), ex);
                ErrorForm.Show(this, Resources.strFailedToEditAccount, ex);
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            try
            {
                EditConnection(lstView.SelectedItems[0].Tag as BaseConnection, lstView.SelectedItems[0]);
            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Localization.ResourceKeys.EditAccountFailed(), ex);
                ErrorForm.Show(this, Resources.strFailedToEditAccount, ex);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (lstView.SelectedItems.Count < 1)
                return;

            BaseConnection bc = lstView.SelectedItems[0].Tag as BaseConnection;

            if (bc == null)
                return;

            // Asks for confirmation with the account's display name before anything is removed.
            DialogResult dlgResult = MessageBox.Show(this,
                                                     string.Format(Resources.strDeleteSettings, bc.DisplayName),
                                                     EngineSettings.ProductName, MessageBoxButtons.YesNo,
                                                     MessageBoxIcon.Question);

            if (dlgResult == DialogResult.Yes)
            {
                // The row is removed from the list first, and then the account is deleted and the
                // settings saved.
                lstView.Items.Remove(lstView.SelectedItems[0]);

                DeleteConnection(bc);
            }
        }

        /// <summary>
        /// Back and Delete both delete, Insert adds, and Enter edits the selected row. Errors here
        /// are shown through ConsoleActions instead of ErrorForm.
        /// </summary>
        private void lstView_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    case Keys.Back:
                    case Keys.Delete:
                        btnDelete_Click(null, EventArgs.Empty);
                        break;

                    case Keys.Insert:
                        btnAdd_Click(null, null);
                        break;

                    case Keys.Enter:
                        if (lstView.SelectedItems.Count < 1)
                            return;

                        // As with double-click, Enter on the "new account" row has a null Tag and
                        // so starts an add.
                        EditConnection(lstView.SelectedItems[0].Tag as BaseConnection, lstView.SelectedItems[0]);
                        break;
                }
            }
            catch (Exception exc)
            {
                Log.ErrorWithException(Localization.ResourceKeys.AccountKeyCommandFailed(), exc);
                ConsoleActions.ShowError(exc);
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SettingsTab));
            this.pictBox = new PictureBox();
            this.lblLine = new Label();
            this.lblDescription = new Label();
            this.lstView = new ListView();
            this.btnAdd = new Button();
            this.btnEdit = new Button();
            this.btnDelete = new Button();
            ((ISupportInitialize)(this.pictBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictBox
            // 
            resources.ApplyResources(this.pictBox, "pictBox");
            this.pictBox.Name = "pictBox";
            this.pictBox.TabStop = false;
            // 
            // lblLine
            // 
            resources.ApplyResources(this.lblLine, "lblLine");
            this.lblLine.BorderStyle = BorderStyle.Fixed3D;
            this.lblLine.Name = "lblLine";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // lstView
            // 
            resources.ApplyResources(this.lstView, "lstView");
            this.lstView.HideSelection = false;
            this.lstView.MultiSelect = false;
            this.lstView.Name = "lstView";
            this.lstView.UseCompatibleStateImageBehavior = false;
            this.lstView.SelectedIndexChanged += new EventHandler(this.lstView_SelectedIndexChanged);
            this.lstView.DoubleClick += new EventHandler(this.lstView_DoubleClick);
            this.lstView.KeyDown += new KeyEventHandler(this.lstView_KeyDown);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // SettingsTab
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lstView);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblLine);
            this.Controls.Add(this.pictBox);
            this.Name = "SettingsTab";
            ((ISupportInitialize)(this.pictBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
