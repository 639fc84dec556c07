/*
 * Window that lists storage accounts grouped by provider, one tab per connection type. The
 * constructor builds the designer layout, then LoadForms picks the provider set from a feature
 * flag and a resource flag. LoadForms builds one tab per type through AddTab and replaces all tab
 * pages at once. Each tab hosts the SettingsTab control registered for its type, given the
 * accounts from EngineSettings. SelectCloudTab and SortComparison rely on every tab's Tag holding
 * that provider's CloudType.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Base;
using TorbeRo.Backup.Engine;
using System.Drawing;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Product;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Dialogs.Account
{
    public class StorageAccounts : Form
    {
        private System.ComponentModel.IContainer components;
        protected TabControl TabProviders;
        protected TabPage PlaceholderTab;
        private Button btnClose;

        #region Private methods

        /// <summary>
        /// Orders tabs with ProviderRegistry.CompareProviders; each Tag holds a CloudType, which is
        /// turned to its name and parsed back, so every compared tab needs a CloudType Tag.
        /// </summary>
        static int SortComparison(TabPage a, TabPage b)
        {
            return
                ProviderRegistry.CompareProviders(
                    (CloudType)Enum.Parse(typeof(CloudType), a.Tag.ToString()),
                    (CloudType)Enum.Parse(typeof(CloudType), b.Tag.ToString()));
        }

        /// <summary>
        /// Caption, CloudType tag and control type all come from the ProviderRegistry entry; the
        /// control is created with the connection type as its single constructor argument, then
        /// handed the full account list along with that type.
        /// </summary>
        private void AddTab(Type connectionType, List<TabPage> tabs)
        {
            var tabPage = new TabPage(ProviderRegistry.ProvidersByType()[connectionType].TabCaption);
            tabPage.Tag = ProviderRegistry.ProvidersByType()[connectionType].CloudType;
            var connectionControlType = ProviderRegistry.ProvidersByType()[connectionType].SettingsTabType;
            var connControl = (SettingsTab)Activator.CreateInstance(connectionControlType, connectionType);
            tabPage.Controls.Add(connControl);
            connControl.Dock = DockStyle.Fill;
            connControl.AddConnections(EngineSettings.Instance.Accounts, connectionType);
            tabs.Add(tabPage);
        }

        private void LoadForms()
        {
            Icon = ConsoleActions.AppIcon();
            var tabs = new List<TabPage>();
            // Three cases: the first flag shows two providers; the OnlyS3AndAzure resource flag
            // shows three in fixed order and returns early; otherwise every listed provider is
            // added and then sorted.
            if (FeatureFlags.q())
            {
                AddTab(typeof(OpenStackConnection), tabs);
                AddTab(typeof(FileSystemConnection), tabs);
            }
            else
            {
                if (Resources.OnlyS3AndAzure)
                {
                    AddTab(typeof(S3Connection), tabs);
                    AddTab(typeof(AzureConnection), tabs);
                    AddTab(typeof(FileSystemConnection), tabs);
                    // Clearing removes the designer's PlaceholderTab before the built tabs are
                    // added.
                    TabProviders.TabPages.Clear();
                    TabProviders.TabPages.AddRange(tabs.ToArray());
                    return;
                }

                AddTab(typeof(S3Connection), tabs);
                AddTab(typeof(AzureConnection), tabs);
                AddTab(typeof(FileSystemConnection), tabs);
                AddTab(typeof(GoogleConnection), tabs);
                AddTab(typeof(FTPConnection), tabs);
                AddTab(typeof(SFTPConnection), tabs);
                AddTab(typeof(ScalityConnection), tabs);
                AddTab(typeof(DunkelConnection), tabs);
                AddTab(typeof(TiscaliConnection), tabs);
                AddTab(typeof(HostEuropeConnection), tabs);
                AddTab(typeof(DreamObjectsConnection), tabs);
                AddTab(typeof(SeewebConnection), tabs);                
                AddTab(typeof(ConnectriaConnection), tabs);
                AddTab(typeof(HaylixConnection), tabs);
                AddTab(typeof(GreenQloudConnection), tabs);
                AddTab(typeof(WalrusConnection), tabs);
                AddTab(typeof(GlacierConnection), tabs);
                AddTab(typeof(CloudianConnection), tabs);
                AddTab(typeof(ConstantConnection), tabs);
                AddTab(typeof(ArubaCloudConnection), tabs);
                AddTab(typeof(MezeoConnection), tabs);
                AddTab(typeof(OpenStackConnection), tabs);
                AddTab(typeof(RackspaceConnection), tabs);
                AddTab(typeof(ClodoConnection), tabs);
                AddTab(typeof(HPCloudConnection), tabs);
                AddTab(typeof(S3CompatibleConnection), tabs);
                AddTab(typeof(HavenCoConnection), tabs);

                AddTab(typeof(SoftLayerConnection), tabs);
                AddTab(typeof(ThinkOnConnection), tabs);
                AddTab(typeof(CloudWattConnection), tabs);
                // Only the full list is sorted; the shorter lists keep the order they were added
                // in.
                tabs.Sort(SortComparison);
            }

            TabProviders.TabPages.Clear();
            TabProviders.TabPages.AddRange(tabs.ToArray());
        }

        #endregion

        public StorageAccounts()
        {
            InitializeComponent();
            LoadForms();
        }

        /// <summary>
        /// Selects the first tab whose Tag equals the given type; if none matches, the current
        /// selection is kept.
        /// </summary>
        public void SelectCloudTab(CloudType selectedCloudType)
        {
            foreach (TabPage tabPage in TabProviders.TabPages)
            {
                var page = tabPage;
                var cloudType = (CloudType) page.Tag;

                if (cloudType != selectedCloudType)
                    continue;

                TabProviders.SelectTab(page);
                break;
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
        /// Designer layout; btnClose is the CancelButton and returns DialogResult.Cancel, so Esc
        /// and the button close the window the same way.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(StorageAccounts));
            TabProviders = new TabControl();
            PlaceholderTab = new TabPage();
            btnClose = new Button();
            TabProviders.SuspendLayout();
            SuspendLayout();
            // 
            // TabProviders
            // 
            resources.ApplyResources(TabProviders, Localization.ResourceKeys.nn());
            TabProviders.Controls.Add(PlaceholderTab);
            TabProviders.Multiline = true;
            TabProviders.Name = Localization.ResourceKeys.nn();
            TabProviders.SelectedIndex = 0;
            // 
            // PlaceholderTab
            // 
            resources.ApplyResources(PlaceholderTab, Localization.ResourceKeys.nO());
            PlaceholderTab.Name = Localization.ResourceKeys.nO();
            PlaceholderTab.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            resources.ApplyResources(btnClose, Localization.ResourceKeys.Fe());
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Name = Localization.ResourceKeys.Fe();
            btnClose.UseVisualStyleBackColor = true;
            // 
            // StorageAccounts
            // 
            CancelButton = btnClose;
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            Controls.Add(btnClose);
            Controls.Add(TabProviders);
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = Localization.ResourceKeys.no();
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Show;
            TabProviders.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
