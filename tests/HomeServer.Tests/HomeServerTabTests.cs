using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.HomeServer.StandIn;
using TorbeRo.Backup.Engine;
using Xunit;

// The home-server tab (010) loaded the way the console loads it, by the stand-in console host
// (stubs/HomeServer): its tab and its settings page, with no licence on this machine.
public class HomeServerTabTests
{
    private static readonly string PluginPath =
        Path.Combine(Path.GetDirectoryName(typeof(HomeServerTabTests).Assembly.Location), "HomeServerConsoleTab.CalneLix.dll");

    private static readonly ConsoleServices Services = new ConsoleServices();

    private static TabPlugin plugin;

    private static TabPlugin LoadPlugin()
    {
        if (plugin == null)
        {
            string settings = Path.Combine(Path.GetTempPath(), "homeserver-tab-tests", Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(settings);
            EngineSettings.DefaultSettingsFolder = settings;
            plugin = TabPlugin.Load(PluginPath, Services);
        }
        return plugin;
    }

    /// <summary>Runs the window; every dialog that opens over it is noted and cancelled.</summary>
    private static List<string> RunAndCancelDialogs(Form window, Action whenShown)
    {
        var dialogs = new List<string>();
        var timer = new Timer { Interval = 200 };
        timer.Tick += delegate
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form != window && form.Modal)
                {
                    dialogs.Add(form.GetType().Name);
                    form.DialogResult = DialogResult.Cancel;
                }
            }
        };
        window.Shown += delegate
        {
            timer.Start();
            try { whenShown(); }
            finally { timer.Stop(); window.Close(); }
        };
        Application.Run(window);
        return dialogs;
    }

    // Unlicensed, the first showing of the tab puts the licence dialog up; cancelled, the tab stays disabled.
    [Fact]
    public void UnlicensedTabShowsTheLicenceGateAndStaysDisabled()
    {
        TabPlugin loaded = LoadPlugin();
        Assert.NotNull(loaded.Tab);

        using (var window = new ConsoleWindow(loaded))
        {
            List<string> dialogs = RunAndCancelDialogs(window, window.SelectPluginTab);

            Assert.Contains("UnregisteredForm", dialogs);
            Assert.False(loaded.Tab.TabControl.Enabled);
        }
    }

    // The settings page in the console's settings dialog: its help link opens the online help through the console.
    [Fact]
    public void SettingsHelpOpensTheOnlineHelpThroughTheConsole()
    {
        TabPlugin loaded = LoadPlugin();
        Assert.NotNull(loaded.Settings);

        using (var dialog = new SettingsDialog(loaded.Settings))
        {
            RunAndCancelDialogs(dialog, delegate
            {
                LinkLabel help = loaded.Settings.TabControl.Controls.OfType<LinkLabel>().Single();
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(help, new object[] { new LinkLabelLinkClickedEventArgs(help.Links[0]) });
            });
        }

        Assert.Equal(new[] { EngineSettings.OnlineHelpUrl }, Services.OpenedUrls);
    }
}
