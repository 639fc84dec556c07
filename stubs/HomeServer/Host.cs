// Stand-in for the home-server console host: the smallest host that does with a tab plug-in what the
// real console does. It loads the plug-in assembly, creates its main tab (the class named
// HomeServerTabExtender, an ITabExtender) and its settings page (the class named
// HomeServerSettingsExtender, an ISettingsTab) through their (width, height, IConsoleServices)
// constructors, shows the tab's TabControl in a window (Prepare once before the tab is first shown,
// Refresh each time it is shown), shows the settings page's SettingsControl in a settings dialog
// (Commit on OK), and answers IConsoleServices.OpenUrl by writing the address to standard output.
// Not the real console.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.HomeServer.Extensibility;

namespace Microsoft.HomeServer.StandIn
{
    /// <summary>The console's services for a tab: an address to open is written out and kept.</summary>
    public class ConsoleServices : IConsoleServices
    {
        public readonly List<string> OpenedUrls = new List<string>();

        public void OpenUrl(string url)
        {
            OpenedUrls.Add(url);
            System.Console.WriteLine("OpenUrl: " + url);
        }
    }

    /// <summary>A loaded tab plug-in: its main tab and its settings page (either may be missing).</summary>
    public class TabPlugin
    {
        public const int TabWidth = 982;
        public const int TabHeight = 566;

        public ITabExtender Tab { get; private set; }

        public ISettingsTab Settings { get; private set; }

        /// <summary>Loads the assembly at path and creates the tab and settings classes it holds.</summary>
        public static TabPlugin Load(string path, IConsoleServices services)
        {
            Assembly assembly = Assembly.LoadFrom(Path.GetFullPath(path));
            var plugin = new TabPlugin();
            plugin.Tab = (ITabExtender)Create(assembly, "HomeServerTabExtender", typeof(ITabExtender), services);
            plugin.Settings = (ISettingsTab)Create(assembly, "HomeServerSettingsExtender", typeof(ISettingsTab), services);
            return plugin;
        }

        private static object Create(Assembly assembly, string className, Type kind, IConsoleServices services)
        {
            Type type = assembly.GetExportedTypes().FirstOrDefault(t => t.Name == className && kind.IsAssignableFrom(t));
            if (type == null)
                return null;
            return Activator.CreateInstance(type, TabWidth, TabHeight, services);
        }
    }

    /// <summary>The console window: a home tab and the plug-in's tab, and a button for the settings.</summary>
    public class ConsoleWindow : Form
    {
        private readonly TabPlugin plugin;
        private readonly TabControl tabs;
        private readonly TabPage pluginPage;
        private bool prepared;

        public ConsoleWindow(TabPlugin plugin)
        {
            this.plugin = plugin;
            Text = "Home Server Console (stand-in)";
            ClientSize = new Size(TabPlugin.TabWidth + 8, TabPlugin.TabHeight + 60);

            tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            tabs.ImageList = new ImageList();
            tabs.TabPages.Add(new TabPage("Home"));
            if (plugin.Tab != null)
            {
                pluginPage = new TabPage(plugin.Tab.TabText);
                if (plugin.Tab.TabImage != null)
                {
                    tabs.ImageList.Images.Add(plugin.Tab.TabImage);
                    pluginPage.ImageIndex = tabs.ImageList.Images.Count - 1;
                }
                plugin.Tab.TabControl.Dock = DockStyle.Fill;
                pluginPage.Controls.Add(plugin.Tab.TabControl);
                tabs.TabPages.Add(pluginPage);
            }
            tabs.SelectedIndexChanged += delegate { ShowPluginTabIfSelected(); };

            var settings = new Button();
            settings.Text = "Settings";
            settings.Dock = DockStyle.Bottom;
            settings.Enabled = plugin.Settings != null;
            settings.Click += delegate { ShowSettings(); };

            Controls.Add(tabs);
            Controls.Add(settings);
        }

        /// <summary>Selects the plug-in's tab (as a click on it does).</summary>
        public void SelectPluginTab()
        {
            if (pluginPage != null)
                tabs.SelectedTab = pluginPage;
        }

        private void ShowPluginTabIfSelected()
        {
            if (pluginPage == null || tabs.SelectedTab != pluginPage)
                return;
            if (!prepared)
            {
                prepared = true;
                plugin.Tab.Prepare();
            }
            plugin.Tab.Refresh();
        }

        public DialogResult ShowSettings()
        {
            using (var dialog = new SettingsDialog(plugin.Settings))
                return dialog.ShowDialog(this);
        }
    }

    /// <summary>The console's settings dialog with the plug-in's page; OK asks the page to commit.</summary>
    public class SettingsDialog : Form
    {
        private readonly ISettingsTab page;

        public SettingsDialog(ISettingsTab page)
        {
            this.page = page;
            Text = page.TabText;
            ClientSize = new Size(page.TabControl.Width + 8, page.TabControl.Height + 40);

            page.TabControl.Dock = DockStyle.Fill;
            Controls.Add(page.TabControl);

            var buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 32;
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK" };
            ok.Click += delegate
            {
                if (page.Commit())
                    DialogResult = DialogResult.OK;
            };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The page belongs to the plug-in: it is taken out so that the dialog does not dispose it.
            Controls.Remove(page.TabControl);
            base.OnFormClosed(e);
        }
    }

    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                System.Console.Error.WriteLine("usage: HomeServerConsole.exe <tab plug-in dll>");
                return 2;
            }
            Application.EnableVisualStyles();
            TabPlugin plugin = TabPlugin.Load(args[0], new ConsoleServices());
            using (var window = new ConsoleWindow(plugin))
            {
                window.Shown += delegate { window.SelectPluginTab(); };
                Application.Run(window);
            }
            return 0;
        }
    }
}
