/*
 * Hosts the editor for one storage account. Create picks an options control by exact connection
 * type and places it on the General tab. It then passes that control's own connection back through
 * the Connection setter, which fills the Virtual Disk and Cost Estimates tabs with its
 * mapped-drive and cost values. Connection, IsChanged, OnLoad and Apply all go through the options
 * control, so OptionsControl must be set before any of them. On apply, the control is validated,
 * the tab values are copied onto its connection, and the account is stored in EngineSettings and
 * saved. The two show-flags decide which tabs stay in the tab control and whether Apply reads
 * those tabs or writes disabled values.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.Options;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Product;

namespace TorbeRo.Backup.Console.Dialogs
{
    public partial class EditStorageAccount : BaseTabForm
    {
        /// <summary>
        /// Null until OptionsControl is set; every read of Connection or IsChanged, and both OnLoad
        /// and Apply, dereference it.
        /// </summary>
        private BaseOptions m_storageAccountOptions;
        /// <summary>
        /// Both flags start true and change only through the Show...Tab setters; the Connection
        /// setter and Apply check them before touching the matching tab's controls.
        /// </summary>
        private bool m_showVirtualDisk = true;
        private bool m_showCostEstimates = true;

        public EditStorageAccount()
        {
            InitializeComponent();
        }

        [Browsable(false)]
        public BaseConnection Connection
        {
            get
            {
                // Returns whatever the options control holds; Apply edits the connection it gets
                // from this same property.
                return m_storageAccountOptions.Connection;
            }
            set
            {
                // A null value is ignored, so the control and both tabs keep their current
                // contents.
                if (value == null)
                {
                    return;
                }

                // The options control receives the object returned by Clone, not the caller's
                // instance.
                m_storageAccountOptions.Connection = value.Clone();

                // The tab values are read from the original value, not the clone; a hidden tab is
                // skipped and keeps its designer defaults.
                if (m_showVirtualDisk)
                {
                    virtualDiskOptions.MappedDriveEnabled = value.MappedDriveEnabled;
                    virtualDiskOptions.MappedDriveLetter = value.MappedDriveLetter;
                }

                if (m_showCostEstimates)
                {
                    costEstimatesOptions.EnableCostEstimates = value.CostShowEstimation;
                    costEstimatesOptions.PricePerGB = value.CostPriceGB;
                    costEstimatesOptions.EnableCostThreshold = value.CostThresholdEnabled;
                    costEstimatesOptions.CostThreshold = value.CostThreshold;
                }
            }
        }

        public bool IsChanged
        {
            get
            {
                // Only the options control's flag is reported; edits made only on the Virtual Disk
                // or Cost Estimates tabs do not set it.
                return m_storageAccountOptions.IsChanged;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseOptions OptionsControl
        {
            set
            {
                // Write-only. Clearing the General tab removes whatever it held before, including
                // the S3 control the designer puts there, so only the given control remains,
                // filling the tab with a 5-pixel margin.
                m_storageAccountOptions = value;
                tabGeneral.Controls.Clear();
                tabGeneral.Controls.Add(m_storageAccountOptions);
                m_storageAccountOptions.Margin = new Padding(5);
                m_storageAccountOptions.Dock = DockStyle.Fill;
            }
        }

        public string TabPageText
        {
            set
            {
                tabGeneral.Text = value;
            }
        }

        [DefaultValue(true)]
        [Localizable(false)]
        public bool ShowVirtualDiskTab
        {
            set
            {
                // Setting false removes the Virtual Disk page; from then on the Connection setter
                // leaves the drive fields alone and Apply turns the mapped drive off.
                m_showVirtualDisk = value;

                if (!m_showVirtualDisk)
                {
                    tabControl.TabPages.Remove(tabVirtualDisk);
                }
            }
        }

        [DefaultValue(true)]
        [Localizable(false)]
        bool ShowCostEstimatesTab
        {
            set
            {
                // Private, so only Create can hide this tab; false removes the page, and Apply
                // then switches cost estimation off.
                m_showCostEstimates = value;

                if (!m_showCostEstimates)
                {
                    tabControl.TabPages.Remove(tabCostEstimates);
                }
            }
        }

        /// <summary>
        /// Returns a dialog set up for the given connection type. Types are compared with ==, so a
        /// subclass of a listed type matches nothing. If no branch matches, no options control is
        /// set, and the Connection round trip at the end dereferences null.
        /// </summary>
        public static EditStorageAccount Create(Type accountType)
        {
            EditStorageAccount edit = new EditStorageAccount();
            if (accountType == typeof(DunkelConnection))
            {
                edit.OptionsControl = new DunkelOptions();
                edit.Text = Properties.Resources.strDunkelAccount;
                edit.TabPageText = Properties.Resources.strDunkelStorageAccount;
            }
            else if (accountType == typeof(WalrusConnection))
            {
                edit.OptionsControl = new WalrusOptions();
                edit.Text = Properties.Resources.strWalrusAccount;
                edit.TabPageText = Properties.Resources.strWalrusStorageAccount;
            }
            else if (accountType == typeof(SeewebConnection))
            {
                edit.OptionsControl = new SeewebOptions();
                edit.Text = Properties.Resources.strSeewebAccount;
                edit.TabPageText = Properties.Resources.strSeewebStorageAccount;
            }
            else if (accountType == typeof(ConnectriaConnection))
            {
                edit.OptionsControl = new ConnectriaOptions();
                edit.Text = Properties.Resources.strConnectriaAccount;
                edit.TabPageText = Properties.Resources.strConnectriaStorageAccount;
            }
            else if (accountType == typeof(ScalityConnection))
            {
                edit.OptionsControl = new ScalityOptions();
                edit.Text = Properties.Resources.strScalityAccount;
                edit.TabPageText = Properties.Resources.strScalityStorageAccount;
            }
            else if (accountType == typeof(TiscaliConnection))
            {
                edit.OptionsControl = new TiscaliOptions();
                edit.Text = Properties.Resources.strTiscaliAccount;
                edit.TabPageText = Properties.Resources.strTiscaliStorageAccount;
            }
            else if (accountType == typeof(HostEuropeConnection))
            {
                edit.OptionsControl = new HostEuropeOptions();
                edit.Text = Properties.Resources.strHostEuropeAccount;
                edit.TabPageText = Properties.Resources.strHostEuropeStorageAccount;
            }
            else if (accountType == typeof(DreamObjectsConnection))
            {
                edit.OptionsControl = new DreamObjectsOptions();
                edit.Text = Properties.Resources.strDreamObjectsAccount;
                edit.TabPageText = Properties.Resources.strDreamObjectsStorageAccount;
            }
            else if (accountType == typeof(HaylixConnection))
            {
                edit.OptionsControl = new HaylixOptions();
                edit.Text = Properties.Resources.strHaylixAccount;
                edit.TabPageText = Properties.Resources.strHaylixStorageAccount;
            }
            else if (accountType == typeof(GreenQloudConnection))
            {
                edit.OptionsControl = new GreenQloudOptions();
                edit.Text = Properties.Resources.strGreenQloudAccount;
                edit.TabPageText = Properties.Resources.strGreenQloudStorageAccount;
            }
			else if (accountType == typeof(GoogleConnection))
            {
                edit.OptionsControl = new GoogleOptions();
                edit.Text = Properties.Resources.strGoogleAccount;
                edit.TabPageText = Properties.Resources.strGoogleStorageAccount;
            }
            else if (accountType == typeof(S3Connection))
            {
                edit.OptionsControl = new S3Options();
                // For S3 the form title keeps its resource text; the General tab is renamed only
                // when Resources.OnlyS3AndAzure is set.
                if (Resources.OnlyS3AndAzure)
                {
                    edit.TabPageText = Properties.Resources.strS3;
                }
            }
            else if (accountType == typeof(OpenStackConnection))
            {
                edit.OptionsControl = new OpenStackOptions();
                edit.Text = Properties.Resources.strOpenStackAccount;
                edit.TabPageText = Properties.Resources.strOpenStackStorageAccount;
            }
            else if (accountType == typeof(RackspaceConnection))
            {
                edit.OptionsControl = new RackspaceOptions();
                edit.Text = Properties.Resources.strRackspaceAccount;
                edit.TabPageText = Properties.Resources.strRackspaceStorageAccount;
            }
            else if (accountType == typeof(ClodoConnection))
            {
                edit.OptionsControl = new ClodoOptions();
                edit.Text = Properties.Resources.strClodoAccount;
                edit.TabPageText = Properties.Resources.strClodoStorageAccount;
            }
            else if (accountType == typeof(HPCloudConnection))
            {
                edit.OptionsControl = new HPCloudOptions();
                edit.Text = Properties.Resources.strHPCloudAccount;
                edit.TabPageText = Properties.Resources.strHPCloudStorageAccount;
            }
			else if (accountType == typeof(GlacierConnection))
            {
                edit.OptionsControl = new GlacierOptions();                
                edit.Text = Properties.Resources.strGlacierAccount;
                edit.TabPageText = Properties.Resources.strGlacierStorageAccount;
				// Glacier hides only the Virtual Disk tab; Cost Estimates stays.
				edit.ShowVirtualDiskTab = false;
            }
            else if (accountType == typeof(CloudianConnection))
            {
                edit.OptionsControl = new CloudianOptions();
                edit.Text = Properties.Resources.strCloudianAccount;
                edit.TabPageText = Properties.Resources.strCloudianStorageAccount;
            }
            else if (accountType == typeof(ConstantConnection))
            {
                edit.OptionsControl = new ConstantOptions();
                edit.Text = Properties.Resources.strConstantAccount;
                edit.TabPageText = Properties.Resources.strConstantStorageAccount;
            }
            else if (accountType == typeof(EasyStorageConnection))
            {
                edit.OptionsControl = new EasyStorageOptions();
                edit.Text = Properties.Resources.strEasyStorageAccount;
                edit.TabPageText = Properties.Resources.strEasyStorageStorageAccount;
            }
            else if (accountType == typeof(ArubaCloudConnection))
            {
                edit.OptionsControl = new CloudItOptions();
                edit.Text = Properties.Resources.strCloudItAccount;
                edit.TabPageText = Properties.Resources.strCloudItStorageAccount;
            }

            // Azure, Mezeo and file-system types are tested by separate ifs after the chain, but
            // exact type equality still lets only one branch match a given type.
            if (accountType == typeof(AzureConnection))
            {
                edit.OptionsControl = new AzureOptions();
                // With OnlyS3AndAzure set, both titles use the Origon strings instead of the Azure
                // ones.
                edit.Text = Resources.OnlyS3AndAzure ? Properties.Resources.strOrigonAccount : Properties.Resources.strAzureAccount;
                edit.TabPageText = Resources.OnlyS3AndAzure ? Properties.Resources.strOrigonStorageAccount : Properties.Resources.strAzureStorageAccount;
            }

            if (accountType == typeof(MezeoConnection))
            {
                edit.OptionsControl = new MezeoOptions();
                edit.Text = Properties.Resources.strMezeoAccount;
                edit.TabPageText = Properties.Resources.strMezeoStorageAccount;
            }

            if (accountType == typeof(FileSystemConnection))
            {
                edit.OptionsControl = new FileSystemOptions();
                edit.Text = Properties.Resources.strFileSystemAccount;
                edit.TabPageText = Properties.Resources.strFileSystemStorageAccount;
                // A file-system account shows neither extra tab, so Apply stores its mapped drive
                // and cost estimation as disabled.
                edit.ShowVirtualDiskTab = false;
                edit.ShowCostEstimatesTab = false;
            }
            
            // Round trip through the options control's connection: the setter stores a clone back
            // into the control and fills the tabs. The Show...Tab setters have already run by this
            // point, so only tabs still present are filled. If the fresh control's connection is
            // null, the setter returns without changes.
            edit.Connection = edit.Connection;
            return edit;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Clears the change flag after the base load, so the dialog opens as unchanged, then
            // focuses the control that SetFocusTo finds for the strName resource.
            m_storageAccountOptions.IsChanged = false;
            m_storageAccountOptions.SetFocusTo(Properties.Resources.strName);
        }

        /// <summary>
        /// Returns true only when validation passes, the account is stored and saved, and
        /// SaveChanges completes. It returns false after an invalid-input warning or after any
        /// exception, which is logged and shown in an error box.
        /// </summary>
        protected override bool Apply(bool showSuccessMessages)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                var editor = m_storageAccountOptions;

                // On invalid input the cursor is reset before the warning box, focus moves to the
                // offending control, and nothing is written.
                if (!editor.IsValid)
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show(this, editor.ErrorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    editor.SetFocusToInvalidControl();
                    return false;
                }

                BaseConnection newConnection = m_storageAccountOptions.Connection;
                // If this call throws, control jumps to the catch below and neither the tab values
                // nor the settings are written.
                Utils.ConfirmAccountValidation(this, Text, newConnection);

                // A hidden tab writes a disabled value instead of control state. The mapped drive
                // is turned off here; below, cost estimation is turned off while the price and
                // threshold keep whatever the connection already had.
                if (m_showVirtualDisk)
                {
                    virtualDiskOptions.Validate();
                    newConnection.MappedDriveEnabled = virtualDiskOptions.MappedDriveEnabled;
                    newConnection.MappedDriveLetter = virtualDiskOptions.MappedDriveLetter;
                }
                else
                {
                    newConnection.MappedDriveEnabled = false;
                }

                if (m_showCostEstimates)
                {
                    newConnection.CostShowEstimation = costEstimatesOptions.EnableCostEstimates;
                    newConnection.CostPriceGB = costEstimatesOptions.PricePerGB;
                    newConnection.CostThresholdEnabled = costEstimatesOptions.EnableCostThreshold;
                    newConnection.CostThreshold = costEstimatesOptions.CostThreshold;
                }
                else
                {
                    newConnection.CostShowEstimation = false;
                }

                // Settings are saved before the drive check and SaveChanges, so an exception from
                // either of those returns false even though the account is already saved.
                EngineSettings.Instance.UpdateAccounts(newConnection);
                EngineSettings.Save();

                // Mapped drives are rechecked only when the Virtual Disk tab is shown and reports
                // a change.
                if (m_showVirtualDisk && virtualDiskOptions.IsChanged)
                {
                    Utils.CheckMappedDrives();
                }

                editor.SaveChanges();
                Cursor = Cursors.Default;
                return true;
            }
            catch (Exception ex)
            {
                NLogLogger.LogWithStackTrace("Error updating account " + Connection.GetType() + ". Exception:", ex);
                Cursor = Cursors.Arrow;
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                // A finally block runs on every path, so the cursor always ends as Arrow,
                // replacing the Default set above.
                Cursor = Cursors.Arrow;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose call, and before the
            // base form's own disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
