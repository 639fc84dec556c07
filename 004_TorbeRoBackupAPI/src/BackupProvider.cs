using System;
using System.Collections.Generic;

using TorbeRo.Backup.API.Utils;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using PlanManager = PlanRepository;
using PlanChangeEventArgs = PlanEventArgs;
using NamedLogger = WindowsServerClient;

namespace TorbeRo.Backup.API {

    /// <summary>
    /// The provider class is the main entry point for the TordaFen API.
    /// </summary>
    public static class BackupProvider {

        /// <summary>
        /// Runs once, before the first member of this class is used, so engine events are hooked
        /// before any plan is loaded.
        /// </summary>
        static BackupProvider() {
            PlanManager.PlanChanged += new EventHandler<PlanChangeEventArgs>(PlanManager_PlanChanged);
            PlanRepository.AddPlanChanged(new EventHandler<PayloadEventArgs<BasePlan>>(PlanManager_PlanRemoved));
            EngineSettings.Instance.Proxer.Restore();
        }

        /// <summary>
        /// Keyed by engine plan so repeated GetBackupPlans calls return the same wrapper objects
        /// and their event subscriptions.
        /// </summary>
        static readonly Dictionary<BasePlan, BackupPlan> plans = new Dictionary<BasePlan, BackupPlan>();
        private static readonly Dictionary<BaseConnection, Account> accounts = new Dictionary<BaseConnection, Account>();

        /// <summary>
        /// Plans never returned by GetBackupPlans are not in the cache, so their removal raises
        /// nothing.
        /// </summary>
        static void PlanManager_PlanRemoved(object sender, PayloadEventArgs<BasePlan> e) {
            if (plans.ContainsKey(e.Value)) {
                if (PlanRemoved != null) {
                    PlanRemoved(null, new PlanRemoveEventArgs(plans[e.Value]));
                }
                // The event is raised before the entry is dropped so handlers still receive the
                // cached wrapper.
                plans.Remove(e.Value);
            }
        }

        /// <summary>
        /// Only already-wrapped plans produce PlanChanged; a newly added plan appears only on the
        /// next GetBackupPlans call.
        /// </summary>
        static void PlanManager_PlanChanged(object sender, PlanChangeEventArgs e) {
            if (plans.ContainsKey(e.Id)) {
                // Any engine action other than Added or Removed is reported as Changed.
                var action = e.Action == EnumPlanAction.Added ? EnumAction.Added
                                : e.Action == EnumPlanAction.Removed ? EnumAction.Removed
                                    : EnumAction.Changed;
                if (PlanChanged != null) {
                    PlanChanged(null, new ChangedEventArgs(action, plans[e.Id]));
                }
            }
        }

        /// <summary>
        /// Raised when the BackupPlan stats was Changed,Added or Removed
        /// </summary>
        public static event EventHandler<ChangedEventArgs> PlanChanged;

        /// <summary>
        ///Raised when a Plan is Removed
        /// </summary>
        public static event EventHandler<PlanRemoveEventArgs> PlanRemoved;

        static bool initialized = false;

        /// <summary>
        /// Loads plans once; initialized is set only after both calls succeed, so a throwing load
        /// is retried on the next call.
        /// </summary>
        static void init() {
            PlanManager.Load();
            PlanManager.SetLogger(new NamedLogger("Backup Provider"));
            initialized = true;
        }

        /// <summary>
        /// Returns The Backup plans
        /// </summary>
        public static BackupPlan[] GetBackupPlans() {
            if (!initialized) {
                init();
            }

            // Wrappers are only ever added here; stale entries leave the cache through
            // PlanRemoved.
            foreach (Plan plan in PlanManager.AllPlans) {
                if (!plans.ContainsKey(plan)) {
                    plans.Add(plan, new BackupPlan(plan));
                }
            }

            // Returns a copy so callers cannot alter the cache; order follows the dictionary, not
            // the engine list.
            BackupPlan[] array = new BackupPlan[plans.Count];
            plans.Values.CopyTo(array, 0);
            return array;
        }

        /// <summary>
        /// Returns the Backup Accounts
        /// </summary>
        public static Account[] GetAccounts() {
            if (!initialized) {
                init();
            }

            // Accounts are cached the same way as plans, but nothing removes an entry once added.
            foreach (BaseConnection con in EngineSettings.Instance.Accounts) {
                if (!accounts.ContainsKey(con)) {
                    accounts.Add(con, new Account(con));
                }
            }

            Account[] res = new Account[accounts.Count];
            accounts.Values.CopyTo(res, 0);
            return res;
        }

        /// <summary>
        /// Empty means no profile was set; BackupPlan.Start checks this to choose the start
        /// overload.
        /// </summary>
        internal static string profile = string.Empty;

        /// <summary>
        /// Sets the default path to TordaFen Backup configuration data
        /// </summary>
        public static void SetProfilePath(string profilePath) {
            // Trailing spaces and backslashes are trimmed before the data subfolder and folder
            // name are appended; a null argument throws NullReferenceException.
            profile = profilePath.TrimEnd(' ', '\\') + ScheduleHelper.GetDataSubFolder() + EngineSettings.TordaFenFolder;
            // Also changes the engine default settings folder, so call before GetBackupPlans loads
            // plans.
            EngineSettings.DefaultSettingsFolder = profile;
        }

        /// <summary>
        /// Calculates the estimated Backup Folder size for the first online connection in collection
        /// This operation may take a very long time as TordaFen Backup calculates all files within the Backup Folder on the Cloud.
        /// </summary>
        [Obsolete("Use Account.CalculateFolderSize() instead")]
        public static long CalculateFolderSize() {
            Account[] accounts = GetAccounts();
            // Returns 0 when there are no accounts; otherwise sizes only the first account in
            // cache order.
            return accounts.Length > 0 ? accounts[0].CalculateFolderSize() : 0;
        }
    }
}
