/*
 * WelcomeProxyPage hosts either welcome content or an overview page in one panel. The welcome
 * content is the SQL variant when that feature is available. The constructor flag picks the
 * starting content, and Reload switches from welcome to overview only. The overview's online-help
 * link is re-raised as Proceed, and Run forwards to the hosted page when it supports IRunnable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TorbeRo.Base;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Controls.Pages
{
    public class WelcomeProxyPage : UserControl, IRunnable
    {
        bool isWelcomeShown = false;

        private Panel panelContainer;
        internal UserControl currentPage;

        public WelcomeProxyPage( bool isWelcome )
        {
            InitializeComponent();

            Switch( isWelcome );
        }


        public void Reload()
        {
            // Only the welcome-to-overview direction exists: once the overview is shown the flag
            // is false and further calls do nothing.
            if ( isWelcomeShown )
                Switch( false );
        }


        void Switch( bool isWelcome )
        {
            if ( isWelcome )
            {
                if ( FeatureFlags.IsSQLAvailable() )
                    currentPage = new WelcomeSQLPage();
                else
                    currentPage = new WelcomePage();
            }
            else
            {
                // Each switch to the overview builds a new OverviewPage and subscribes to its help
                // link.
                currentPage = new OverviewPage();
                (currentPage as OverviewPage).AddOnlineHelpLinkClicked( new System.EventHandler( OverviewPage_OnlineHelpLinkClicked ) );
            }

            panelContainer.SuspendLayout();

            // Clear detaches the previous page without disposing it.
            panelContainer.Controls.Clear();
            panelContainer.Controls.Add( currentPage );
            currentPage.Dock = DockStyle.Fill;

            panelContainer.ResumeLayout();

            // The flag is updated after the swap and is read by Reload.
            isWelcomeShown = isWelcome;
        }


        private event EventHandler Proceed;

        public void AddProceedListener( EventHandler handler )
        {
            Proceed += handler;
        }

        public void RemoveProceedListener( EventHandler handler )
        {
            Proceed -= handler;
        }

        void OverviewPage_OnlineHelpLinkClicked( object sender, EventArgs e )
        {
            if ( Proceed != null )
                Proceed( this, EventArgs.Empty );
        }


        #region IRunnable Members

        public void Run()
        {
            // A hosted page that does not implement IRunnable is left alone.
            if ( currentPage is IRunnable )
                ( currentPage as IRunnable ).Run();
        }

        #endregion


        private void InitializeComponent()
        {
            panelContainer = new Panel();
            this.SuspendLayout();

            panelContainer.Dock = DockStyle.Fill;
            panelContainer.Location = new Point( 0, 0 );
            panelContainer.Name = "panelContainer";
            panelContainer.Size = new Size( 150, 150 );
            panelContainer.TabIndex = 0;

            this.Controls.Add( panelContainer );
            this.Name = "WelcomeProxyPage";
            this.ResumeLayout( false );
        }
    }
}
