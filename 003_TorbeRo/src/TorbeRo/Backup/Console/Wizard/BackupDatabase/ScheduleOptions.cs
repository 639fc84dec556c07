/*
 * Lets the backup-plan schedule wizard step serve database backups and exposes whether the
 * schedule is simple or advanced recurring. The designer constructor builds the inherited layout,
 * then swaps the schedule control for a BackupDatabaseScheduleControl. Both flags pass straight
 * through to that control.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Controls.Schedule;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Base;
using TorbeRo.Shared.Controls;
using TorbeRo.Shared;

namespace TorbeRo.Backup.Console.Wizard.BackupDatabase
{
    [System.Reflection.Obfuscation]
    public partial class ScheduleOptions : TorbeRo.Backup.Console.Wizard.CreateBackupPlan.Schedule
    {
        /// <summary>
        /// The cast works only because the constructor put a BackupDatabaseScheduleControl into the
        /// inherited field, which is declared as the general ScheduleControl.
        /// </summary>
        public bool IsSimpleRecurring
        {
            get { return ((BackupDatabaseScheduleControl)scheduleControl).IsSimpleRecurring; }
            set
            {
                ((BackupDatabaseScheduleControl)scheduleControl).IsSimpleRecurring = value;
            }
        }

        public bool IsAdvancedRecurring
        {
            get { return ((BackupDatabaseScheduleControl)scheduleControl).IsAdvancedRecurring; }
            set
            {
                ((BackupDatabaseScheduleControl)scheduleControl).IsAdvancedRecurring = value;
            }
        }
    }
}
