using System;
using System.ComponentModel;
using System.Windows.Forms;

using System.Collections.Generic;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using CloudInstance = TorbeRo.Client.CloudClient;
using SettingsTreeSource = TorbeRo.Client.PhysicalFileClient;

namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
    /// <summary>
    /// Wizard step: Backup resource selection
    /// </summary>
    public class BackupSource : WizardStep
    {
        private IContainer components = null;
        private BrowserTree browserTree;

        #region Public properties
        
        public bool IsShareFolderSelected 
        {
            get { return browserTree.IsShareFolderSelected; }
        }

        /// <summary>
        /// Is any selected item Network Share or network directory.
        /// </summary>
        public bool IsNetworkShareOrMappedSelected
        {
            get { return browserTree.IsNetworkShareOrMappedSelected; }
        }

        /// <summary>
        /// List of Paths to selected Network drive or Mapped drive.
        /// Such drive is available for current user account only and not available for the entire system. 
        /// It is mounted at a drive letter and connected to the remote server in the same way as other network share. 
        /// </summary>
        public List<string> SelectedNetworkSharesAndMappedDrives
        {
            get { return browserTree.SelectedNetworkSharesAndMappedDrives; }
        }

        public bool ShowUseVSSWarning
        {
            set { browserTree.ShowUseVSSWarning = value; }
            get { return browserTree.ShowUseVSSWarning; }
        }

        /// <summary>
        /// The page is complete only when the tree holds at least one selected item.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return !browserTree.Empty;
            }
        }

        /// <summary>
        /// Items for backup
        /// </summary>
        public PlanItems SelectedItems
        {
            get { return LocalPaths(browserTree.SelectedItems, LocalFiles.ToSystemPath); }
            set 
            {
                // A null value is ignored, so the tree keeps its current selection rather than
                // being cleared.
                if (value == null)
                    return;

                browserTree.SelectedItems = LocalPaths(value, LocalFiles.NormalizePath);
            }
        }

        /// <summary>
        /// Excluded items if any
        /// </summary>
        public PlanItems ExcludedItems
        {
            get { return LocalPaths(browserTree.ExcludedItems, LocalFiles.ToSystemPath); }
            set
            {
                // As with the selected items, null leaves the current exclusions in place.
                if (value == null)
                    return;

                browserTree.ExcludedItems = LocalPaths(value, LocalFiles.NormalizePath);
            }
        }
        #endregion

        private static readonly TorbeRo.Client.PhysicalFileClient LocalFiles = new TorbeRo.Client.PhysicalFileClient(null);

        /// <summary>
        /// The tree names a local folder as the file client does, "\tmp\x\" for /tmp/x where the
        /// system's separator is "/"; the plan keeps the system's path.
        /// </summary>
        private static PlanItems LocalPaths(PlanItems items, Converter<string, string> convert)
        {
            if (System.IO.Path.DirectorySeparatorChar != '/')
                return items;
            PlanItems result = new PlanItems();
            foreach (PlanItem item in items)
                result.AddPath(convert(item.Path));
            return result;
        }

        /// <summary>
        /// List of shares which cannot be selected
        /// </summary>
        [System.ComponentModel.Localizable(false)]
        internal List<string> UsedShares
        {
            // The list is passed straight to the tree, which decides which shares it will not let
            // the user check.
            get { return browserTree.UsedShares; }
            set { browserTree.UsedShares = value; }
        }

        /// <summary>
        /// Initializes the backup source selection UI.
        /// </summary>
        public BackupSource()
            : base()
        {
            InitializeComponent();

            base.Title = Resources.strBackupSourceTitle;
            base.Description = Resources.strBackupSourceDescription;
        }

        /// <summary>
        /// Catches event from tree node to update IsValid control state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void treeNodeChecked_Click(object sender, EventArgs e)
        {
            // Raising the change notification makes the wizard re-read IsValid after each check or
            // uncheck in the tree.
            OnChanged();
        }

        #region WizardStep overrides

        /// <summary>
        /// Fills tree when control is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackupSource_Load(object sender, EventArgs e)
        {
            // The tree is filled on Load, not in the constructor, so the folder structure is read
            // only when the page is shown.
            CloudInstance source = new SettingsTreeSource(new TorbeRo.Client.Options.PhysicalFileSettings());
            // The change handler is attached to the tree before the root is set.
            browserTree.AddSelectedItemsChanged(new EventHandler(treeNodeChecked_Click));
            browserTree.SetRootFolder(source.GetRootFolder());
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupSource));
            this.browserTree = new TorbeRo.Backup.Console.Controls.BrowserTree();
            this.SuspendLayout();
            // 
            // browserTree
            // 
            resources.ApplyResources(this.browserTree, Localization.ResourceKeys.pt());
            this.browserTree.Name = Localization.ResourceKeys.pt();
            this.browserTree.ShowUseVSSWarning = false;
            this.Controls.Add(this.browserTree);
            // 
            // BackupSource
            // 
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            this.Name = Localization.ResourceKeys.pU();
            this.Load += new System.EventHandler(this.BackupSource_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
