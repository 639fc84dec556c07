/*
 * Describes a database backup plan: the instance, authentication, which databases to back up,
 * verification and copy options. It also holds two extra schedules for differential and
 * transaction-log runs beside the inherited full schedule. SetSimpleSchedule writes one shared
 * pattern across the three schedules, and IsSimpleSchedule recognises it. GetNextRunTime picks the
 * earliest time of the three, and CopyTo and CreatePlanCopy duplicate the plan with its own
 * database list and schedule objects.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Client;
using TorbeRo.Client.Options;

using TorbeRo.Backup.Engine.Status;

namespace TorbeRo.Backup.Engine.Plan
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class BackupDatabasePlan : BaseBackupPlan
    {
        public string InstanceName { get; set; }

        public bool WindowsAuthentication { get; set; }

        private string m_userName;
        /// <summary>
        /// Under Windows authentication, reads return empty whatever is stored. The stored value is
        /// kept and comes back when Windows authentication is switched off.
        /// </summary>
        public string UserName
        {
            get
            {
                if (WindowsAuthentication)
                {
                    return string.Empty;
                }
                else
                {
                    return m_userName;
                }
            }
            set { m_userName = value; }
        }

        /// <summary>
        /// Only the encrypted form is serialized, under the element name Password. The plain-text
        /// property below is ignored by the serializer; it encrypts on set and decrypts on get.
        /// </summary>
        [XmlElement("Password")]
        public string PasswordEncrypted { get; set; }
        [XmlIgnore]
        public string Password
        {
            get
            {
                if (WindowsAuthentication)
                {
                    return string.Empty;
                }
                else
                {
                    return Settings.Decrypt(PasswordEncrypted);
                }
            }
            set { PasswordEncrypted = Settings.Encrypt(value); }
        }

        public DatabaseSelectionType DatabaseSelectionType { get; set; }

        public List<string> Databases { get; set; }

        public bool Verify { get; set; }

        public ScheduleSettings ScheduleDiff { get; set; }
        public ScheduleSettings ScheduleTLog { get; set; }

        public string CopyFullToAnotherLocation { get; set; }

        public bool CopyOnly { get; set; }

        /// <summary>
        /// Both extra schedules start disabled, so a new plan runs only on the inherited schedule
        /// until they are turned on.
        /// </summary>
        public BackupDatabasePlan()
        {
            ScheduleDiff = new ScheduleSettings();
            ScheduleDiff.Enabled = false;

            ScheduleTLog = new ScheduleSettings();
            ScheduleTLog.Enabled = false;
        }

        public void SetSimpleSchedule(
              DateTime startDate
            , bool useDiff
            , bool useTLog
            , int fullRecurrencePeriod
            , int diffRecurrencePeriod
            , int logRecurrencePeriod)
        {
            // All three schedules share one start date and periodic recurrence. The full schedule
            // is always enabled, the other two follow the flags, and each gets its own period in
            // minutes.
            Schedule.OnceDate = startDate;
            ScheduleDiff.OnceDate = startDate;
            ScheduleTLog.OnceDate = startDate;

            Schedule.RecurType = RecurType.Periodically;
            ScheduleDiff.RecurType = RecurType.Periodically;
            ScheduleTLog.RecurType = RecurType.Periodically;

            Schedule.Enabled = true;
            ScheduleDiff.Enabled = useDiff;
            ScheduleTLog.Enabled = useTLog;

            Schedule.Minutes = fullRecurrencePeriod;
            ScheduleDiff.Minutes = diffRecurrencePeriod;
            ScheduleTLog.Minutes = logRecurrencePeriod;
        }

        public bool IsSimpleSchedule
        {
            get
            {
                // True when the schedules match what SetSimpleSchedule writes: the full schedule
                // is enabled and periodic, and each enabled extra schedule is periodic with the
                // same start date. Disabled extra schedules and the minute values are not checked.
                if (!Schedule.Enabled ||
                    Schedule.RecurType != RecurType.Periodically)
                {
                    return false;
                }
                if (ScheduleDiff.Enabled)
                {
                    if (ScheduleDiff.OnceDate != Schedule.OnceDate ||
                        ScheduleDiff.RecurType != RecurType.Periodically)
                    {
                        return false;
                    }
                }
                if (ScheduleTLog.Enabled)
                {
                    if (ScheduleTLog.OnceDate != Schedule.OnceDate ||
                        ScheduleTLog.RecurType != RecurType.Periodically)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// GetNextRunTime
        /// </summary>
        public override DateTime GetNextRunTime()
        {
            List<DateTime> times = new List<DateTime>();
            times.Add(base.GetNextRunTime());
            times.Add(ScheduleDiff.GetNextExecutionTime());
            times.Add(ScheduleTLog.GetNextExecutionTime());

            // MinValue means no time. The first entry seeds the result even when it is MinValue,
            // and a later real time then replaces it. After that, MinValue entries are skipped and
            // the smallest time wins. For example, MinValue, 10:00 and 09:00 give 10:00 and then
            // 09:00.
            DateTime runTime = DateTime.MinValue;
            foreach (DateTime time in times)
            {
                if (runTime == DateTime.MinValue)
                {
                    runTime = time;
                }
                else if (time != DateTime.MinValue && time < runTime)
                {
                    runTime = time;
                }
            }

            return runTime;
        }


        /// <summary>
        /// CreatePlanCopy
        /// </summary>
        public override BasePlan CreatePlanCopy()
        {
            BackupDatabasePlan plan = new BackupDatabasePlan();
            this.CopyTo(plan);
            // The copy's name is made unique among the loaded plans.
            plan.Name = PlanRepository.CreateCopyName(this);
            return plan;
        }

        /// <summary>
        /// CopyTo
        /// </summary>
        public override void CopyTo(BasePlan plan)
        {
            base.CopyTo(plan);

            // The explicit cast throws InvalidCastException if the target is another plan type.
            BackupDatabasePlan dbPlan = (BackupDatabasePlan)plan;
            dbPlan.DatabaseSelectionType = this.DatabaseSelectionType;
            // The copy gets its own list, so later edits to one plan's database list do not affect
            // the other.
            dbPlan.Databases = this.Databases == null ? null : new List<string>(this.Databases);
            dbPlan.InstanceName = this.InstanceName;
            // Goes through the source's getters. Under Windows authentication both read empty, so
            // the copy gets an empty user name and an encrypted empty password rather than the
            // stored credentials.
            dbPlan.Password = this.Password;
            dbPlan.UserName = this.UserName;
            dbPlan.Verify = this.Verify;
            dbPlan.WindowsAuthentication = this.WindowsAuthentication;
            // The schedules are cloned, so editing the copy's schedules leaves this plan's
            // unchanged.
            dbPlan.ScheduleDiff = this.ScheduleDiff.Clone();
            dbPlan.ScheduleTLog = this.ScheduleTLog.Clone();
            dbPlan.CopyFullToAnotherLocation = this.CopyFullToAnotherLocation;
            dbPlan.CopyOnly = this.CopyOnly;
        }
    }
}
