using System;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Console.Controls.TabControl;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Dialogs.Account;
using TorbeRo.Backup.Console.Dialogs.ImportSettings;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console
{
    /// <summary>
    /// Main window of the console (Launcher.RunMainForm): the tab strip (AdvancedTabControl) over
    /// the page host (MainControl, registered with ConsoleActions.SetMainControlView), a menu for
    /// the dialogs nothing else opens (options, storage accounts, import/export of settings,
    /// diagnostics, about, registration, activation, update check) and the tray icon.
    /// </summary>
    public class ConsoleForm : Form
    {
        private readonly MenuStrip menu;
        private readonly AdvancedTabControl tabControl;
        private readonly MainControl mainControl;
        private readonly NotifyIcon trayIcon;
        private readonly ToolStripMenuItem mnuNewVersion;
        private readonly NewVersion newVersion;
        private bool m_syncingTabs;

        /// <summary>Raised by the "go premium" menu item; NewVersion opens the pricing page.</summary>
        public event EventHandler OnGoPremiumClick;

        /// <summary>Whether the product is registered (NewVersion adds the user to the pricing link).</summary>
        public bool isRegistered;

        public ConsoleForm()
        {
            Name = "ConsoleForm";
            Text = ConsoleActions.ProductTitle();
            Icon = ConsoleActions.AppIcon();
            ClientSize = new Size(900, 620);
            StartPosition = FormStartPosition.CenterScreen;
            isRegistered = EditionInfo.IsRegistered();

            mainControl = new MainControl();
            mainControl.Name = "mainControl";
            mainControl.Dock = DockStyle.Fill;
            ConsoleActions.SetMainControlView(mainControl);

            tabControl = new AdvancedTabControl();
            tabControl.Name = "tabControl";
            tabControl.Dock = DockStyle.Top;
            tabControl.Height = 40;

            menu = new MenuStrip();
            menu.Name = "menu";
            ToolStripMenuItem mnuFile = new ToolStripMenuItem("mnuFile");
            mnuFile.DropDownItems.Add(NewItem("mnuOptions", delegate { using (Options dlg = new Options()) dlg.ShowDialog(this); }));
            mnuFile.DropDownItems.Add(NewItem("mnuStorageAccounts", delegate { using (StorageAccounts dlg = new StorageAccounts()) dlg.ShowDialog(this); }));
            mnuFile.DropDownItems.Add(new ToolStripSeparator());
            mnuFile.DropDownItems.Add(NewItem("mnuImportSettings", delegate { using (ImportForm dlg = new ImportForm()) dlg.ShowDialog(this); }));
            mnuFile.DropDownItems.Add(NewItem("mnuExportSettings", delegate { using (ExportForm dlg = new ExportForm()) dlg.ShowDialog(this); }));
            mnuFile.DropDownItems.Add(new ToolStripSeparator());
            mnuFile.DropDownItems.Add(NewItem("mnuExit", delegate { Close(); }));
            ToolStripMenuItem mnuTools = new ToolStripMenuItem("mnuTools");
            mnuTools.DropDownItems.Add(NewItem("mnuRefresh", delegate { mainControl.RefreshCurrentPage(); }));
            mnuTools.DropDownItems.Add(NewItem("mnuDiagnostic", delegate { Diagnostic.OpenFor(this); }));
            ToolStripMenuItem mnuHelp = new ToolStripMenuItem("mnuHelp");
            mnuHelp.DropDownItems.Add(NewItem("mnuOnlineHelp", delegate { mainControl.OpenOnlineHelp(); }));
            mnuHelp.DropDownItems.Add(NewItem("mnuCheckForUpdates", delegate { newVersion.CheckForUpdates(false); }));
            mnuHelp.DropDownItems.Add(NewItem("mnuRegister", delegate { using (RegisterProduct dlg = new RegisterProduct()) dlg.ShowDialog(this); }));
            mnuHelp.DropDownItems.Add(NewItem("mnuActivation", delegate { using (Activation dlg = new Activation()) dlg.ShowDialog(this); }));
            mnuHelp.DropDownItems.Add(NewItem("mnuGoPremium", delegate { if (OnGoPremiumClick != null) OnGoPremiumClick(this, EventArgs.Empty); }));
            mnuHelp.DropDownItems.Add(new ToolStripSeparator());
            mnuHelp.DropDownItems.Add(NewItem("mnuAbout", delegate { using (About dlg = new About()) dlg.ShowDialog(this); }));
            mnuNewVersion = new ToolStripMenuItem("mnuNewVersion");
            mnuNewVersion.Visible = false;
            mnuNewVersion.Click += delegate { newVersion.CheckForUpdates(false); };
            menu.Items.AddRange(new ToolStripItem[] { mnuFile, mnuTools, mnuHelp, mnuNewVersion });

            // Fill first, then the top-docked controls, so the page host takes the rest.
            Controls.Add(mainControl);
            Controls.Add(tabControl);
            Controls.Add(menu);
            MainMenuStrip = menu;

            tabControl.SelectedTabChanged += new EventHandler(tabControl_SelectedTabChanged);
            mainControl.AddSelectedTabChangedHandler(new EventHandler<SelectedTabChangedEventArgs>(mainControl_SelectedTabChanged));

            trayIcon = new NotifyIcon();
            trayIcon.Icon = Icon;
            trayIcon.Text = TrayText(ConsoleActions.BuildTrayText(true));
            trayIcon.Visible = true;
            trayIcon.DoubleClick += delegate { Show(); WindowState = FormWindowState.Normal; Activate(); };
            ConsoleActions.SyncStateChanged += new EventHandler(ConsoleActions_SyncStateChanged);

            newVersion = new NewVersion(this);
        }

        private static ToolStripMenuItem NewItem(string name, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(name);
            item.Name = name;
            item.Click += click;
            return item;
        }

        /// <summary>NotifyIcon.Text takes at most 63 characters.</summary>
        private static string TrayText(string text)
        {
            if (text == null)
                return string.Empty;
            return text.Length > 63 ? text.Substring(0, 63) : text;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            mainControl.SelectTab(MainControlTab.Welcome);
            newVersion.CheckForUpdates(true);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            ConsoleActions.SyncStateChanged -= new EventHandler(ConsoleActions_SyncStateChanged);
            trayIcon.Visible = false;
            trayIcon.Dispose();
            base.OnFormClosed(e);
        }

        /// <summary>Text of the menu item that announces a newer version (NewVersion).</summary>
        public void SetupNewVersionInfo(string ver)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate { SetupNewVersionInfo(ver); }));
                return;
            }
            mnuNewVersion.Text = "mnuNewVersion " + ver;
        }

        /// <summary>Shows or hides the menu item that announces a newer version.</summary>
        public bool BlinkingIconVisible
        {
            get { return mnuNewVersion.Visible; }
            set { mnuNewVersion.Visible = value; }
        }

        private void tabControl_SelectedTabChanged(object sender, EventArgs e)
        {
            if (m_syncingTabs)
                return;
            mainControl.SelectTab(tabControl.SelectedTab);
        }

        private void mainControl_SelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
        {
            m_syncingTabs = true;
            try
            {
                tabControl.SelectTab(e.GetSelectedTab());
            }
            finally
            {
                m_syncingTabs = false;
            }
        }

        private void ConsoleActions_SyncStateChanged(object sender, EventArgs e)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(ConsoleActions_SyncStateChanged), sender, e);
                return;
            }
            trayIcon.Text = TrayText(ConsoleActions.BuildTrayText(true));
        }
    }
}
