/*
 * Adds the backup console as a tab of the Home Server console. The constructor initializes startup
 * state, logs, builds a CloudControl and forwards its online-link clicks to the console services'
 * OpenUrl. Prepare reloads the control's content only once. The first Refresh to get past the
 * licence checks enables the tab and starts the new-version check. Until then, every Refresh
 * repeats the checks, and any failure or exception leaves the tab disabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalneLix;
using TorbeRo.Backup.Console;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Engine;
using Microsoft.HomeServer.Extensibility;
using Resources=TorbeRo.Backup.Product.Resources;
using Initializer = StartupInitializer;
using LicenseChecker = EditionInfo;
using NewVersion = TorbeRo.Backup.Console.NewVersion;

namespace Microsoft.HomeServer.HomeServerConsoleTab
{
    public class HomeServerTabExtender : ITabExtender, IConsoleTab
    {
        IConsoleServices m_consoleServices;

        public HomeServerTabExtender()
        {
            Initializer.Initialize();
            StartupLog.LogMessage("tabextender");

            var tabControl = new CloudControl();
            ControlSetup.CheckMaxPlansCount();
            TabControl = tabControl;
            // Links are dropped while m_consoleServices is null, which stays so after the
            // parameterless constructor.
            tabControl.AddOnlineLinkClicked(COnlineLinkClicked);
        }

        private void COnlineLinkClicked(object sender, OnlineLinkEventArgs e)
        {
            if (m_consoleServices != null)
            {
                m_consoleServices.OpenUrl(e.GetUrl());
            }
        }
        
        public HomeServerTabExtender(int width, int height, IConsoleServices consoleServices)
            : this()
        {
            TabControl.Width = width;
            TabControl.Height = height;
            m_consoleServices = consoleServices;
        }

        public bool GetHelp()
        {
            return false;
        }

        #region IConsoleTab Members

        public Guid SettingsGuid
        {
            get { return CalneLix.Settings.SettingsGuid; }
        }
        
        #endregion

        #region ITabExtender Members

        public Control TabControl { get; private set; }

        /// <summary>
        /// Ensures that only the first Prepare call runs ReloadContent.
        /// </summary>
        private bool m_prepared;

        public Bitmap TabImage
        {
            get { return Resources.WhsTabImage; }
        }

        public string TabText
        {
            // WinForms treats a single & as a mnemonic prefix, so doubling it shows the character,
            // e.g. "A&B" becomes "A&&B" and displays as "A&B".
            get { return Resources.strWhsTabText.Replace("&", "&&"); }
        }

        public void Prepare()
        {
            if (!m_prepared)
            {
                m_prepared = true;
                var tab = (CloudControl) TabControl;

                tab.ReloadContent();
            }
        }

        /// <summary>
        /// Stays true until the checks pass, so a Refresh that returns early or throws leads to the
        /// checks, and possibly the dialog, running again next time.
        /// </summary>
        bool m_first = true;
        public void Refresh()
        {
            try
            {
                if (m_first)
                {
                    var tab = (CloudControl)TabControl;

                    CalneLix.Logger.Info3("HomeServerTab: first refresh");

                    if(!LicenseChecker.IsRegistered())
                    {
                        var frmSelectWizard = new UnregisteredForm();
                        // Any result other than OK disables the tab.
                        if (frmSelectWizard.ShowDialog() != DialogResult.OK)
                        {
                            tab.Enabled = false;
                            return;
                        }

                        // Even after OK, the tab stays disabled if the licence is a trial, its
                        // state is not Valid, and it is still unregistered.
                        if (LicenseChecker.IsTrial() && LicenseChecker.GetState() != LicenseState.Valid && !LicenseChecker.IsRegistered())
                        {
                            tab.Enabled = false;
                            return;
                        }
                    }

                    // Cleared before the control is enabled, so later refreshes skip this whole
                    // block.
                    m_first = false;

                    tab.Enabled = true;
                    var nv = new NewVersion(TabControl);
                    nv.AutoCheck(true);
                }
            }
            catch (Exception ex)
            {
                // An exception before m_first is cleared leaves the checks to be retried on the
                // next Refresh.
                CalneLix.Logger.Fatal2("Error occurred on refreshing WHS tab", ex);
                this.TabControl.Enabled = false;
            }
        }

        public int TabOrdinal
        {
            get { return 50; }
        }

        public ITabExtender Next
        {
            get { return null; }
        }

        public ITabStatus Status
        {
            get { return null; }
        }

        #endregion        
    }
}
