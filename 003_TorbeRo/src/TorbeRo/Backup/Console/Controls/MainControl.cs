/*
 * MainControl is the console's main area: it holds one page at a time in leftPanel and swaps pages
 * as tabs are selected. Outside the designer, the constructor creates the welcome, backup, restore
 * and storage pages up front, and it subscribes to account additions so the welcome page can be
 * reloaded. The history page is created lazily on first selection. SelectTab shows the matching
 * page through ShowTabPage, then raises SelectedTabChanged only when the tab actually differs. The
 * Load events of every page and of the control itself all go to OnMainLoaded, which signals the
 * engine that the UI no longer needs to be waited for.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TorbeRo.Base;
using TorbeRo.Backup.Engine;

using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Controls.Pages;
using TorbeRo.Backup.Console.Controls.TabControl;
using System.ComponentModel;
using EngineSettingsGlobals = TorbeRo.Backup.Engine.EngineSettings;

namespace TorbeRo.Backup.Console.Controls
{
    public class MainControl : UserControl
    {
        /// <summary>
        /// Records the last tab passed to SelectTab, and RefreshCurrentPage picks the page to run
        /// from it.
        /// </summary>
        protected MainControlTab m_selectedTab;

        public BackupPlansPage backupPlansPage;
        public RestorePlansPage restorePlansPage;
        public VersionControl versionControlPage;
        public HistoryControl historyPage;
        public WelcomeProxyPage welcomePage;

        /// <summary>
        /// Kept private and exposed only through the Add and Remove methods below.
        /// </summary>
        private event EventHandler<SelectedTabChangedEventArgs> selectedTabChanged;

        private IContainer components;
        protected Panel leftPanel;

        public void AddSelectedTabChangedHandler( EventHandler<SelectedTabChangedEventArgs> handler )
        {
            selectedTabChanged += handler;
        }

        public void RemoveSelectedTabChangedHandler( EventHandler<SelectedTabChangedEventArgs> handler )
        {
            selectedTabChanged -= handler;
        }

        public MainControl()
        {
            InitializeComponent();

            // In the designer none of the engine wiring runs, so all page fields stay null there.
            if ( System.ComponentModel.LicenseManager.CurrentContext.UsageMode != LicenseUsageMode.Designtime )
            {
                EngineSettingsGlobals.AccountAdded += new EventHandler( EngineSettings_AccountAdded );

                // The flag is true when no account exists yet, which makes the proxy start on the
                // welcome content instead of the overview.
                welcomePage = new WelcomeProxyPage( EngineSettingsGlobals.Instance.Accounts.Count == 0 );
                welcomePage.AddProceedListener( new EventHandler( welcomePage_Proceed ) );
                // The first of these Load events to fire, or the control's own Load, ends the
                // engine's UI-initialization wait.
                welcomePage.Load += new EventHandler( OnMainLoaded );

                backupPlansPage = new BackupPlansPage();
                backupPlansPage.Load += new EventHandler( OnMainLoaded );

                restorePlansPage = new RestorePlansPage();
                restorePlansPage.Load += new EventHandler( OnMainLoaded );

                versionControlPage = new VersionControl();
                versionControlPage.Load += new EventHandler( OnMainLoaded );

                // The history page is built on its first selection in SelectTab.
                historyPage = null;
            }
        }

        public void OpenOnlineHelp()
        {
            OpenUrl( EngineSettingsGlobals.OnlineHelpUrl );
        }

        public virtual void OpenUrl(string url)
        {
            LinkOpener.Open( url );
        }

        void ShowTabPage( Control control )
        {
            try
            {
                // The swap happens only when the panel is empty or holds a different page, so
                // reselecting the shown page leaves it and its focus untouched.
                if ( leftPanel.Controls.Count == 0 || ReferenceEquals( leftPanel.Controls[0], control ) == false )
                {
                    leftPanel.SuspendLayout();
                    // Clear detaches the previous page without disposing it, so each page object
                    // is kept and reused on later selections.
                    leftPanel.Controls.Clear();
                    leftPanel.Controls.Add( control );
                    control.Dock = DockStyle.Fill;
                    leftPanel.ResumeLayout();
                    leftPanel.Focus();

                    control.Focus();
                }
            }
            catch ( Exception exc )
            {
                Log.ErrorWithException( Resources.strErrorDisplayTabPage, exc );
            }
        }

        public MainControlTab SelectedTab
        {
            get { return m_selectedTab; }
        }

        public virtual void SelectTab( MainControlTab tab )
        {
            // Any value without its own case, including Welcome, shows the welcome page.
            switch ( tab )
            {
                case MainControlTab.BackupPlans:
                    ShowTabPage( backupPlansPage );
                    break;
                case MainControlTab.RestorePlans:
                    ShowTabPage( restorePlansPage );
                    break;
                case MainControlTab.Storage:
                    ShowTabPage( versionControlPage );
                    break;
                case MainControlTab.History:
                    if ( historyPage == null )
                        historyPage = new HistoryControl();
                    ShowTabPage( historyPage );
                    break;
                default:
                    ShowTabPage( welcomePage );
                    break;
            }

            // For example, selecting History twice creates and shows the page on the first call
            // and raises the event then, while the second call reuses the page and raises nothing.
            if ( m_selectedTab != tab )
            {
                m_selectedTab = tab;
                OnSelectedTabChanged( tab );
            }
        }

        protected void OnSelectedTabChanged( MainControlTab newTab )
        {
            if ( selectedTabChanged != null )
                selectedTabChanged( this, new SelectedTabChangedEventArgs( newTab ) );
        }

        public void RefreshCurrentPage()
        {
            // Each branch calls Run on the page for the recorded tab.
            if ( m_selectedTab == MainControlTab.Welcome )
                welcomePage.Run();
            else if ( m_selectedTab == MainControlTab.BackupPlans )
                backupPlansPage.Run();
            else if ( m_selectedTab == MainControlTab.RestorePlans )
                restorePlansPage.Run();
            else if ( m_selectedTab == MainControlTab.Storage )
                versionControlPage.Run();
            else if ( m_selectedTab == MainControlTab.History )
                historyPage.Run();
        }

        public void ReloadVersionControl()
        {
            versionControlPage.RefreshAll( null );
        }


        void EngineSettings_AccountAdded( object sender, EventArgs e )
        {
            // Reload moves the welcome proxy from welcome content to the overview once at least
            // one account exists.
            if ( EngineSettingsGlobals.Instance.Accounts.Count > 0 )
                welcomePage.Reload();
        }

        /// <summary>
        /// The overview's online-help link reaches here through the proxy's Proceed event.
        /// </summary>
        void welcomePage_Proceed( object sender, EventArgs e )
        {
            OpenOnlineHelp();
        }


        public virtual void SetParentEnabled( bool isEnabled )
        {
            // Goes through ConsoleActions.MainControlView() instead of this control, and does
            // nothing when that view has no parent.
            if ( ConsoleActions.MainControlView().Parent == null )
                return;

            ConsoleActions.MainControlView().Parent.Enabled = isEnabled;
        }


        /// <summary>
        /// These members re-expose the Control threading members and the owner window as virtual
        /// members that delegate to the base implementations.
        /// </summary>
        public virtual bool InvokeRequired
        {
            get
            {
                return base.InvokeRequired;
            }
        }


        public virtual object InvokeOnUi(Delegate method)
        {
            return base.Invoke(method);
        }


        public virtual object Invoke( Delegate method, params object[] args)
        {
            return base.Invoke(method, args);
        }


        public virtual IWin32Window Owner
        {
            get
            {
                return this;
            }
        }


        protected void OnMainLoaded( object sender, EventArgs e )
        {
            // Later Load events return here once the engine reports the UI as initialized.
            if (EngineSettingsGlobals.IsUIInitialized())
                return;

            try
            {
                EngineSettingsGlobals.UIInitWaitNoMoreRequired();
            }
            catch ( Exception exc )
            {
                // A failed signal is logged and swallowed so that page loading continues.
                Log.ErrorWithException( Resources.strFailedToWaitAppInit, exc );
            }
        }


        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
                components.Dispose();

            base.Dispose( disposing );
        }


        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager( typeof( MainControl ) );
            leftPanel = new Panel();
            this.SuspendLayout();

            leftPanel.BackColor = Color.White;
            resources.ApplyResources( leftPanel, "leftPanel" );
            leftPanel.Name = "leftPanel";

            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb( 171, 171, 171 );
            this.Controls.Add( leftPanel );
            this.Name = "MainControl";
            this.Load += new EventHandler( OnMainLoaded );
            this.ResumeLayout( false );
        }
    }
}

/// <summary>
/// Carries the newly selected tab to SelectedTabChanged handlers, and the tab is fixed at
/// construction because its setter is private.
/// </summary>
public class SelectedTabChangedEventArgs : EventArgs
{
    private MainControlTab selectedTab;

    public MainControlTab GetSelectedTab()
    {
        return selectedTab;
    }

    private void SetSelectedTab( MainControlTab tab )
    {
        selectedTab = tab;
    }

    public SelectedTabChangedEventArgs( MainControlTab tab )
    {
        SetSelectedTab( tab );
    }
}
