/*
 * Drives the restore-source step of a wizard: it keeps a file tree and a system-state backup list
 * in a map, and ControlType shows only the matching one. Callers set Browser, TypeOfData and
 * RestoreType, then call LoadItems; changing the data type or restore type clears the filled flag
 * so the next LoadItems reloads. File items load synchronously through the tree view, while
 * system-state backups are read on a BackgroundWorker and pushed into the list when it completes.
 * Validity, checked plan items and the summary text follow whichever control is active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.SystemState;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Controls.FilesForRestore;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.WindowsServer;
using TorbeRo.Backup.Engine.Plan.VM;

namespace TorbeRo.Backup.Console.Wizard.Restore
{
	using BackupBrowser = CloudHistoryDatabase;
	using BackupCatalog = SystemImageBackupCatalog;
	using BackupItem = SystemImageBackupEntry;
	using ListElement = VirtualListItem;
	using BackupItemElement = SystemImageChildNode;
	using ResourceNames = Localization.ResourceKeys;
	using Logger = Log;
	using BrowserService = ConsoleActions;
	using ThreadContext = StartupInitializer;
	public class Source : WizardStep 
	{
        public enum ControlKind
        {
            Files,
            SystemState,
        }

        /// <summary>
        /// Set once a load has started for the current browser and settings; LoadItems returns
        /// early while it is true, and the setters below and the sync link clear it to force a
        /// reload.
        /// </summary>
        private bool m_isFilled;
        /// <summary>
        /// Defaults to Files, the enum's first value, until ControlType is set; it is the key used
        /// for every lookup in m_controls.
        /// </summary>
        private ControlKind m_currentControlType;
        private RestorePlanType m_typeOfData;
        /// <summary>
        /// Holds both selectable controls under their kind. Both keys are added in the constructor,
        /// so indexing by m_currentControlType never misses, and both controls implement
        /// IPlanControl, so the casts below succeed.
        /// </summary>
        private readonly Dictionary<ControlKind, Control> m_controls;

        public Source()
		{
            InitializeComponent();

            // Check boxes let the user mark the backup entry to restore, which IsValid and
            // PointInTime then read.
            systemStateBackupControl.IsShowCheckboxes = true;
            m_controls = new Dictionary<ControlKind, Control>();
            m_controls.Add(ControlKind.Files, restoreTreeView);
            m_controls.Add(ControlKind.SystemState, systemStateBackupControl);
            Title = Properties.Resources.strRestoreSourceTitle;
            Description = Properties.Resources.strRestoreSourceDescription;
		}

        private BackupBrowser m_browser;
        public BackupBrowser Browser
        {
            set
            {
                m_browser = value;
            }
        }

        public ControlKind ControlType
        {
            set
            {
                m_currentControlType = value;
                // Every control in the map is touched, so exactly one is left visible and the
                // other hidden.
                foreach (var kvp in m_controls)
                {
                    kvp.Value.Visible = kvp.Key == m_currentControlType;
                }

            }
        }

        public RestorePlanType TypeOfData
        {
            set
            {
                // Assigning the same value returns early, so the loaded items are kept rather than
                // reloaded.
                if (m_typeOfData == value)
                {
                    return;
                }
                m_typeOfData = value;
                restoreTreeView.A(value);
                m_isFilled = false;
            }
        }

        private RestoreType m_restoreType;
        public RestoreType RestoreType
        {
            set
            {
                // The field is stored before the comparison because the background loader reads
                // m_restoreType, even when the tree view already matches.
                m_restoreType = value;
                // The filled flag is cleared only when the tree view's value from A() differs from
                // the new one.
                if (restoreTreeView.A() == value)
                {
                    return;
                }
                restoreTreeView.A(value);
                m_isFilled = false;
            }
        }

        public string RestoreSourcePrefix
        {
            set
            {
                restoreTreeView.A(value);
            }
        }

        [Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public PlanItems CheckedPlanItems
        {
            // Reads from whichever control is currently visible, so switching ControlType changes
            // what this returns.
            get
            {
                return ((IPlanControl) m_controls[m_currentControlType]).CheckedPlanItems;
            }
            set
            {
                ((IPlanControl) m_controls[m_currentControlType]).CheckedPlanItems = value;
            }
        }

        [Localizable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PlanVersions CheckedPlanVersions
        {
            get
            {
                return ((IPlanControl)m_controls[m_currentControlType]).CheckedPlanVersions;
            }
            set
            {
                restoreTreeView.bnp = value;
            }
        }

        [Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public List<RestoreDatabase> CheckedMSSQLDatabases
        {
            get
            {
                return restoreTreeView.bnQ;
            }
            set
            {
                restoreTreeView.bnQ = value;
            }
        }

        [Localizable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<RestoredVirtualMachine> CheckedVirtualMachines
        {
            get
            {
                return restoreTreeView.bnq;
            }
            set
            {
                restoreTreeView.bnq = value;
            }
        }

        public override bool IsValid
        {
            // The step counts as valid only when the visible control reports at least one checked
            // entry.
            get { return ((IPlanControl)m_controls[m_currentControlType]).IsAnyChecked;}

        }

        private DateTime m_pointInTime;

        public DateTime PointInTime
        {
            // Reading this has a side effect: when a system-state entry is checked, its value
            // replaces the stored one, which is otherwise returned unchanged.
            get
            {
                if (systemStateBackupControl.CheckedBackupItem != null)
                {
                    m_pointInTime = systemStateBackupControl.CheckedBackupItem.a();
                }
                return m_pointInTime;
            }
            set
            {
                m_pointInTime = value;
            }
        }

        public override string SummaryText
        {
            get
            {
                string str2 = string.Empty;
                // The system-state branch reads the checked backup item, labelling it as
                // bare-metal or system-image by the data type.
                if (m_currentControlType == ControlKind.SystemState)
                {
                    str2 = string.Format(Properties.Resources.strRestoreFromSummary, (m_typeOfData == RestorePlanType.BareMetalRecovery) ? Properties.Resources.strBareMetalBackup : Properties.Resources.strSystemImageState, systemStateBackupControl.CheckedBackupItem.a().ToShortDateString(), systemStateBackupControl.CheckedBackupItem.a().ToShortTimeString());
                    return str2;
                }
                // SQL database restores produce no summary text here.
                if (m_typeOfData == RestorePlanType.MSSQL)
                {
                    return string.Empty;
                }
                string str3 = string.Empty;
                string str4 = string.Empty;
                foreach (PlanItem item in CheckedPlanItems)
                {
                    // Each checked item becomes one tab-indented line, with the text from qF() in
                    // its path replaced by the storage node name.
                    str3 = str3 + "\t" + item.Path.Replace(ResourceNames.qF(), Engine.Properties.Resources.BackupStorage_CustomPathNode) + Environment.NewLine;
                }
                foreach (VersionInfo info in CheckedPlanVersions)
                {
                    string str = str4;
                    // Versions add their modify date and time, so one item and one version give
                    // the header, then a tab line with the path, then a tab line with path, date
                    // and time.
                    str4 = str + "\t" + info.Path.Replace(ResourceNames.qF(), Engine.Properties.Resources.BackupStorage_CustomPathNode) + " " + info.ModifyDate.ToShortDateString() + " " + info.ModifyDate.ToShortTimeString() + Environment.NewLine;
                }
                str2 = string.Empty;
                if (!string.IsNullOrEmpty(str3))
                {
                    str2 = Properties.Resources.strRestore2 + Environment.NewLine + str3;
                }
                if (!string.IsNullOrEmpty(str4))
                {
                    // The header is added here when only versions were checked; with nothing
                    // checked the result stays empty.
                    if (string.IsNullOrEmpty(str2))
                    {
                        str2 = Properties.Resources.strRestore2 + Environment.NewLine;
                    }
                    str2 = str2 + str4;
                }
                return str2;
            }
        }

        public BackupBrowser GetActiveBrowser()
        {
            // The file tree returns the value from its own C(), while the system-state list uses
            // the browser set on this page.
            if (m_currentControlType == ControlKind.Files)
            {
                return restoreTreeView.C();
            }
            return m_browser;
        }

		public void LoadItems()
		{ 
            // Without a browser there is nothing to load, so the call is logged and ignored.
            if (m_browser == null)
            {
                Logger.b(ResourceNames.qf());
                return;
            }
            var control = GetActiveControl();
            // A control whose browser's a() differs from the page browser's a() must reload, even
            // if the flag says the data is filled.
            if (control.Browser != null && !((BackupBrowser)control.Browser).a().IsEqual(m_browser.a()))
            {
                m_isFilled = false;
            }
            if (m_isFilled)
            {
                return;
            }
            control.Browser = m_browser;
            switch (m_currentControlType)
            {
                case ControlKind.Files:
                    restoreTreeView.D();
                    break;

                case ControlKind.SystemState:
                    // System-state data is read off the UI thread; the completion handler runs on
                    // the UI thread and fills the list.
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += systemStateDataLoader_DoWork;
                    worker.RunWorkerCompleted += systemStateDataLoader_RunWorkerCompleted;
                    worker.RunWorkerAsync();
                    break;
            }
            // The flag is set as soon as loading starts, so a second call while the worker runs
            // does not start another.
            m_isFilled = true;
		}

        private IPlanControl GetActiveControl()
        {
            switch (m_currentControlType)
            {
                case ControlKind.Files:
                    return restoreTreeView;

                case ControlKind.SystemState:
                    return systemStateBackupControl;
            }
            return null;
        }

        private void restoreTreeView_Changed(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void restoreListView_Changed(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void lnkSyncRepository_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The flag is cleared before reloading so LoadItems does not return early; any
                // failure in these calls is shown to the user.
                BrowserService.A(m_browser.a());
                m_isFilled = false;
                m_browser.bR();
                LoadItems();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ((Control)m_wizardForm).Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        private void lnkViewInDialog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var wnd = new FileRestoreDialog();

            var srcControl = m_controls[m_currentControlType];

            // A snapshot of the live control is shown in the picture box while the control itself
            // is handed to the dialog, so the page does not appear empty.
            Bitmap bmp = new Bitmap(srcControl.Width, srcControl.Height);
            srcControl.DrawToBitmap(bmp, srcControl.ClientRectangle);

            pictureBox.Image = System.Drawing.Image.FromHbitmap(bmp.GetHbitmap());
            pictureBox.Visible = true;

            wnd.RestoreSourceControl = srcControl;

            wnd.ShowDialog(this);

            // Layout is suspended while the snapshot is hidden and the control is put back, so the
            // page redraws once.
            SuspendLayout();

            pictureBox.Visible = false;

            // Adding the control moves it from any other parent back to this page; index 1 places
            // it just behind the front-most child in z-order.
            Controls.Add(srcControl);
            Controls.SetChildIndex(srcControl, 1);

            if (m_currentControlType == ControlKind.Files)
            {
                restoreTreeView.c();
            }
            ResumeLayout();
        }

        private void systemStateDataLoader_DoWork(object sender, DoWorkEventArgs e)
        {
            // Proxy settings are applied on the worker thread before any catalog access.
            ThreadContext.ApplyProxySettings();

            try
            {
                BackupCatalog syncManager = BackupCatalog.A(m_browser.a(), m_browser.A());

                var allBackups = syncManager.a();

                // Where is deferred, so MatchesDataType runs later, when the completion handler
                // enumerates the result, and reads m_typeOfData at that time.
                var windowsImageBackups = allBackups.Where(MatchesDataType);

                BackupItem checkedBackup = null;
                // Only the latest-version and specific restore types pick a backup; for any other
                // type nothing is preselected.
                if (m_restoreType == RestoreType.LatestVersion)
                {
                    checkedBackup = syncManager.A(m_typeOfData == RestorePlanType.BareMetalRecovery ? SystemImageBackupKinds.BMR : SystemImageBackupKinds.SystemImage);
                }
                else if (m_restoreType == RestoreType.Specific)
                {
                    checkedBackup = syncManager.A(m_typeOfData == RestorePlanType.BareMetalRecovery ? SystemImageBackupKinds.BMR : SystemImageBackupKinds.SystemImage, m_pointInTime);
                }

                
                e.Result = new object[] { windowsImageBackups, checkedBackup };
            }
            catch (Exception ex)
            {
                // Exceptions are passed back as the result instead of escaping, so the completion
                // handler can tell them apart from the two-element array.
                e.Result = ex;
            }
        }

        private void systemStateDataLoader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The list is emptied first, so after a failure it shows no stale entries.
            systemStateBackupControl.Elements = new List<ListElement>();

            if(e.Result is Exception)
            {
                MessageBox.Show(this.FindForm(), ((Exception)e.Result).Message, this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                var result = (IEnumerable<BackupItem>)((object[])e.Result)[0];
                var checkedBackup = (BackupItem)((object[])e.Result)[1];

                List<ListElement> converted = new List<ListElement>();

                foreach (var item in result)
                {
                    var wiBackup = new BackupItemElement(item);
                    // The entry equal to the chosen backup gets 1 and every other entry gets 0;
                    // with no chosen backup all get 0.
                    wiBackup.A(item.Equals(checkedBackup)?1:0);
                    converted.Add(wiBackup);
                }
                systemStateBackupControl.Elements = converted;
            }
            // Raised on both success and failure so the wizard rechecks IsValid.
            OnChanged();
        }
        

        private bool MatchesDataType(BackupItem systemStateBackup)
        {
            // Compares two booleans: a bare-metal plan keeps only BMR entries, and any other plan
            // type keeps only entries that are not BMR.
            return (systemStateBackup.A() == SystemImageBackupKinds.BMR) == (this.m_typeOfData == RestorePlanType.BareMetalRecovery);
        }

        private void systemStateBackupControl_Changed(object sender, EventArgs e)
        {
            OnChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Designer-generated layout; sizes, positions and localized text come from the resource
        /// file through ApplyResources.
        /// </summary>
        private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Source));
            this.restoreTreeView = new TorbeRo.Backup.Console.Controls.FilesForRestore.RestoreTreeView();
            this.restoreListView = new TorbeRo.Backup.Console.Controls.FilesForRestore.RestoreListView();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.lnkViewInDialog = new System.Windows.Forms.LinkLabel();
            this.lnkSyncRepository = new System.Windows.Forms.LinkLabel();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.systemStateBackupControl = new TorbeRo.Backup.Console.Controls.SystemState.SystemStateBackupControl();
            this.bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // restoreTreeView
            // 
            resources.ApplyResources(this.restoreTreeView, "restoreTreeView");
            this.restoreTreeView.Name = "restoreTreeView";
            this.restoreTreeView.A(System.Windows.Forms.BorderStyle.Fixed3D);
            this.restoreTreeView.A(TorbeRo.Backup.Engine.Plan.RestoreType.LatestVersion);
            this.restoreTreeView.A(new System.EventHandler(this.restoreTreeView_Changed));
            // 
            // restoreListView
            // 
            resources.ApplyResources(this.restoreListView, "restoreListView");
            this.restoreListView.Name = "restoreListView";
            this.restoreListView.A(new System.EventHandler(this.restoreListView_Changed));
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.lnkViewInDialog);
            this.bottomPanel.Controls.Add(this.lnkSyncRepository);
            resources.ApplyResources(this.bottomPanel, "bottomPanel");
            this.bottomPanel.Name = "bottomPanel";
            // 
            // lnkViewInDialog
            // 
            resources.ApplyResources(this.lnkViewInDialog, "lnkViewInDialog");
            this.lnkViewInDialog.Name = "lnkViewInDialog";
            this.lnkViewInDialog.TabStop = true;
            this.lnkViewInDialog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkViewInDialog_LinkClicked);
            // 
            // lnkSyncRepository
            // 
            resources.ApplyResources(this.lnkSyncRepository, "lnkSyncRepository");
            this.lnkSyncRepository.Name = "lnkSyncRepository";
            this.lnkSyncRepository.TabStop = true;
            this.lnkSyncRepository.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSyncRepository_LinkClicked);
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // systemStateBackupControl
            // 
            this.systemStateBackupControl.AllowContextMenu = false;
            this.systemStateBackupControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.systemStateBackupControl, "systemStateBackupControl");
            this.systemStateBackupControl.Name = "systemStateBackupControl";
            this.systemStateBackupControl.Changed += new System.EventHandler(this.systemStateBackupControl_Changed);
            // 
            // Source
            // 
            this.Controls.Add(this.systemStateBackupControl);
            this.Controls.Add(this.restoreTreeView);
            this.Controls.Add(this.restoreListView);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.bottomPanel);
            resources.ApplyResources(this, "$this");
            this.Name = "Source";
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Controls created in InitializeComponent; components is disposed in Dispose when not
        /// null.
        /// </summary>
        private IContainer components;
        private RestoreTreeView restoreTreeView;
        private RestoreListView restoreListView;
        private Panel bottomPanel;
        private LinkLabel lnkSyncRepository;
        private LinkLabel lnkViewInDialog;
        private PictureBox pictureBox;
        private SystemStateBackupControl systemStateBackupControl;
    }
}
