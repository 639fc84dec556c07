using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Base;

namespace CalneLix
{
    /// <summary>
    /// The console actions the tab and its settings page start; each is the console's own
    /// (ConsoleActions), which works on the main control registered here.
    /// </summary>
    internal static class AccountManager
    {
        public static void SetMainControl(MainControl mainControl)
        {
            ConsoleActions.SetMainControlView(mainControl);
        }

        /// <summary>The wizard of a new files backup plan.</summary>
        public static void StartBackupWizard()
        {
            ConsoleActions.OpenPlanDialog(typeof(Plan));
        }

        /// <summary>The restore wizard for the plan's backups, or for the latest backup when no plan is selected.</summary>
        public static void StartRestoreWizard(BasePlan plan)
        {
            if (plan == null)
                ConsoleActions.RestoreLatest();
            else
                ConsoleActions.RunPlanRestore(plan);
        }

        public static void ShowAccountSettings(CloudType type)
        {
            ConsoleActions.ShowStorageAccount(type);
        }

        public static Icon GetApplicationIcon()
        {
            return ConsoleActions.AppIcon();
        }

        /// <summary>Releases the licence of this machine after asking the user; true when it was released.</summary>
        public static bool CheckForActivation(IWin32Window owner, string message)
        {
            return ConsoleActions.ReleaseLicense(owner, message);
        }

        /// <summary>
        /// The console's main window when the main control sits in one; null in the home-server
        /// console, where the control sits in the host's window.
        /// </summary>
        public static ConsoleForm GetWizardForm()
        {
            MainControl mainControl = ConsoleActions.MainControlView();
            return mainControl == null ? null : mainControl.FindForm() as ConsoleForm;
        }

        /// <summary>
        /// Brings the main window in line with the licence after an activation or a release:
        /// its registration flag, and after an activation (requestUpdate) a silent update check.
        /// </summary>
        public static void CheckState(this ConsoleForm form, bool requestUpdate)
        {
            form.isRegistered = EditionInfo.IsRegistered();
            if (requestUpdate)
                new NewVersion(form).CheckForUpdates(true);
        }
    }
}
