using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Console.Controls.TabControl;
using LocalStrings;
using Microsoft.HomeServer.Controls;
using ControlEventArgs = SelectedTabChangedEventArgs;

namespace CalneLix
{
    public class CloudControl : UserControl
    {
        private readonly ConsoleToolBar topBar;

        private readonly ConsoleToolBarButton btnBackup;
        private readonly ConsoleToolBarButton btnRestore;
        private readonly ConsoleToolBarButton btnPlans;
        private readonly ConsoleToolBarButton btnRestorePlans;
        private readonly ConsoleToolBarButton btnStorage;
        private readonly ConsoleToolBarButton btnHistory;
        private readonly ConsoleToolBarButton btnRefresh;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public CloudControl()
        {
            InitializeComponent();

            mainControl.SelectTab(MainControlTab.Welcome);
            AppInfo.SetApplicationName();

            topBar = new ConsoleToolBar();

            btnBackup = new ConsoleToolBarButton(Properties.Resources.strBackupWizard);
            btnBackup.Image = Properties.Resources.createPlan;
            btnBackup.Click += btnBackup_Click;
            topBar.Items.Add(btnBackup);

            btnRestore = new ConsoleToolBarButton(Properties.Resources.strRestoreWizard);
            btnRestore.Image = Properties.Resources.restore;
            btnRestore.Click += btnRestore_Click;
            topBar.Items.Add(btnRestore);

            btnPlans = new ConsoleToolBarButton(Properties.Resources.strBackupPlans);
            btnPlans.Image = Properties.Resources.plan;
            btnPlans.Tag = MainControlTab.Backups;
            btnPlans.Click += GoTo_Click;
            topBar.Items.Add(btnPlans);

            btnRestorePlans = new ConsoleToolBarButton(Properties.Resources.strRestorePlans);
            btnRestorePlans.Image = Properties.Resources.plan;
            btnRestorePlans.Tag = MainControlTab.RestorePlans;
            btnRestorePlans.Click += GoTo_Click;
            topBar.Items.Add(btnRestorePlans);

            btnStorage = new ConsoleToolBarButton(Properties.Resources.strBackupStorage);
            btnStorage.Image = Properties.Resources.folder;
            btnStorage.Tag = MainControlTab.Storage;
            btnStorage.Click += GoTo_Click;
            topBar.Items.Add(btnStorage);

            btnHistory = new ConsoleToolBarButton(Properties.Resources.strHistory);
            btnHistory.Image = Properties.Resources.history;
            btnHistory.Tag = MainControlTab.History;
            btnHistory.Click += GoTo_Click;
            topBar.Items.Add(btnHistory);

            btnRefresh = new ConsoleToolBarButton();
            btnRefresh.Image = Properties.Resources.refresh;
            btnRefresh.Click += btnRefresh_Click;
            topBar.Items.Add(btnRefresh);

            this.Controls.Add(topBar);
            topBar.Parent = this;
            topBar.Dock = DockStyle.Top;

            AccountManager.SetMainControl(mainControl);
            mainControl.StateChanged += mainControl_StateChanged;
            mainControl.AddOnlineLinkClicked(mainControl_OnlineLinkClicked);
        }

        public void ReloadContent()
        {
            mainControl.Init();
        }

        void mainControl_StateChanged(object sender, ControlEventArgs e)
        {
        }

        #region Events

        private event EventHandler<OnlineLinkEventArgs> OnlineLinkClicked;

        public void AddOnlineLinkClicked(EventHandler<OnlineLinkEventArgs> handler)
        {
            OnlineLinkClicked += handler;
        }

        public void RemoveOnlineLinkClicked(EventHandler<OnlineLinkEventArgs> handler)
        {
            OnlineLinkClicked -= handler;
        }

        private void mainControl_OnlineLinkClicked(object sender, OnlineLinkEventArgs e)
        {
            if (OnlineLinkClicked != null)
            {
                OnlineLinkClicked(this, e);
            }
        }

        #endregion

        void btnBackup_Click(object sender, EventArgs e)
        {
            mainControl.SelectTab(MainControlTab.Welcome);
            AccountManager.StartBackupWizard();
        }

        void btnRestore_Click(object sender, EventArgs e)
        {
            mainControl.SelectTab(MainControlTab.Welcome);
            AccountManager.StartRestoreWizard(mainControl.GetSelectedPlan(false));
        }

        void GoTo_Click(object sender, EventArgs e)
        {
            mainControl.SelectTab((MainControlTab)((ConsoleToolBarButton)sender).Tag);
        }

        void btnRefresh_Click(object sender, EventArgs e)
        {
            mainControl.RefreshPage();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.mainControl = new MainProxyControl();
            this.SuspendLayout();
            // 
            // mainControl
            // 
            this.mainControl.BackColor = Color.FromArgb(127, 157, 185);
            this.mainControl.Location = new Point(0, 32);
            this.mainControl.Name = Strings.Text4();
            this.mainControl.Padding = new Padding(1, 1, 1, 1);
            this.mainControl.Size = new Size(982, 534);
            this.mainControl.TabIndex = 0;
            // 
            // CloudControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.mainControl);
            this.Name = Strings.Text5();
            this.Size = new Size(982, 566);
            this.ResumeLayout(false);

        }

        #endregion

        public MainProxyControl mainControl;
    }
}
