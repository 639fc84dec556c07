/*
 * Describes a weekly time window in which cloud and local bandwidth limits apply.
 * GetScheduleSettings returns no settings while both limits are disabled, and otherwise uses the
 * week-period settings of the base class. ToString groups the selected days into runs, then adds
 * the time window and a description of each limit.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TorbeRo.Backup.Engine.Utils.Schedule
{
    /// <summary>
    ///     Represents a bandwidth schedule
    /// </summary>
    [Serializable]
    [System.Reflection.Obfuscation]
    public class BandwidthSchedule : WeekPeriodSchedule
    {
        /// <summary>
        ///     Returns schedule settings for the scheduled action
        /// </summary>
        /// <returns>List with schedule settings</returns>
        public override List<ScheduleSettings> GetScheduleSettings()
        {
            // With both limits off there is nothing to enforce, so an empty list is returned and
            // no settings are scheduled.
            if (Bandwidth.BandwidthLimitEnabled == false && Bandwidth.BandwidthLocalLimitEnabled == false)
                return new List<ScheduleSettings>();
            return base.GetScheduleSettings();
        }

        /// <summary>
        ///     Returns a string representation of the bandwidth schedule
        /// </summary>
        /// <returns>Returns a string representation of the bandwidth schedule</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();

            var groupDays = new List<DayOfWeek>();

            // Days are visited Sunday through Saturday; consecutive selected days collect in
            // groupDays until an unselected day or Saturday ends the run. For example, Monday to
            // Friday is written as one range when Saturday is reached.
            foreach (DayOfWeek day in Enum.GetValues(typeof (DayOfWeek)))
            {
                if (WeekDays.Contains(day))
                    groupDays.Add(day);
                if (groupDays.Count <= 0)
                    continue;
                // Saturday is the last day visited, so a run that includes it is written out here
                // instead of being carried further.
                if (WeekDays.Contains(day) && day != DayOfWeek.Saturday)
                    continue;
                if (sb.Length > 0)
                    sb.Append(", ");
                // One day is written alone, two days with a comma, and three or more as a
                // first-last range.
                if (groupDays.Count == 1)
                    sb.AppendFormat("{0}", ScheduleSettings.DayOfWeekToString(groupDays[0]));
                else if (groupDays.Count == 2)
                    sb.AppendFormat("{0}, {1}", ScheduleSettings.DayOfWeekToString(groupDays[0]),
                        ScheduleSettings.DayOfWeekToString(groupDays[1]));
                else
                    sb.AppendFormat("{0}-{1}", ScheduleSettings.DayOfWeekToString(groupDays[0]),
                        ScheduleSettings.DayOfWeekToString(groupDays[groupDays.Count - 1]));
                groupDays.Clear();
            }

            sb.AppendFormat(" {0}-{1} ", DayStartTime.ToShortTimeString(), DayFinishTime.ToShortTimeString());
            // Limits are multiplied by 1024 before byte formatting, so a limit of 512 is formatted
            // as 524288 bytes.
            sb.AppendFormat(Properties.Resources.strBandwidthScheduleCloudDescription,
                Bandwidth.BandwidthLimitEnabled
                    ? string.Format(Properties.Resources.strSpeedFromSizeString,
                        BackupConvert.FormatByteSize(Bandwidth.BandwidthLimit*1024))
                    : Properties.Resources.strUnlimited);
            sb.Append(" ");
            sb.AppendFormat(Properties.Resources.strBandwidthScheduleLocalDescription,
                Bandwidth.BandwidthLocalLimitEnabled
                    ? string.Format(Properties.Resources.strSpeedFromSizeString,
                        BackupConvert.FormatByteSize(Bandwidth.BandwidthLocalLimit*1024))
                    : Properties.Resources.strUnlimited);
            return sb.ToString();
        }

        /// <summary>
        ///     Creates default bandwidth schedule
        /// </summary>
        /// <returns>Default bandwidth schedule</returns>
        public static BandwidthSchedule CreateDefault()
        {
            return new BandwidthSchedule
            {
                WeekDays = {DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday},
                DayStartSerialization = "08:00:00",
                DayFinishSerialization = "17:00:00"
            };
        }

        public BandwidthSchedule()
        {
            // The object initializer in CreateDefault runs after this constructor, so Bandwidth is
            // never null when GetScheduleSettings or ToString reads it.
            Bandwidth = new Bandwidth();
        }

        public Bandwidth Bandwidth { get; set; }
    }
}
