/*
 * Dialog for editing one cloud storage account. A provider-specific options control fills the
 * General tab, with optional virtual-disk and cost-estimate tabs beside it. CreateForProvider
 * takes the provider's options control, title and tab caption from ProviderRegistry and decides
 * whether the cost tab stays. It then re-assigns Connection so the side tabs pick up the
 * connection's values. ValidateAndSave reads those tabs back onto the connection, records it in
 * EngineSettings and saves. The isVolume and isCostEstimates flags decide which tabs are read and
 * written, so they must be set before Connection is assigned.
 */
using System;
using TorbeRo.Base;
using TorbeRo.Backup.Console.Controls;
using BackupPlan = CloudHistoryDatabase;
using TorbeRo.Backup.Console.Controls.Options;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using System.ComponentModel;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Dialogs.Account
{
    public class EditStorageAccount : BaseTabForm
    {
        /// <summary>
        /// True until VirtualDiskEnabled is set to false; when false, the Appearance tab is
        /// removed, drive values are neither loaded nor read, and saving forces MappedDriveEnabled
        /// off.
        /// </summary>
        bool isVolume = true;
        /// <summary>
        /// Same role as isVolume for the cost-estimates tab; when false, saving forces
        /// CostShowEstimation off.
        /// </summary>
        bool isCostEstimates = true;

        /// <summary>
        /// Provider options control shown on the General tab; it also has to implement
        /// IConnectionHolder and IConfigurationPage, because Connection and ValidateAndSave cast it
        /// to both.
        /// </summary>
        private BaseOptions options;
        private IContainer components;
        private S3Options s3Options1;
        private TabPage TabPageAppearance;
        private VirtualDiskOptions virtualDiskOptions1;
        private TabPage TabPageCostEstimates;
        private CostEstimatesOptions costEstimates;
        
        [Browsable(false)]
        public BaseConnection Connection
        {
            // The connection lives in the options control, so after a set this returns the stored
            // clone, not the caller's instance.
            get { return ((IConnectionHolder)options).Connection; }
            set
            {
                // A null assignment is ignored and leaves the held connection and the tab values
                // unchanged.
                if (value == null) return;

                ((IConnectionHolder)options).Connection = value.Clone();

                // Only tabs still in use are loaded; the values come from value, which matches the
                // clone just stored.
                if (isVolume)
                {
                    virtualDiskOptions1.VirtualDiskEnabled = value.MappedDriveEnabled;
                    virtualDiskOptions1.SelectedDriveLetter = value.MappedDriveLetter;
                }

                if (isCostEstimates)
                {
                    costEstimates.EnableCostEstimates = value.CostShowEstimation;
                    costEstimates.PricePerGB = value.CostPriceGB;
                    costEstimates.EnableCostThreshold = value.CostThresholdEnabled;
                    costEstimates.CostThreshold = value.CostThreshold;
                }
            }
        }

        /// <summary>
        /// Reports only whether the General options control changed; edits on the virtual-disk or
        /// cost tabs are not counted.
        /// </summary>
        public bool SaveChangedPages()
        {
            return GeneralOptions.IsChanged;
        }

        public EditStorageAccount()
        {
            InitializeComponent();
        }

        public static EditStorageAccount CreateForProvider(Type connectionType)
        {
            var editSA = new EditStorageAccount();
            Type optionsType = ProviderRegistry.ProvidersByType()[connectionType].OptionsType;
            // The options control is built from the registered OptionsType through its
            // parameterless constructor, and assigning GeneralOptions places it on the General
            // tab.
            editSA.GeneralOptions = (BaseOptions)Activator.CreateInstance(optionsType);
            editSA.GeneralOptions.LeftBannerImage = ProviderRegistry.ProvidersByType()[connectionType].CloudImage;
            editSA.Text = ProviderRegistry.ProvidersByType()[connectionType].EditorTitle;
            editSA.SetGeneralTabTitle(ProviderRegistry.ProvidersByType()[connectionType].GeneralTabTitle);
            // A false value removes the cost tab here, before Connection is assigned, so the
            // setter below skips the cost fields.
            editSA.CostEstimates = ProviderRegistry.ProvidersByType()[connectionType].CostEstimates;
            // Self-assignment reads the connection the new options control holds and runs the
            // setter on it: a clone is stored back and the drive and cost tabs are filled from it.
            // If the control holds none, nothing changes.
            editSA.Connection = editSA.Connection;
            return editSA;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Clears the changed flag after load, so values written during setup are not reported
            // by SaveChangedPages.
            GeneralOptions.IsChanged = false;
            GeneralOptions.SetFocusTo(ObjRes.Bucket);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseOptions GeneralOptions
        {
            get { return options; }

            set
            {
                options = value;
                // Drops whatever the General tab held, including the designer's S3Options control,
                // before docking the new one to fill the tab.
                tabGeneral.Controls.Clear();
                tabGeneral.Controls.Add(options);
                options.Margin = new System.Windows.Forms.Padding(5);
                options.Dock = System.Windows.Forms.DockStyle.Fill;
            }
        }
        

        [Localizable(false)]
        [DefaultValue(true)]
        public bool VirtualDiskEnabled
        {
            // Write-only; false removes the Appearance tab, and a later true sets the flag without
            // adding the tab back.
            set
            {
                isVolume = value;
                if (!isVolume)
                {
                    tabControl.TabPages.Remove(TabPageAppearance);
                }
            }
        }

        public void SetGeneralTabTitle(string caption)
        {
            tabGeneral.Text = caption;
        }

        [Localizable(false)]
        [DefaultValue(true)]
        private bool CostEstimates
        {
            set
            {
                isCostEstimates = value;
                if(!isCostEstimates)
                {
                    tabControl.TabPages.Remove(TabPageCostEstimates);
                }
            }
        }

        /// <summary>
        /// Steps run in this order: the page's IsValid check (message and focus on the bad
        /// control), then Validate, then the path-recovery offer, then copying the side tabs onto
        /// the connection, and only then storing and saving. Returns false on any failed check or
        /// exception, true once settings are saved.
        /// </summary>
        override protected bool ValidateAndSave(bool isApply)
        {
            try
            {
                IConfigurationPage typeOptions = options;
                if (!typeOptions.IsValid)
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show(this, typeOptions.ErrorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    typeOptions.SetFocusToInvalidControl();
                    return false;
                }

                if (!typeOptions.Validate()) return false;

                Cursor = Cursors.WaitCursor;
                // conn is the object the options control holds, so the assignments below change
                // that connection in place.
                var conn = ((IConnectionHolder)options).Connection;

                ConsoleActions.OfferRecoverBackupPaths(this, Text, conn);

                if (isVolume)
                {
                    virtualDiskOptions1.Validate();
                    conn.MappedDriveEnabled = virtualDiskOptions1.VirtualDiskEnabled;
                    conn.MappedDriveLetter = virtualDiskOptions1.SelectedDriveLetter;
                }
                else
                {
                    // Without the Appearance tab the mapped drive is turned off, whatever the
                    // connection had before.
                    conn.MappedDriveEnabled = false;
                }

                if (isCostEstimates)
                {
                    conn.CostShowEstimation = costEstimates.EnableCostEstimates;
                    conn.CostPriceGB = costEstimates.PricePerGB;
                    conn.CostThresholdEnabled = costEstimates.EnableCostThreshold;
                    conn.CostThreshold = costEstimates.CostThreshold;
                }
                else
                {
                    conn.CostShowEstimation = false;
                }

                // Stays true unless a Glacier connection has no history yet (timestamp
                // DateTime.MinValue) and the user answers Yes; the question defaults to No.
                var skipGlacieSync = true;
                if (conn is GlacierConnection)
                {
                    var glacier = new BackupPlan(conn, true, true);
                    if (glacier.HistoryTimestamp() == DateTime.MinValue && MessageBox.Show(this, string.Format(Resources.GlacierWhetherSyncRequiredMessage, conn.Bucket), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        skipGlacieSync = false;
                    }
                }

                EngineSettings.Instance.UpdateAccounts(conn, skipGlacieSync);
                EngineSettings.Save();

                if (isVolume)
                {
                    // A background refresh starts only when the drive tab reports that its change
                    // needs a restart.
                    if (virtualDiskOptions1.IsRestartRequired())
                    {
                        ConsoleActions.RefreshInBackground();
                    }
                }

                Cursor = Cursors.Default;
                return true;
            }
            catch (Exception exception)
            {
                // Any exception in the steps above is logged with the connection type and shown as
                // a stop message; the finally block resets the cursor on every path, including the
                // early returns.
                Log.ErrorWithException("Save Connection Exception connection=" + Connection.GetType() + "  ", exception);
                Cursor = Cursors.Default;
                MessageBox.Show(this, exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: General ends up as the first tab because it is the last page moved to
        /// index 0. It holds an S3Options control until GeneralOptions replaces it.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(EditStorageAccount));
            s3Options1 = new S3Options();
            TabPageAppearance = new TabPage();
            virtualDiskOptions1 = new VirtualDiskOptions();
            TabPageCostEstimates = new TabPage();
            costEstimates = new CostEstimatesOptions();
            tabControl.SuspendLayout();
            tabGeneral.SuspendLayout();
            ButtonsPanel.SuspendLayout();
            TabPageAppearance.SuspendLayout();
            TabPageCostEstimates.SuspendLayout();
            SuspendLayout();
            // 
            // tabControl
            // 
            tabControl.Controls.Add(TabPageCostEstimates);
            tabControl.Controls.Add(TabPageAppearance);
            resources.ApplyResources(tabControl, Localization.ResourceKeys.lL());
            tabControl.Controls.SetChildIndex(TabPageAppearance, 0);
            tabControl.Controls.SetChildIndex(TabPageCostEstimates, 0);
            tabControl.Controls.SetChildIndex(tabGeneral, 0);
            // 
            // tabGeneral
            // 
            tabGeneral.Controls.Add(s3Options1);
            resources.ApplyResources(tabGeneral, Localization.ResourceKeys.ll());
            // 
            // btnApply
            // 
            resources.ApplyResources(btnApply, Localization.ResourceKeys.lM());
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, Localization.ResourceKeys.Dx());
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, Localization.ResourceKeys.DY());
            // 
            // bottomLine
            // 
            resources.ApplyResources(bottomLine, Localization.ResourceKeys.Dy());
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(ButtonsPanel, Localization.ResourceKeys.DZ());
            // 
            // s3Options1
            // 
            resources.ApplyResources(s3Options1, Localization.ResourceKeys.nQ());
            s3Options1.CustomTabControl = null;
            s3Options1.IsInit = true;
            s3Options1.Name = Localization.ResourceKeys.nQ();
            s3Options1.TabPage = null;
            // 
            // TabPageAppearance
            // 
            TabPageAppearance.Controls.Add(virtualDiskOptions1);
            resources.ApplyResources(TabPageAppearance, Localization.ResourceKeys.nq());
            TabPageAppearance.Name = Localization.ResourceKeys.nq();
            TabPageAppearance.UseVisualStyleBackColor = true;
            // 
            // virtualDiskOptions1
            // 
            resources.ApplyResources(virtualDiskOptions1, Localization.ResourceKeys.lN());
            virtualDiskOptions1.CustomTabControl = null;
            virtualDiskOptions1.SelectedDriveLetter = Localization.ResourceKeys.CO();
            virtualDiskOptions1.IsChanged = false;
            virtualDiskOptions1.IsInit = false;
            virtualDiskOptions1.VirtualDiskEnabled = false;
            virtualDiskOptions1.Name = Localization.ResourceKeys.lN();
            virtualDiskOptions1.TabPage = null;
            // 
            // TabPageCostEstimates
            // 
            TabPageCostEstimates.Controls.Add(costEstimates);
            resources.ApplyResources(TabPageCostEstimates, Localization.ResourceKeys.nR());
            TabPageCostEstimates.Name = Localization.ResourceKeys.nR();
            TabPageCostEstimates.UseVisualStyleBackColor = true;
            // 
            // costEstimates
            // 
            costEstimates.CustomTabControl = null;
            resources.ApplyResources(costEstimates, Localization.ResourceKeys.nr());
            costEstimates.IsChanged = false;
            costEstimates.IsInit = false;
            costEstimates.Name = Localization.ResourceKeys.nr();
            costEstimates.TabPage = null;
            // 
            // EditStorageAccount
            // 
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            AutoScaleMode = AutoScaleMode.Font;
            Name = Localization.ResourceKeys.nS();
            tabControl.ResumeLayout(false);
            tabGeneral.ResumeLayout(false);
            tabGeneral.PerformLayout();
            ButtonsPanel.ResumeLayout(false);
            TabPageAppearance.ResumeLayout(false);
            TabPageCostEstimates.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
