/*
 * A user control that lets the user pick a cloud bucket or container for a backup connection and
 * open its advanced settings. SetConnection stores the connection and seeds the combo box. The
 * bucket list is fetched only on the first drop-down, by a BackgroundWorker that fills the combo
 * and reopens it. Selection changes go through Bucket_Changed, which may open a create dialog
 * chosen by connection type, and every text change writes the bucket name and region back into the
 * connection. m_init, m_loading and m_prevSelectedBucket, guarded by m_comboLock, record whether
 * the list is loaded or loading and what was last chosen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Dialogs.CreateBucket;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using Bucket = TorbeRo.Client.CloudFolder;

namespace TorbeRo.Backup.Console.Controls.Account
{
    using LicenseManager = System.ComponentModel.LicenseManager;
    public class SelectBucketAndPath : UserControl
    {
        #region Fields

        /// <summary>
        /// Null until SetConnection is called; the text-change and advanced-link handlers use it
        /// without a null check, so SetConnection must come first.
        /// </summary>
        private BaseConnection m_backupConnection;
        private bool m_allowCreateBucket;
        /// <summary>
        /// Text of the last handled selection; lets Bucket_Changed ignore repeats and restore the
        /// old choice when the create dialog is cancelled. Cleared when a new load starts.
        /// </summary>
        private string m_prevSelectedBucket;
        /// <summary>
        /// True once a bucket list has been loaded into the combo; ResetCombo clears it so the next
        /// drop-down fetches again.
        /// </summary>
        private bool m_init;
        /// <summary>
        /// True while the background fetch runs; Bucket_Changed and further drop-downs do nothing
        /// during that time.
        /// </summary>
        private bool m_loading;
        private string m_specifyBucketString;
        private string m_createBucketString;
        private bool m_isAllowEditBackupPath;

        private readonly AccountAdvancedSettings m_advancedSettingsDialog = new AccountAdvancedSettings();
        /// <summary>
        /// Guards changes to the combo's items and text across these handlers; Monitor locks are
        /// re-entrant, so a handler re-entered on the same thread does not block.
        /// </summary>
        private readonly object m_comboLock = new object();
        /// <summary>
        /// Last known region, set from the connection or taken from the selected BucketItem;
        /// returned as-is when the selection is not a BucketItem.
        /// </summary>
        private string m_region = String.Empty;

        private IContainer components;
        private ComboBox cmbBuckets;
        private ToolTip toolTip;
        protected internal Label lblBucketName;
        private LinkLabel linkAdvanced;

        #endregion

        #region Events

        /// <summary>
        /// Private so subscribers go through AddChanged/RemoveChanged or SettingsChanged; raised
        /// after a new selection and after the advanced settings alter the connection.
        /// </summary>
        private event EventHandler Changed;

        public void AddChanged(EventHandler handler)
        {
            Changed += handler;
        }

        public void RemoveChanged(EventHandler handler)
        {
            Changed -= handler;
        }

        #endregion

        #region Props

        // allows user to create bucket or container
        public bool AllowCreateBucket
        {
            get { return m_allowCreateBucket; }
            set { m_allowCreateBucket = value; }
        }

        public bool AllowEditBackupPath
        {
            get { return m_isAllowEditBackupPath; }
            set { m_isAllowEditBackupPath = value; }
        }

        // shows if user provided valid info - bucket name
        public bool IsValid
        {
            // All four checks must pass: the combo is enabled (set from IsCloudAccountValid in
            // RefreshBuckets), a real bucket name is shown, the advanced link is enabled and the
            // connection has a backup path. With the placeholder shown, BucketName is empty and
            // this returns false.
            get
            {
                if (!cmbBuckets.Enabled)
                    return false;

                if (String.IsNullOrEmpty(BucketName))
                    return false;

                if (!linkAdvanced.Enabled)
                    return false;

                if (String.IsNullOrEmpty(m_backupConnection.BackupPath))
                    return false;

                return true;
            }
        }

        // current bucket/container name
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string BucketName
        {
            // The placeholder and the loading text are not bucket names, so both read as an empty
            // string; any other text, typed or chosen, is returned as-is.
            get
            {
                lock (m_comboLock)
                {
                    if (cmbBuckets.Text.Equals(m_specifyBucketString))
                        return String.Empty;
                    if (cmbBuckets.Text.Equals(Resources.strRetrievingData))
                        return String.Empty;
                    return cmbBuckets.Text;
                }
            }
            set
            {
                lock (m_comboLock)
                {
                    // With at most one item (no list loaded yet) a real name replaces it, e.g.
                    // items [placeholder] and value "photos" give ["photos"]. Otherwise, or for
                    // the placeholder, the existing slot 0 is overwritten in place.
                    if(value != m_specifyBucketString && cmbBuckets.Items.Count < 2)
                    {
                        cmbBuckets.Items.Clear();
                        cmbBuckets.Items.Add(value);
                    }

                    cmbBuckets.Items[0] = value;
                    cmbBuckets.Text = value;
                }
            }
        }

        // current bucket/container region
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string BucketRegion
        {
            get
            {
                lock (m_comboLock)
                {
                    // Reading the region of a selected BucketItem also caches it in m_region, so
                    // it is still returned after a plain string is selected.
                    if (cmbBuckets.SelectedItem is BucketItem)
                    {
                        m_region = ((BucketItem)cmbBuckets.SelectedItem).GetRegion();
                        return m_region;
                    }
                    return m_region;
                }
            }
            set { m_region = value; }
        }

        // message which is diplayed when bucket is not selected
        [Localizable(true)]
        public string SpecifyBucketString
        {
            get { return m_specifyBucketString; }
            set
            {
                if (String.IsNullOrEmpty(value))
                    return;

                m_specifyBucketString = value;
            }
        }

        // message which is diplayed when "create bucket" should be selected
        [Localizable(true)]
        public string CreateBucketString
        {
            get { return m_createBucketString; }
            set
            {
                if (String.IsNullOrEmpty(value))
                    return;

                m_createBucketString = value;
            }
        }

        // message which is diplayed near the bucket list 
        [Localizable(true)]
        public string BucketNameLabel
        {
            get { return lblBucketName.Text; }
            set
            {
                if(String.IsNullOrEmpty(value))
                    return;

                lblBucketName.Text = value;
            }
        }

        [Browsable(true)]
        [Localizable(true)]
        public int ComboBoxLocation
        {
            get { return cmbBuckets.Left; }
            set
            {
                // Moves the left edge while keeping the right edge fixed: with Left 100 and Right
                // 300, setting 150 gives Width 150.
                int right = cmbBuckets.Right;
                cmbBuckets.Left = value;
                cmbBuckets.Width = right - value;
                Invalidate();
            }
        }

        #endregion

        #region Constructors

        public SelectBucketAndPath()
        {
            InitializeComponent();

            m_specifyBucketString  = Resources.strSpecifyBucket;
            m_createBucketString   = Resources.strCreateNewBucket;

            // Only at run time; in the designer the usage mode is DesignTime and the combo is left
            // as designed.
            if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime)
                ResetCombo();
        }

        #endregion

        #region Public methods

        public virtual void ResetBucketName()
        {
            // Goes through the BucketName setter; if the text changes, BucketName_Changed writes
            // an empty bucket name into the connection.
            BucketName = m_specifyBucketString;
        }

        public void RefreshBuckets()
        {
            // Resetting to the placeholder also clears m_init, so the next drop-down fetches the
            // list again; the combo is enabled only while the connection reports a valid cloud
            // account.
            ResetCombo();
            if (null != m_backupConnection)
            {
                cmbBuckets.Enabled = m_backupConnection.IsCloudAccountValid();
            }
        }

        // set up backup connection
        public void SetConnection(BaseConnection backupConnection)
        {
            // Unhooked while the control is seeded so setting BucketName here does not write back
            // into the connection; removing before adding keeps a single subscription, including
            // the one from InitializeComponent.
            cmbBuckets.TextChanged -= BucketName_Changed;

            m_backupConnection = backupConnection;

            RefreshBuckets();

            // An empty bucket in the connection shows the placeholder instead.
            BucketName = String.IsNullOrEmpty(backupConnection.Bucket) ? m_specifyBucketString : backupConnection.Bucket;
            if(backupConnection is TorbeRo.Client.IRegionalEndpoint)
                BucketRegion = ((TorbeRo.Client.IRegionalEndpoint)backupConnection).Region;

            // S3 connections get an editable combo so a bucket name can be typed; others keep the
            // DropDownList style from InitializeComponent.
            if (backupConnection is S3Connection)
                cmbBuckets.DropDownStyle = ComboBoxStyle.DropDown;

            // The advanced dialog is bound to the same connection object.
            m_advancedSettingsDialog.Init(m_backupConnection);

            cmbBuckets.TextChanged += BucketName_Changed;
        }

        // set focus to bucket control
        public void FocusBucketList()
        {
            cmbBuckets.Focus();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Leaves only the placeholder and marks the list as not loaded; used at startup, on
        /// refresh and after a failed fetch.
        /// </summary>
        void ResetCombo()
        {
            // remove all buckets. 
            lock (m_comboLock)
            {
                cmbBuckets.Items.Clear();
                cmbBuckets.Items.Add(m_specifyBucketString);
            }
            m_init = false;
        }

        void RaiseChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Picks the create dialog by connection type; the first matching check wins, so the order
        /// decides the dialog for a connection matching several types. An unsupported type, or a
        /// dialog constructor that throws, is logged and yields null, which the caller handles like
        /// a cancel.
        /// </summary>
        private static IBucketSelectionDialog GetCreateBucketDialog(BaseConnection backupConToAdd)
        {
            try
            {

                if (backupConToAdd is AzureConnection)
                    return new CreateContainer(backupConToAdd);

                if (backupConToAdd is WalrusConnection)
                    return new CreateWalrusBucket(backupConToAdd);

                if (backupConToAdd is GoogleConnection)
                    return new CreateGoogleBucket(backupConToAdd);

                if (backupConToAdd is S3Connection)
                    return new CreateBucket((S3Connection)backupConToAdd);

                if (backupConToAdd is OpenStackConnection)
                    return new CreateOpenStackContainer((OpenStackConnection)backupConToAdd);

                if (backupConToAdd is GlacierConnection)
                    return new CreateNewVault((GlacierConnection)backupConToAdd);

                if (backupConToAdd is S3CommonConnection)
                    return new CreateDunkelBucket((S3CommonConnection)backupConToAdd);

                Log.ErrorFormat4(Localization.ResourceKeys.kD(), backupConToAdd.CloudStorageName);
            }
            catch(Exception ex)
            {
                Log.ErrorWithException(Localization.ResourceKeys.kd(), ex);
            }
            return null;
        }

        #endregion

        #region Events processing

        /// <summary>
        /// Handles SelectedIndexChanged. Changes while the list is open or loading are ignored; the
        /// create entry opens a dialog, and any other new choice is recorded, refreshes the
        /// advanced settings and raises Changed.
        /// </summary>
        void Bucket_Changed(object sender, EventArgs e)
        {
            lock (m_comboLock)
            {
                if (cmbBuckets.DroppedDown)
                    return;

                if (m_loading)
                    return;

                // No selected item, for instance after typing: the placeholder is put back at slot
                // 0 if missing and shown.
                if (cmbBuckets.SelectedItem == null)
                {
                    if(cmbBuckets.Items[0].ToString() != m_specifyBucketString)
                        cmbBuckets.Items.Insert(0, m_specifyBucketString);
                    cmbBuckets.Text = m_specifyBucketString;

                    return;
                }

                // Re-selecting the same item does nothing.
                if (m_prevSelectedBucket == cmbBuckets.SelectedItem.ToString())
                    return;

                // check if user selected "create new container"
                if (AllowCreateBucket && m_backupConnection != null && (cmbBuckets.SelectedItem.ToString() == m_createBucketString))
                {
                    IBucketSelectionDialog dlgNewBucket = GetCreateBucketDialog(m_backupConnection);

                    if (dlgNewBucket != null &&
                        dlgNewBucket.ShowSelectionDialog(FindForm()) == DialogResult.OK)
                    {
                        if (dlgNewBucket.OwnBucketSelected)
                        {
                            // Starts at 1 because slot 0 holds the create entry after a load; the
                            // match is case-sensitive. Setting SelectedIndex re-enters this
                            // handler through SelectedIndexChanged.
                            for (int i = 1; i < cmbBuckets.Items.Count; i++)
                            {
                                if (string.Compare(cmbBuckets.Items[i].ToString(), dlgNewBucket.BucketName, false) == 0)
                                {
                                    cmbBuckets.SelectedIndex = i;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A new bucket is appended with the region from the dialog and
                            // selected, which likewise re-enters this handler.
                            BucketItem newBucket = new BucketItem(dlgNewBucket.BucketName, dlgNewBucket.BucketRegion);
                            cmbBuckets.Items.Add(newBucket);
                            cmbBuckets.SelectedItem = newBucket;
                        }
                    }
                    else //restore previous selected item or select "specify bucket" if user didn't select any
                    {
                        // The old choice is restored only if it was a real bucket still found by
                        // Items.Contains; an empty value, the create entry, the loading text or
                        // the placeholder all fall back to the placeholder.
                        if (string.IsNullOrEmpty(m_prevSelectedBucket) || m_prevSelectedBucket == m_createBucketString || m_prevSelectedBucket == Resources.strRetrievingData || m_prevSelectedBucket == m_specifyBucketString || !cmbBuckets.Items.Contains(m_prevSelectedBucket))
                        {
                            if(cmbBuckets.Items[0].ToString() != m_specifyBucketString)
                                cmbBuckets.Items.Insert(0, m_specifyBucketString);
                            cmbBuckets.Text = m_specifyBucketString;
                        }
                        else
                            cmbBuckets.Text = m_prevSelectedBucket;
                    }
                    // Recorded after the dialog so a following event for the same item is treated
                    // as a repeat.
                    m_prevSelectedBucket = cmbBuckets.SelectedItem.ToString();
                    return;
                }
                m_prevSelectedBucket = cmbBuckets.SelectedItem.ToString();

                // No settings refresh while the loading text is the selection.
                if (cmbBuckets.SelectedItem.ToString() != Resources.strRetrievingData)
                    m_advancedSettingsDialog.RefreshSettings();
            }
            RaiseChanged();
        }

        /// <summary>
        /// The first drop-down starts the fetch; once loaded or while loading, it only removes the
        /// placeholder from the top of the list.
        /// </summary>
        void cmbBuckets_DropDown(object sender, EventArgs e)
        {
            lock(m_comboLock)
            {
                if (m_init || m_loading)
                {
                    if (cmbBuckets.Items.Count > 0 && cmbBuckets.Items[0].ToString() == m_specifyBucketString)
                        cmbBuckets.Items.RemoveAt(0);
                    return;
                }

                m_loading = true;
                // Cleared so whatever the user picks after the load counts as a new choice.
                m_prevSelectedBucket = String.Empty;
                // The loading text takes slot 0 so it shows while the fetch runs.
                if(cmbBuckets.Items.Count > 0)
                    cmbBuckets.Items[0] = Resources.strRetrievingData;
                else
                    cmbBuckets.Items.Add(Resources.strRetrievingData);
            }

            // The lock is released before the worker starts; RunWorkerCompleted takes it again to
            // fill the list.
            BackgroundWorker bgWorkerBucketList = new BackgroundWorker();

            bgWorkerBucketList.DoWork += bgWorkerBucketList_DoWork;
            bgWorkerBucketList.RunWorkerCompleted += bgWorkerBucketList_RunWorkerCompleted;
            bgWorkerBucketList.RunWorkerAsync();
        }

        void cmbBuckets_DropDownClosed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs off the UI thread; StartupInitializer.ApplyProxySettings is called before the
        /// server is contacted. Each subfolder of the server's root folder becomes a BucketItem,
        /// sorted by BucketItem's own ordering.
        /// </summary>
        private void bgWorkerBucketList_DoWork(object sender, DoWorkEventArgs e)
        {
            StartupInitializer.ApplyProxySettings();

            List<BucketItem> buckets = new List<BucketItem>();

            try
            {
                foreach (Bucket bucket in m_backupConnection.GetServer().GetRootFolder().Folders)
                {
                    buckets.Add(new BucketItem(bucket));
                }
                buckets.Sort();

                e.Result = buckets.ToArray();
            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Localization.ResourceKeys.kE(), ex);
                // The exception is returned as the result rather than rethrown, so the completion
                // handler tells success from failure by the result's type.
                e.Result = ex;
            }
        }

        /// <summary>
        /// On success the list is marked loaded and rebuilt with the create entry first when
        /// allowed, then the drop-down is opened again to show the fetched buckets.
        /// </summary>
        private void bgWorkerBucketList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Result is BucketItem[])
            {
                lock (m_comboLock)
                {
                    m_init = true;

                    cmbBuckets.Items.Clear();
                    if (AllowCreateBucket)
                        cmbBuckets.Items.Add(m_createBucketString);

                    cmbBuckets.Items.AddRange((BucketItem[])e.Result);

                    cmbBuckets.DroppedDown = true;
                }
                
            }
            else if (e.Result is Exception)
            {
                // After a failure the combo returns to the placeholder with m_init false, so the
                // next drop-down tries again.
                ResetCombo(); //init dropdown after an error

                MessageBox.Show(this, ((Exception)e.Result).Message, EngineSettings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Cleared in both cases so drop-downs and selections are handled again.
            m_loading = false;
        }

        /// <summary>
        /// Runs on every text change, typed or set in code, and copies the current name (empty for
        /// the placeholder or loading text) and the region into the connection.
        /// </summary>
        void BucketName_Changed(object sender, EventArgs e)
        {
            // change server setting for bucket
            m_backupConnection.Bucket = BucketName;
            if (m_backupConnection is TorbeRo.Client.IRegionalEndpoint)
                ((TorbeRo.Client.IRegionalEndpoint)m_backupConnection).Region = BucketRegion;
            m_advancedSettingsDialog.RefreshSettings();
        }

        /// <summary>
        /// Opens the advanced settings on the current connection; a clone taken first lets the end
        /// raise Changed only when something differs. Cancelling returns before any value is copied
        /// back.
        /// </summary>
        void lnkAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            m_advancedSettingsDialog.CanEditBackupPath(m_isAllowEditBackupPath);

            BaseConnection currentConnection = m_backupConnection.Clone();

            m_advancedSettingsDialog.Init(m_backupConnection);

            if (m_advancedSettingsDialog.ShowDialog(FindForm()) != DialogResult.OK)
            {
                return;
            }

            m_backupConnection.BackupPath = m_advancedSettingsDialog.BackupPath;
            m_backupConnection.UseSSL = m_advancedSettingsDialog.UseSSL();
            // A GovCloud change for an S3 connection calls RefreshBuckets, which makes the next
            // drop-down fetch the list again.
            if (m_backupConnection is S3Connection && ((S3Connection)m_backupConnection).GovCloud != m_advancedSettingsDialog.UseGovCloud())
            {
                ((S3Connection)m_backupConnection).GovCloud = m_advancedSettingsDialog.UseGovCloud();
                RefreshBuckets();
            }

            if (!m_backupConnection.IsEqual(currentConnection))
                RaiseChanged();
        }

        #endregion

        #region Component

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; TextChanged is wired here as well as in SetConnection, which removes it
        /// before re-adding.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectBucketAndPath));
            cmbBuckets = new ComboBox();
            lblBucketName = new Label();
            toolTip = new ToolTip(components);
            linkAdvanced = new LinkLabel();
            SuspendLayout();
            // 
            // cmbBuckets
            // 
            resources.ApplyResources(cmbBuckets, Localization.ResourceKeys.ke());
            cmbBuckets.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbBuckets.FormattingEnabled = true;
            cmbBuckets.Name = Localization.ResourceKeys.ke();
            cmbBuckets.DropDown += cmbBuckets_DropDown;
            cmbBuckets.SelectedIndexChanged += Bucket_Changed;
            cmbBuckets.DropDownClosed += cmbBuckets_DropDownClosed;
            cmbBuckets.TextChanged += BucketName_Changed;
            // 
            // lblBucketName
            // 
            resources.ApplyResources(lblBucketName, Localization.ResourceKeys.ef());
            lblBucketName.Name = Localization.ResourceKeys.ef();
            // 
            // linkAdvanced
            // 
            resources.ApplyResources(linkAdvanced, Localization.ResourceKeys.Cy());
            linkAdvanced.Name = Localization.ResourceKeys.Cy();
            linkAdvanced.TabStop = true;
            linkAdvanced.LinkClicked += lnkAdvanced_LinkClicked;
            // 
            // SelectBucketAndPath
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(linkAdvanced);
            Controls.Add(cmbBuckets);
            Controls.Add(lblBucketName);
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            Name = Localization.ResourceKeys.kF();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        // The names the options pages call.
        public void Init(BaseConnection backupConnection) => SetConnection(backupConnection);
        /// <summary>
        /// Connect and Init both reset and reseed the control through SetConnection.
        /// </summary>
        public void Connect(BaseConnection backupConnection) => SetConnection(backupConnection);
        public void FocusBucketName() => FocusBucketList();
        public void SetFocusToInvalidBucketRegion() => FocusBucketList();
        /// <summary>
        /// Clear, Initialize and ResetValues all show the placeholder again; SaveValues only calls
        /// RefreshBuckets.
        /// </summary>
        public void Clear() => ResetBucketName();
        public void Initialize() => ResetBucketName();
        public void ResetValues() => ResetBucketName();
        public void SaveValues() => RefreshBuckets();
        public void SetCredentialsChaned(EventHandler handler) => AddChanged(handler);
        /// <summary>
        /// Adding or removing here subscribes to the same private Changed event as AddChanged and
        /// SetCredentialsChaned.
        /// </summary>
        public event EventHandler SettingsChanged { add { AddChanged(value); } remove { RemoveChanged(value); } }
    }
}
