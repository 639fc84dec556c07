using System.Globalization;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using System;

namespace TorbeRo.Backup.Engine.Utils.Schedule
{
    /// <summary>
    /// Store one day schedule with This DayStartTime and DayFinishTime
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class WeekPeriodSchedule
    {
        /// <summary>
        /// Starts empty, so a new schedule applies on no day until days are added.
        /// </summary>
        private List<DayOfWeek> m_weekDays = new List<DayOfWeek>();

        public WeekPeriodSchedule() { }

        /// <summary>
        /// Days Of Week to perform action
        /// </summary>
        public List<DayOfWeek> WeekDays
        {
            get { return m_weekDays; }
            set { m_weekDays = value; }
        }

        /// <summary>
        /// Day Start Time
        /// </summary>
        [XmlIgnore]
        public DateTime DayStartTime { get; set; }

        /// <summary>
        /// Day Finish Time
        /// </summary>
        [XmlIgnore]
        public DateTime DayFinishTime { get; set; }

        /// <summary>
        /// Day Start Time in HH:mm:ss format using invariant culture
        /// </summary>
        [XmlElement(ElementName = "DayStartTime")]
        public String DayStartSerialization
        {
            get
            {
                // Only the time of day is written; the date part of DayStartTime is lost on a
                // round trip.
                return DayStartTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            }
            set
            {
                // Throws FormatException unless the text is exactly HH:mm:ss, for example
                // "14:00:00"; the date part becomes today.
                DayStartTime = DateTime.ParseExact(value, "HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Day Finish Time in HH:mm:ss format using invariant culture
        /// </summary>
        [XmlElement(ElementName = "DayFinishTime")]
        public String DayFinishSerialization
        {
            get
            {
                return DayFinishTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            }
            set
            {
                // Same strict HH:mm:ss parse as the start time; a value like "4:00:00" is
                // rejected.
                DayFinishTime = DateTime.ParseExact(value, "HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Return boolean which is true if the defined schedule is applied for current Date and Time
        /// </summary>
        /// <returns>true, if the schedule is applied</returns>
        public bool IsAppliedForCurrentTime()
        {
            return IsAppliedForDate(DateTime.Now);
        }


        /// <summary>
        /// Return boolean which is true if defined schedule is applied for the specified date
        /// </summary>
        /// <param name="date">Date</param>
        /// <returns>True,if the schedule is applied</returns>
        public bool IsAppliedForDate(DateTime date)
        {
            //First define if the defined period is applied for corresponding day of week
            DayOfWeek dayOfWeek = date.DayOfWeek;

            // The day check uses the date's own weekday, so in a window past midnight the early
            // hours count only on listed days.
            if (!WeekDays.Contains(dayOfWeek))
            {
                return false;
            }

            //Now test the time in the duration
            /*
                Start Time     Finish Time    Result
                2PM            4PM
                < 2PM          2P < < 4PM      !CASE 0
                2PM < 4PM       4PM            CASE 1
                2PM < 4PM      < 4PM           CASE 2
                2PM <          > 4PM < 2PM     CASE 3
            */

            if (DayFinishTime >= DayStartTime) //CASE1 CASE2
            {
                {
                    // Start is inclusive and finish exclusive: for 14:00 to 16:00, 14:00 applies
                    // and 16:00 does not.
                    if (date.TimeOfDay >= this.DayStartTime.TimeOfDay) //CASE1
                    {
                        if (date.TimeOfDay < this.DayFinishTime.TimeOfDay)
                        {
                            return true;
                        }
                    }
                }
            }
            else //CASE3
            {
                // Window wraps midnight: for 16:00 to 04:00, 03:59 and 16:00 apply, 04:00 and
                // 15:59 do not.
                if (date.TimeOfDay < this.DayFinishTime.TimeOfDay || //00-04
                    date.TimeOfDay >= this.DayStartTime.TimeOfDay)//16-24
                {
                    return true;
                }
            }

          
            // Equal start and finish times give an empty window, so nothing applies.
            return false;
        }

        /// <summary>
        /// Convert this schedule to new schedule representation
        /// </summary>
        public virtual List<ScheduleSettings> GetScheduleSettings()
        {
            List<ScheduleSettings> retVal = new List<ScheduleSettings>();
            // An empty day list or a zero-length window yields no settings at all.
            if (this.WeekDays.Count == 0 ||
                this.DayFinishTime.TimeOfDay == this.DayStartTime.TimeOfDay)
            {
                return retVal;
            }

            // One weekly entry fires at the window start on the selected days.
            var startSch = new ScheduleSettings();
            startSch.Enabled = true;
            startSch.RecurType = RecurType.Weekly;
            startSch.DailyRecurrence = false;
            startSch.Hour = DayStartTime.Hour;
            startSch.Minutes = DayStartTime.Minute;
            startSch.Seconds = DayStartTime.Second;

            startSch.WeekDays.Clear();
            startSch.WeekDays.AddRange(WeekDays);

            retVal.Add(startSch);

            // A second weekly entry fires at the window finish on the same days.
            var finishSch = new ScheduleSettings();
            finishSch.Enabled = true;
            finishSch.RecurType = RecurType.Weekly;
            finishSch.DailyRecurrence = false;
            finishSch.Hour = DayFinishTime.Hour;
            finishSch.Minutes = DayFinishTime.Minute;
            finishSch.Seconds = DayFinishTime.Second;

            finishSch.WeekDays.Clear();
            finishSch.WeekDays.AddRange(WeekDays);

            retVal.Add(finishSch);


            // Finish earlier than start means the window crosses midnight, so a daily entry at
            // 00:00 is added as a third setting.
            if (DayFinishTime.TimeOfDay < DayStartTime.TimeOfDay)
            {
                var dayChangeSch = new ScheduleSettings();
                dayChangeSch.Enabled = true;
                dayChangeSch.RecurType = RecurType.Daily;
                dayChangeSch.DailyRecurrence = false;
                dayChangeSch.Hour = 0;
                dayChangeSch.Minutes = 0;
                dayChangeSch.Seconds = 0;

                retVal.Add(dayChangeSch);
            }

            return retVal;
        }
    }
}
