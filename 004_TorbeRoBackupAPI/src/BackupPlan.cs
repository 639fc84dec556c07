using System.Collections.Generic;
using System;

using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Plan;
using PlanStatusEventArgs = PlanCopyEventArgs;
using StartMode = PlanRunFlags;

namespace TorbeRo.Backup.API {

    /// <summary>
    /// BackupPlan configuration
    /// </summary>
    public class BackupPlan {

        /// <summary>
        /// One wrapper per engine plan; BackupProvider caches instances so the same Plan always
        /// yields the same BackupPlan and PlanStatus.
        /// </summary>
        private readonly Plan plan;
        private readonly PlanStatus status;

        /// <summary>
        /// Subscribes to the engine plan for the life of that plan, which keeps this wrapper
        /// reachable as long as the plan is.
        /// </summary>
        internal BackupPlan(Plan plan) {
            this.plan = plan;
            this.status = new PlanStatus(plan);

            // Only the underlying plan's events reach StatusChanged; no status is raised for the
            // initial state.
            plan.StatusChanged += new EventHandler<PlanStatusEventArgs>(plan_StatusChanged);
        }

        /// <summary>
        /// Propagate BackupPlan.StatusChanged event to upper level object
        /// </summary>
        private void plan_StatusChanged(object sender, PlanStatusEventArgs e) {
            // The engine arguments are dropped; subscribers get this wrapper as sender and must
            // read Status themselves.
            if (StatusChanged != null) {
                StatusChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Plan Name
        /// </summary>
        public string Name { get { return plan.Name; } }

        /// <summary>
        ///  Schedule
        /// </summary>
        public string Schedule { get { return plan.Schedule.ToString(); } }

        /// <summary>
        /// True if this plan uses compression
        /// </summary>
        public bool UserCompression { get { return plan.UseCompression; } }

        /// <summary>
        /// List of all files or folders which must be backed up
        /// </summary>
        public IEnumerable<string> PlanItems { get { foreach (var item in plan.Items) yield return item.Path; } }

        /// <summary>
        /// True if this plan uses encryption
        /// </summary>
        public bool UseEncryption { get { return plan.UseEncryption; } }

        /// <summary>
        /// Raised when the BackupPlan status changed
        /// </summary>
        public event EventHandler StatusChanged;

        /// <summary>
        /// This property provides status information for this plan.
        /// </summary>
        public PlanStatus Status { get { return status; } }

        /// <summary>
        /// Starts the BackupPlan
        /// </summary>
        public void Start() {
            // With no profile path set, the engine start is used without a profile; SetProfilePath
            // switches every later Start to the profile-aware overload.
            if (string.IsNullOrEmpty(BackupProvider.profile)) {
                plan.Start(false, false);
            } else {
                // Runs as a user-initiated start against the configured profile folder.
                plan.Start(BackupProvider.profile, true, StartMode.User);
            }
        }

        /// <summary>
        /// Stops the BackupPlan execution
        /// </summary>
        public void Stop() {
            plan.Stop();
        }

        /// <summary>
        /// Pauses the BackupPlan execution
        /// </summary>
        public void Pause() {
            plan.Pause();
        }

    }
}
