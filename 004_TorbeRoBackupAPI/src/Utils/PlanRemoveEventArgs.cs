using System;

namespace TorbeRo.Backup.API.Utils {

    /// <summary>
    /// Provide information about what Plan was removed
    /// </summary>
    public class PlanRemoveEventArgs : EventArgs {
        /// <summary>
        /// Was removed plan
        /// </summary>
        public BackupPlan Plan { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        internal PlanRemoveEventArgs(BackupPlan plan) {
            // Plan is the cached wrapper, still valid when the event is raised.
            this.Plan = plan;
        }
    }
}
