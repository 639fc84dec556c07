using System;

namespace TorbeRo.Backup.API.Utils {

    /// <summary>
    /// Provide information about what Plan was changed and how
    /// </summary>
    public class ChangedEventArgs : EventArgs {
        /// <summary>
        /// Constructor
        /// </summary>
        internal ChangedEventArgs(EnumAction action, BackupPlan plan) {
            // Created only by BackupProvider, with Plan taken from its cache.
            this.Action = action;
            this.Plan = plan;
        }

        /// <summary>
        /// Action happened with BackupPlan
        /// </summary>
        public EnumAction Action { get; private set; }

        /// <summary>
        /// BackupPlan
        /// </summary>
        public BackupPlan Plan { get; private set; }
    }
}
