/*
 * Builds a dialog that shows one tab per cloud storage type, each hosting a settings control
 * loaded with the accounts for one connection class. The constructor first creates the designer
 * controls, then replaces the placeholder tab with provider tabs. Each tab's Tag holds a
 * CloudType, and SelectedType uses that tag to pick a tab, so it only has an effect once the
 * constructor has run. When Product.Resources.OnlyS3AndAzure is set, only the S3, Azure and
 * file-system tabs are built and the S3 and Azure tabs get different titles. The close button
 * returns DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Base;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Dialogs
{
    /// <summary>
    /// Modal-style account manager with fixed minimize/maximize boxes, no taskbar entry and a
    /// visible size grip. Its content is rebuilt in code rather than taken from the designer
    /// layout.
    /// </summary>
    public class StorageAccounts : Form
    {
        /// <summary>
        /// Designer component container; Dispose releases it only when it is non-null.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Holds the provider tabs built by InitColors. It is protected, so derived dialogs can
        /// reach it.
        /// </summary>
        protected TabControl TabControl;
        /// <summary>
        /// Designer placeholder page. InitColors clears it from TabControl, so it is never shown
        /// and never met by SelectedType.
        /// </summary>
        protected TabPage TabPage;
        private Button btnClose;

        /// <summary>
        /// Write-only. It scans pages in display order and selects the first whose Tag equals the
        /// value. If no page matches, the current selection stays unchanged. For example,
        /// CloudType.GOOGLE has no page when OnlyS3AndAzure is set.
        /// </summary>
        public CloudType SelectedType
        {
            set
            {
                CloudType type;
                foreach (TabPage tabPage in TabControl.TabPages)
                {
                    // Unboxing Tag to CloudType would throw for a page with a null or
                    // non-CloudType tag. Every page left after InitColors carries one.
                    type = (CloudType)tabPage.Tag;
                    if (type == value)
                    {
                        // Stops at the first match; duplicate tags never occur because each
                        // CloudType is assigned to one page.
                        TabControl.SelectTab(tabPage);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: InitColors reads and clears TabControl, which exists only after
        /// InitializeComponent has created it.
        /// </summary>
        public StorageAccounts()
        {
            InitializeComponent();
            InitColors();
        }

        /// <summary>
        /// Adds pages in a fixed sequence, which is also the visible tab order. Every page follows
        /// the same steps: create a titled page, tag it with its CloudType, add a SettingsTab for
        /// the connection class, dock it to fill, load accounts, and append the page.
        /// </summary>
        private void InitColors()
        {
            // The form icon comes from the shared WindowIcon helper rather than from the designer
            // resources.
            Icon = WindowIcon.Get();

            // Removes the untagged designer placeholder so the unboxing cast in SelectedType is
            // safe for every remaining page.
            TabControl.TabPages.Clear();
            // The S3 tab title depends on the product flag.
            var containerS3 = new TabPage(Product.Resources.OnlyS3AndAzure ? Resources.strS3Accounts : Resources.strAmazon);
            containerS3.Tag = CloudType.AMAZON_S3;
            // The restricted product uses the generic SettingsTab for S3; otherwise the
            // S3-specific S3SettingsTab is used. Both take the S3Connection type.
            var s3Tab = Product.Resources.OnlyS3AndAzure ? new SettingsTab(typeof(S3Connection)) : new S3SettingsTab(typeof(S3Connection));
            containerS3.Controls.Add(s3Tab);
            // Docking after the control is added to the page makes it fill the page's client area.
            s3Tab.Dock = DockStyle.Fill;
            // Passes the whole shared account collection from EngineSettings.Instance together
            // with the connection class this tab handles.
            s3Tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(S3Connection));            
            TabControl.TabPages.Add(containerS3);

            // Like the S3 tab, the Azure tab title depends on OnlyS3AndAzure.
            var containerAzure = new TabPage(Product.Resources.OnlyS3AndAzure ? Resources.strOrigonAccounts : Resources.strAzureAccounts);
            containerAzure.Tag = CloudType.AZURE;
            var azureTab = new SettingsTab(typeof(AzureConnection));
            containerAzure.Controls.Add(azureTab);
            azureTab.Dock = DockStyle.Fill;
            azureTab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(AzureConnection));            
            TabControl.TabPages.Add(containerAzure);

            // The file-system tab is built in both product modes, so the restricted build always
            // ends up with exactly three tabs.
            var containerFs = new TabPage(Resources.strFileSystemAccounts);
            containerFs.Tag = CloudType.FILE_SYSTEM;
            var fsTab = new SettingsTab(typeof(FileSystemConnection));
            containerFs.Controls.Add(fsTab);
            fsTab.Dock = DockStyle.Fill;
            fsTab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(FileSystemConnection));            
            TabControl.TabPages.Add(containerFs);

            // The restricted product stops here. Every later provider tab exists only in the full
            // product.
            if (Product.Resources.OnlyS3AndAzure)
            {
                return;
            }

            // From here on each block repeats the same generic SettingsTab pattern, differing only
            // in the title resource, CloudType tag and connection class.
            var containerGoogle= new TabPage(Resources.strGoogleAccounts);
            containerGoogle.Tag = CloudType.GOOGLE;
            var googleTab = new SettingsTab(typeof(GoogleConnection));
            containerGoogle.Controls.Add(googleTab);
            googleTab.Dock = DockStyle.Fill;
            googleTab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(GoogleConnection));
            TabControl.TabPages.Add(containerGoogle);

            var containerScality = new TabPage(Resources.strScalityAccounts);
            containerScality.Tag = CloudType.SCALITY;
            var containerScality__tab = new SettingsTab(typeof(ScalityConnection));
            containerScality.Controls.Add(containerScality__tab);
            containerScality__tab.Dock = DockStyle.Fill;
            containerScality__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(ScalityConnection));
            TabControl.TabPages.Add(containerScality);

            var containerDunkel= new TabPage(Resources.strDunkelAccounts);
            containerDunkel.Tag = CloudType.DUNKEL_CLOUD;
            var containerDunkel__tab = new SettingsTab(typeof(DunkelConnection));
            containerDunkel.Controls.Add(containerDunkel__tab);
            containerDunkel__tab.Dock = DockStyle.Fill;
            containerDunkel__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(DunkelConnection));
            TabControl.TabPages.Add(containerDunkel);

            var containerTiscali= new TabPage(Resources.strTiscaliAccounts);
            containerTiscali.Tag = CloudType.TISCALI;
            var containerTiscali__tab = new SettingsTab(typeof(TiscaliConnection));
            containerTiscali.Controls.Add(containerTiscali__tab);
            containerTiscali__tab.Dock = DockStyle.Fill;
            containerTiscali__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(TiscaliConnection));
            TabControl.TabPages.Add(containerTiscali);

            var containerHostEurope= new TabPage( Resources.strHostEuropeAccounts);
            containerHostEurope.Tag = CloudType.HOST_EUROPE;
            var containerHostEurope__tab = new SettingsTab(typeof(HostEuropeConnection));
            containerHostEurope.Controls.Add(containerHostEurope__tab);
            containerHostEurope__tab.Dock = DockStyle.Fill;
            containerHostEurope__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(HostEuropeConnection));
            TabControl.TabPages.Add(containerHostEurope);

            var containerDreamObjects = new TabPage(Resources.strDreamObjectsAccounts);
            containerDreamObjects.Tag = CloudType.DREAM_OBJECTS;
            var containerDreamObjects__tab = new SettingsTab(typeof(DreamObjectsConnection));
            containerDreamObjects.Controls.Add(containerDreamObjects__tab);
            containerDreamObjects__tab.Dock = DockStyle.Fill;
            containerDreamObjects__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(DreamObjectsConnection));
            TabControl.TabPages.Add(containerDreamObjects);

            var containerSeeWeb= new TabPage(Resources.strSeewebAccounts);
            containerSeeWeb.Tag = CloudType.SEEWEB;
            var containerSeeWeb__tab = new SettingsTab(typeof(SeewebConnection));
            containerSeeWeb.Controls.Add(containerSeeWeb__tab);
            containerSeeWeb__tab.Dock = DockStyle.Fill;
            containerSeeWeb__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(SeewebConnection));
            TabControl.TabPages.Add(containerSeeWeb);

            var containerConnectria= new TabPage(Resources.strConnectriaAccounts);
            containerConnectria.Tag = CloudType.CONNECTRIA;
            var containerConnectria__tab = new SettingsTab(typeof(ConnectriaConnection));
            containerConnectria.Controls.Add(containerConnectria__tab);
            containerConnectria__tab.Dock = DockStyle.Fill;
            containerConnectria__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(ConnectriaConnection));
            TabControl.TabPages.Add(containerConnectria);

            var containerHaylix= new TabPage( Resources.strHaylixAccounts);
            containerHaylix.Tag = CloudType.HAYLIX;
            var containerHaylix__tab = new SettingsTab(typeof(HaylixConnection));
            containerHaylix.Controls.Add(containerHaylix__tab);
            containerHaylix__tab.Dock = DockStyle.Fill;
            containerHaylix__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(HaylixConnection));
            TabControl.TabPages.Add(containerHaylix);

            var containerGreenQloud= new TabPage(Resources.strGreenQloudAccounts);
            containerGreenQloud.Tag = CloudType.GREENQLOUD;
            var containerGreenQloud__tab = new SettingsTab(typeof(GreenQloudConnection));
            containerGreenQloud.Controls.Add(containerGreenQloud__tab);
            containerGreenQloud__tab.Dock = DockStyle.Fill;
            containerGreenQloud__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(GreenQloudConnection));
            TabControl.TabPages.Add(containerGreenQloud);

            var containerWalrus= new TabPage( Resources.strWalrusAccounts);
            containerWalrus.Tag = CloudType.EUCALYPTUS_WALRUS;
            var containerWalrus__tab = new SettingsTab(typeof(WalrusConnection));
            containerWalrus.Controls.Add(containerWalrus__tab);
            containerWalrus__tab.Dock = DockStyle.Fill;
            containerWalrus__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(WalrusConnection));
            TabControl.TabPages.Add(containerWalrus);

            var containerGlacier = new TabPage(Resources.strGlacierAccounts);
            containerGlacier.Tag = CloudType.GLACIER;
            var containerGlacier__tab = new SettingsTab(typeof(GlacierConnection));
            containerGlacier.Controls.Add(containerGlacier__tab);
            containerGlacier__tab.Dock = DockStyle.Fill;
            containerGlacier__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(GlacierConnection));
            TabControl.TabPages.Add(containerGlacier);

            var containerCloudian = new TabPage(Resources.strCloudianAccounts);
            containerCloudian.Tag = CloudType.CLOUDIAN;
            var containerCloudian__tab = new SettingsTab(typeof(CloudianConnection));
            containerCloudian.Controls.Add(containerCloudian__tab);
            containerCloudian__tab.Dock = DockStyle.Fill;
            containerCloudian__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(CloudianConnection));
            TabControl.TabPages.Add(containerCloudian);

            var containerConstant = new TabPage(Resources.strConstantAccounts);
            containerConstant.Tag = CloudType.CONSTANT;
            var containerConstant__tab = new SettingsTab(typeof(ConstantConnection));
            containerConstant.Controls.Add(containerConstant__tab);
            containerConstant__tab.Dock = DockStyle.Fill;
            containerConstant__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(ConstantConnection));
            TabControl.TabPages.Add(containerConstant);

            // The tag is CloudType.CLOUDIT, while the control and account loading use
            // ArubaCloudConnection. SelectedType matches only on the tag.
            var containerCldidt = new TabPage(Resources.strCloudItAccounts);
            containerCldidt.Tag = CloudType.CLOUDIT;
            var containerCldidt__tab = new SettingsTab(typeof(ArubaCloudConnection));
            containerCldidt.Controls.Add(containerCldidt__tab);
            containerCldidt__tab.Dock = DockStyle.Fill;
            containerCldidt__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(ArubaCloudConnection));
            TabControl.TabPages.Add(containerCldidt);

            var containerMezeo = new TabPage(Resources.strMezeoAccounts);
            containerMezeo.Tag = CloudType.MEZEO;
            var containerMezeo__tab = new SettingsTab(typeof(MezeoConnection));
            containerMezeo.Controls.Add(containerMezeo__tab);
            containerMezeo__tab.Dock = DockStyle.Fill;
            containerMezeo__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(MezeoConnection));
            TabControl.TabPages.Add(containerMezeo);

            var containerOpenStack = new TabPage(Resources.strOpenStackAccounts);
            containerOpenStack.Tag = CloudType.OPEN_STACK;
            var containerOpenStack__tab = new SettingsTab(typeof(OpenStackConnection));
            containerOpenStack.Controls.Add(containerOpenStack__tab);
            containerOpenStack__tab.Dock = DockStyle.Fill;
            containerOpenStack__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(OpenStackConnection));
            TabControl.TabPages.Add(containerOpenStack);

            var containerRackspace = new TabPage( Resources.strRackspaceAccounts);
            // This tag and the next two use mixed-case CloudType members (Rackspace, Clodo,
            // HP_Cloud); they are distinct values like the others.
            containerRackspace.Tag = CloudType.Rackspace;
            var containerRackspace__tab = new SettingsTab(typeof(RackspaceConnection));
            containerRackspace.Controls.Add(containerRackspace__tab);
            containerRackspace__tab.Dock = DockStyle.Fill;
            containerRackspace__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(RackspaceConnection));
            TabControl.TabPages.Add(containerRackspace);

            var containerClodo = new TabPage( Resources.strClodoAccounts);
            containerClodo.Tag = CloudType.Clodo;
            var containerClodo__tab = new SettingsTab(typeof(ClodoConnection));
            containerClodo.Controls.Add(containerClodo__tab);
            containerClodo__tab.Dock = DockStyle.Fill;
            containerClodo__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(ClodoConnection));
            TabControl.TabPages.Add(containerClodo);

            var containerHpCloud = new TabPage( Resources.strHPCloudAccounts);
            containerHpCloud.Tag = CloudType.HP_Cloud;
            var containerHpCloud__tab = new SettingsTab(typeof(HPCloudConnection));
            containerHpCloud.Controls.Add(containerHpCloud__tab);
            containerHpCloud__tab.Dock = DockStyle.Fill;
            containerHpCloud__tab.AddEnumeratedItems(EngineSettings.Instance.Accounts, typeof(HPCloudConnection));
            // The HP Cloud page is the last one added, so it is the rightmost tab.
            TabControl.TabPages.Add(containerHpCloud);
        }

        /// <summary>
        /// Standard form disposal. The components container is released only when disposing is
        /// requested and it exists. Base disposal then releases the controls, including the
        /// dynamically added tabs and their SettingsTab children.
        /// </summary>
        protected override void Dispose(bool b)
        {
            if (b && components != null)
            {
                components.Dispose();
            }
            base.Dispose(b);
        }

        /// <summary>
        /// Designer-generated setup. Sizes, positions and texts come from the form's resource file
        /// via ApplyResources. The close button's DialogResult is Cancel and it is also the form's
        /// CancelButton, so clicking it or pressing Escape closes the dialog with Cancel.
        /// KeyPreview lets the form see key events before its child controls. Layout is suspended
        /// while controls are added and resumed without forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(StorageAccounts));
            TabControl = new TabControl();
            TabPage = new TabPage();
            btnClose = new Button();
            TabControl.SuspendLayout();
            SuspendLayout();
            // 
            // TabControl
            // 
            resources.ApplyResources(TabControl, "TabControl");
            TabControl.Controls.Add(TabPage);
            TabControl.Multiline = true;
            TabControl.Name = "TabControl";
            TabControl.SelectedIndex = 0;
            // 
            // TabPage
            // 
            resources.ApplyResources(TabPage, "TabPage");
            TabPage.Name = "TabPage";
            TabPage.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            resources.ApplyResources(btnClose, "btnClose");
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Name = "btnClose";
            btnClose.UseVisualStyleBackColor = true;
            // 
            // StorageAccounts
            // 
            CancelButton = btnClose;
            resources.ApplyResources(this, "$this");
            Controls.Add(btnClose);
            Controls.Add(TabControl);
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "StorageAccounts";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Show;
            TabControl.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
