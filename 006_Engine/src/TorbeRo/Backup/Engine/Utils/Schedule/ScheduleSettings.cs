using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.Utils.Schedule
{
    /// <summary>
    /// Kind of a schedule. The parts name some kinds in several spellings (Daily and RecurDaily, ...;
    /// the continuous kind RealTime, InstantBackup, Instantly, StartBackupTracker, Forward and
    /// Cumulative); each spelling is the same value, so a kind written under one name is found under
    /// the others.
    /// </summary>
    public enum RecurType
    {
        Once = 0,
        Daily,
        Weekly,
        /// <summary>A day of the week in a week of the month (WeekNumber, DayOfWeek).</summary>
        Monthly,
        /// <summary>A day number of the month (DayOfMonth).</summary>
        DayOfMonth,
        /// <summary>Every Minutes minutes from OnceDate on.</summary>
        Periodically,
        /// <summary>Continuous backup: the worker runs and watches the files itself.</summary>
        RealTime,
        InstantBackup = RealTime,
        Instantly = RealTime,
        StartBackupTracker = RealTime,
        /// <summary>The continuous kind as the scheduler reads it: started when it starts and after each run.</summary>
        Forward = RealTime,
        /// <summary>The continuous kind as the worker reads it: no pre or post actions.</summary>
        Cumulative = RealTime,
        /// <summary>Only started by hand.</summary>
        Manually,
        RecurOnce = Once,
        RecurHourly = Periodically,
        RecurDaily = Daily,
        RecurWeekly = Weekly,
        RecurMonthlyByDay = DayOfMonth,
        RecurMonthlyByDOW = Monthly,
        Day = DayOfMonth
    }

    /// <summary>
    /// Week of the month for a monthly schedule.
    /// </summary>
    public enum WeekNumber
    {
        First = 0,
        Second,
        Third,
        Fourth,
        Penultimate,
        Last
    }

    /// <summary>
    /// When a plan, a bandwidth window or a scheduler task runs. GetNextExecutionTime gives the
    /// next run after now, or DateTime.MinValue for none.
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ScheduleSettings
    {
        private List<DayOfWeek> m_weekDays = new List<DayOfWeek>();

        public ScheduleSettings()
        {
            Enabled = true;
            RecurType = RecurType.Once;
            OnceDate = DateTime.Now;
            DayOfWeek = DayOfWeek.Sunday;
            WeekNumber = WeekNumber.First;
            DayOfMonth = 1;
            DailyRecurrencePeriod = 60;
            DailyFromHour = 0;
            DailyFromMinutes = 0;
            DailyTillHour = 23;
            DailyTillMinutes = 59;
            StopAfter = TimeSpan.MaxValue;
        }

        public bool Enabled { get; set; }

        public RecurType RecurType { get; set; }

        /// <summary>Time of a one-time run; the start of a periodical schedule.</summary>
        public DateTime OnceDate { get; set; }

        /// <summary>Time of day of a recurring run (when DailyRecurrence is off).</summary>
        public int Hour { get; set; }
        public int Minutes { get; set; }
        public int Seconds { get; set; }

        /// <summary>Repeat every DailyRecurrencePeriod minutes between DailyFrom and DailyTill
        /// instead of once a day at Hour:Minutes:Seconds.</summary>
        public bool DailyRecurrence { get; set; }
        public int DailyRecurrencePeriod { get; set; }
        public int DailyFromHour { get; set; }
        public int DailyFromMinutes { get; set; }
        public int DailyTillHour { get; set; }
        public int DailyTillMinutes { get; set; }

        /// <summary>Days of a weekly schedule.</summary>
        public List<DayOfWeek> WeekDays
        {
            get { return m_weekDays; }
            set { m_weekDays = value ?? new List<DayOfWeek>(); }
        }

        /// <summary>Day and week of a monthly schedule.</summary>
        public DayOfWeek DayOfWeek { get; set; }
        public WeekNumber WeekNumber { get; set; }

        /// <summary>Day number of a day-of-month schedule; beyond the month's end it means its last day.</summary>
        public int DayOfMonth { get; set; }

        /// <summary>Run a run that was missed while the computer was off.</summary>
        public bool ForceMissed { get; set; }

        /// <summary>How long a run may last before it is stopped; MaxValue for no limit.</summary>
        [XmlIgnore]
        public TimeSpan StopAfter { get; set; }

        /// <summary>XML form of StopAfter.</summary>
        [XmlElement("StopAfter")]
        public long StopAfterTicks
        {
            get { return StopAfter.Ticks; }
            set { StopAfter = new TimeSpan(value); }
        }

        public ScheduleSettings Clone()
        {
            var copy = (ScheduleSettings)MemberwiseClone();
            copy.m_weekDays = new List<DayOfWeek>(m_weekDays);
            return copy;
        }

        /// <summary>
        /// The next run after now; DateTime.MinValue when the schedule is off or never runs again.
        /// </summary>
        public DateTime GetNextExecutionTime()
        {
            return GetNextExecutionTime(DateTime.Now);
        }

        /// <summary>
        /// The first run strictly after the given time; DateTime.MinValue for none.
        /// </summary>
        public DateTime GetNextExecutionTime(DateTime after)
        {
            if (!Enabled)
                return DateTime.MinValue;

            switch (RecurType)
            {
                case RecurType.Once:
                    return OnceDate > after ? OnceDate : DateTime.MinValue;

                case RecurType.Periodically:
                    return NextPeriodical(after);

                case RecurType.Daily:
                    return NextOnDays(after, d => true);

                case RecurType.Weekly:
                    if (WeekDays.Count == 0)
                        return DateTime.MinValue;
                    return NextOnDays(after, d => WeekDays.Contains(d.DayOfWeek));

                case RecurType.Monthly:
                    return NextOnDays(after, IsWeekdayOfMonth);

                case RecurType.DayOfMonth:
                    return NextOnDays(after, IsDayOfMonth);

                default:
                    // Continuous, forward and manual kinds have no time of their own.
                    return DateTime.MinValue;
            }
        }

        private DateTime NextPeriodical(DateTime after)
        {
            int period = Minutes > 0 ? Minutes : DailyRecurrencePeriod;
            if (period <= 0)
                return OnceDate > after ? OnceDate : DateTime.MinValue;
            if (OnceDate > after)
                return OnceDate;
            long steps = (long)((after - OnceDate).TotalMinutes / period) + 1;
            DateTime next = OnceDate.AddMinutes(steps * (double)period);
            // Rounding of the minutes may leave the step on or before the given time.
            while (next <= after)
                next = next.AddMinutes(period);
            return next;
        }

        /// <summary>
        /// The first run time after the given one on a day that the filter accepts, looking at most
        /// a little over a year ahead.
        /// </summary>
        private DateTime NextOnDays(DateTime after, Func<DateTime, bool> dayFilter)
        {
            DateTime day = after.Date;
            for (int i = 0; i < 400; i++, day = day.AddDays(1))
            {
                if (!dayFilter(day))
                    continue;
                foreach (DateTime time in TimesOfDay(day))
                {
                    if (time > after)
                        return time;
                }
            }
            return DateTime.MinValue;
        }

        private IEnumerable<DateTime> TimesOfDay(DateTime day)
        {
            if (!DailyRecurrence)
            {
                yield return day.AddHours(Hour).AddMinutes(Minutes).AddSeconds(Seconds);
                yield break;
            }
            DateTime from = day.AddHours(DailyFromHour).AddMinutes(DailyFromMinutes);
            DateTime till = day.AddHours(DailyTillHour).AddMinutes(DailyTillMinutes);
            if (till < from)
                till = till.AddDays(1);
            int period = DailyRecurrencePeriod > 0 ? DailyRecurrencePeriod : 60;
            for (DateTime t = from; t <= till; t = t.AddMinutes(period))
                yield return t;
        }

        private bool IsDayOfMonth(DateTime day)
        {
            int last = DateTime.DaysInMonth(day.Year, day.Month);
            int wanted = DayOfMonth < 1 ? 1 : (DayOfMonth > last ? last : DayOfMonth);
            return day.Day == wanted;
        }

        private bool IsWeekdayOfMonth(DateTime day)
        {
            if (day.DayOfWeek != DayOfWeek)
                return false;
            int last = DateTime.DaysInMonth(day.Year, day.Month);
            int index = (day.Day - 1) / 7;            // 0 for the first such weekday of the month
            int fromEnd = (last - day.Day) / 7;       // 0 for the last one
            switch (WeekNumber)
            {
                case WeekNumber.First: return index == 0;
                case WeekNumber.Second: return index == 1;
                case WeekNumber.Third: return index == 2;
                case WeekNumber.Fourth: return index == 3;
                case WeekNumber.Penultimate: return fromEnd == 1;
                case WeekNumber.Last: return fromEnd == 0;
            }
            return false;
        }

        /// <summary>Short name of the day in the current culture (Mon, Tue...).</summary>
        public static string DayOfWeekToString(DayOfWeek day)
        {
            return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(day);
        }

        public override string ToString()
        {
            switch (RecurType)
            {
                case RecurType.Once:
                    return string.Format("{0} {1}", RecurType, OnceDate);
                case RecurType.Weekly:
                    return string.Format("{0} {1} {2:00}:{3:00}:{4:00}", RecurType, string.Join(",", WeekDays), Hour, Minutes, Seconds);
                case RecurType.Periodically:
                    return string.Format("{0} {1} every {2} min", RecurType, OnceDate, Minutes);
                default:
                    return string.Format("{0} {1:00}:{2:00}:{3:00}", RecurType, Hour, Minutes, Seconds);
            }
        }
    }

    /// <summary>
    /// Bandwidth limits of a window of the bandwidth schedule, in KB per second.
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class Bandwidth
    {
        public bool BandwidthLimitEnabled { get; set; }
        public long BandwidthLimit { get; set; }
        public bool BandwidthLocalLimitEnabled { get; set; }
        public long BandwidthLocalLimit { get; set; }
    }

    /// <summary>
    /// Plans that run a full backup on a schedule of their own.
    /// </summary>
    public interface IFullSchedule
    {
        bool UseFullSchedule { get; }
        ScheduleSettings ForceFullSchedule { get; set; }
        bool ForceFullApplyDiffSizeCondition { get; set; }
        int ForceFullDiffSizeCondition { get; set; }
    }

    public delegate void SchedulerEventHandler(object sender, SchedulerEventArgs e);

    /// <summary>
    /// A task of the TaskScheduler: fires at the next time of its schedule.
    /// </summary>
    public abstract class BaseScheduledTask
    {
        private ScheduleSettings m_schedule;

        /// <param name="taskName">The settings folder the task's plan belongs to.</param>
        /// <param name="name">Name shown in the scheduler's log.</param>
        protected BaseScheduledTask(string taskName, string name, Guid id, ScheduleSettings settings)
        {
            StartFolderName = taskName;
            Name = name;
            ID = id;
            m_schedule = settings;
        }

        protected BaseScheduledTask(string taskName, Guid id)
            : this(taskName, null, id, null)
        {
        }

        public Guid ID { get; protected set; }

        public string Name { get; protected set; }

        /// <summary>The settings folder of the plan; the folder the scheduler starts it with.</summary>
        public string StartFolderName { get; protected set; }

        /// <summary>When several tasks of one plan fire together, the one with the lowest value runs.</summary>
        public int Priority { get; protected set; }

        /// <summary>One-shot tasks leave the scheduler once they fired.</summary>
        public bool RemoveFromSchedulerAfterStart { get; protected set; }

        public event EventHandler ScheduleUpdated;

        public ScheduleSettings Schedule
        {
            get { return m_schedule; }
            set
            {
                m_schedule = value;
                var handler = ScheduleUpdated;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        /// <summary>DateTime.MinValue when the task has no (further) time.</summary>
        public virtual DateTime GetNextExecutionTime()
        {
            return m_schedule == null ? DateTime.MinValue : m_schedule.GetNextExecutionTime();
        }

        /// <summary>The first time of the task strictly after the given one; DateTime.MinValue for none.</summary>
        public virtual DateTime GetNextExecutionTime(DateTime after)
        {
            return m_schedule == null ? DateTime.MinValue : m_schedule.GetNextExecutionTime(after);
        }

        public override string ToString()
        {
            return Name ?? ID.ToString();
        }
    }
}
