/*
 * Event data that carries the ScheduleSettings of a changed schedule; the value is set once, in
 * the constructor.
 */
using System;
using TorbeRo.Backup.Engine.Utils.Schedule;

namespace TorbeRo.Backup.Console.Controls.Schedule
{
    public class ScheduleChangedEventArgs : EventArgs
    {
        public ScheduleSettings Schedule
        {
            get;
            private set;
        }

        public ScheduleChangedEventArgs(ScheduleSettings schedule)
        {
            Schedule = schedule;
        }
    }
}
