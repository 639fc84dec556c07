// Stand-in for the home-server console SDK (namespace Microsoft.HomeServer.Extensibility): only the
// interfaces a console tab plug-in implements or calls, with the members 010_CalneLix uses. Not the SDK.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.HomeServer.Extensibility
{
    /// <summary>What the console offers a tab: opening an address in the console's browser.</summary>
    public interface IConsoleServices
    {
        void OpenUrl(string url);
    }

    /// <summary>Common to a main tab and a settings page: help and the Guid of its settings page.</summary>
    public interface IConsoleTab
    {
        bool GetHelp();

        Guid SettingsGuid { get; }
    }

    /// <summary>Status a tab may show in the console's status bar (nothing here uses it).</summary>
    public interface ITabStatus
    {
    }

    /// <summary>A main tab of the console: its page, caption, picture and place among the tabs.</summary>
    public interface ITabExtender
    {
        Control TabControl { get; }

        Bitmap TabImage { get; }

        string TabText { get; }

        /// <summary>Called once before the tab is first shown.</summary>
        void Prepare();

        /// <summary>Called each time the tab is shown.</summary>
        void Refresh();

        int TabOrdinal { get; }

        ITabExtender Next { get; }

        ITabStatus Status { get; }
    }

    /// <summary>A page of the console's settings dialog.</summary>
    public interface ISettingsTab
    {
        string TabText { get; }

        Bitmap TabImage { get; }

        Control TabControl { get; }

        Guid SettingsGuid { get; }

        /// <summary>Called when the settings dialog is closed with OK; false keeps it open.</summary>
        bool Commit();
    }
}
