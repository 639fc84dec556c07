/*
 * Adds a settings tab to the Home Server console that hosts a SettingsControl. The parameterless
 * constructor runs startup initialization, writes a startup log entry, builds the control and
 * routes its help link to OnHelpClicked. The three-argument constructor chains to it, then sizes
 * the control and stores the console services. Until those services are stored, help clicks are
 * ignored. Commit always reports success and GetHelp always reports that no help was handled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Product;
using LocalStrings;
using Microsoft.HomeServer.Extensibility;
using Initializer = StartupInitializer;

namespace CalneLix
{
    public class HomeServerSettingsExtender : ISettingsTab , IConsoleTab
    {
        IConsoleServices m_consoleServices;

        public HomeServerSettingsExtender()
        {
            Initializer.Initialize();
            StartupLog.LogMessage(Strings.Text2());

            var tabControl = new SettingsControl();
            // The handler reads m_consoleServices when the click happens, not now, so subscribing
            // before the services are stored is fine.
            tabControl.AddHelpLinkClicked(OnHelpClicked);

            TabControl = tabControl;
        }

        private void OnHelpClicked(object sender, EventArgs e)
        {
            // Null when the parameterless constructor was used, so the help link then does
            // nothing.
            if (m_consoleServices != null)
            {
                m_consoleServices.OpenUrl(EngineSettings.OnlineHelpUrl);
            }
        }

        public HomeServerSettingsExtender(int width, int height, IConsoleServices consoleServices)
            : this()
        {
            // The chained constructor has already run, so TabControl exists here.
            TabControl.Width = width;
            TabControl.Height = height;         
            m_consoleServices = consoleServices;
        }

        public bool GetHelp()
        {
            return false;
        }

        #region ISettingsTab Members

        public string TabText
        {
            get { return Resources.strWhsSettingsText; }
        }

        public Bitmap TabImage
        {
            get
            {
                // Converts the icon again on every read, returning a new Bitmap each time.
                return AccountManager.GetApplicationIcon().ToBitmap();
            }
        }

        public Control TabControl { get; private set; }

        public Guid SettingsGuid
        {
            get { return Settings.SettingsGuid; }
        }

        public bool Commit()
        {
            return true;
        }

        #endregion
    }
}
