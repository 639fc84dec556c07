using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace TorbeRo.Backup.Engine.Utils.Schedule
{
    /// <summary>
    ///     Provides data for the TaskTriggered event
    /// </summary>
    public class SchedulerEventArgs : EventArgs
    {
        public SchedulerEventArgs(BaseScheduledTask task)
        {
            Task = task;
        }

        public BaseScheduledTask Task { get; set; }

        public RecurType RecurType
        {
            // A missing task or schedule is reported as Once.
            get { return Task == null || Task.Schedule == null ? RecurType.Once : Task.Schedule.RecurType; }
        }
    }

    /// <summary>
    ///     Represents a scheduler that executes tasks at a given time
    /// </summary>
    public class TaskScheduler
    {
        private readonly Dictionary<BaseScheduledTask, DateTime> m_ScheduledTaskList =
            new Dictionary<BaseScheduledTask, DateTime>();

        private object m_BusyLock = new object();
        private readonly object m_ScheduledTaskListLock = new object();
        private SchedulerEventHandler m_TaskTriggered;
        private Timer m_SyncTimer;
        private DateTime m_PreviousTime;
        private bool m_TimerBusy;

        /// <summary>
        ///     Class constructor.
        /// </summary>
        public TaskScheduler()
        {
            m_PreviousTime = DateTime.Now;
            // The timer starts immediately and ticks every second, even before Start is called.
            m_SyncTimer = new Timer(OnSyncTimer, null, 0, 1000);
        }

        /// <summary>
        ///     List of tasks added to the scheduler.
        /// </summary>
        public BaseScheduledTask[] Tasks
        {
            get
            {
                BaseScheduledTask[] tasksArray;
                lock (m_ScheduledTaskListLock)
                {
                    // A snapshot is taken under the lock, so callers can enumerate it while tasks
                    // are being added or removed.
                    tasksArray = new BaseScheduledTask[m_ScheduledTaskList.Keys.Count];
                    m_ScheduledTaskList.Keys.CopyTo(tasksArray, 0);
                }
                return tasksArray;
            }
        }

        /// <summary>
        ///     Enumerates the backup tasks of the specified name and folder.
        /// </summary>
        /// <param name="dir">The name of the cloud folder or repository.</param>
        /// <param name="id">The globally unique identifier assigned to the cloud folder or repository.</param>
        /// <returns>An enumerable collection of backup tasks cast as <see cref="BaseScheduledTask" /> objects.</returns>
        public IEnumerable<BaseScheduledTask> GetTasks(string dir, Guid id)
        {
            var tasks = new List<BaseScheduledTask>();
            foreach (BaseScheduledTask task in Tasks)
            {
                if (task.ID == id && String.CompareOrdinal(task.StartFolderName, dir) == 0)
                    tasks.Add(task);
            }
            return tasks;
        }

        /// <summary>
        ///     Event handler that is invoked when a task should be executed.
        /// </summary>
        public event SchedulerEventHandler TaskTriggered
        {
            // The accessors lock on the scheduler instance, not on the task-list lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_TaskTriggered = (SchedulerEventHandler) Delegate.Combine(m_TaskTriggered, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_TaskTriggered = (SchedulerEventHandler) Delegate.Remove(m_TaskTriggered, value); }
        }

        /// <summary>
        ///     Adds a new task to the scheduler.
        /// </summary>
        /// <param name="task">Task to add</param>
        public void AddTask(BaseScheduledTask task)
        {
            lock (m_ScheduledTaskListLock)
            {
                // If the same task is added twice, the handler is subscribed twice, but the
                // dictionary keeps one entry because the indexer overwrites it.
                task.ScheduleUpdated += task_ScheduleUpdated;
                // Tasks are keyed by instance. The stored time is what OnSyncTimer compares
                // against.
                m_ScheduledTaskList[task] = task.GetNextExecutionTime();
                Log2.InfoFormat3("Task '{0}' added to scheduler. Next execution time {1}", task,
                    NextExecutionTimeToString(task.GetNextExecutionTime()));
            }
        }

        /// <summary>
        ///     Adds a range of on-demand tasks.
        /// </summary>
        /// <param name="tasks">Collection of tasks to add.</param>
        public void AddTaskRange(IEnumerable<BaseScheduledTask> tasks)
        {
            foreach (BaseScheduledTask task in tasks)
            {
                AddTask(task);
            }
        }

        /// <summary>
        ///     Checks if the scheduler contains the specified task.
        /// </summary>
        /// <param name="task">Task to check.</param>
        /// <returns>True if the scheduler contains the task; otherwise false.</returns>
        public bool ContainsTask(BaseScheduledTask task)
        {
            bool res;
            lock (m_ScheduledTaskListLock)
            {
                res = m_ScheduledTaskList.ContainsKey(task);
            }
            return res;
        }

        /// <summary>
        ///     Triggered when any task is updated.
        /// </summary>
        /// <param name="sender">Object that invoked the delegate.</param>
        /// <param name="e">EventArgs of the event.</param>
        private void task_ScheduleUpdated(object sender, EventArgs e)
        {
            lock (m_ScheduledTaskListLock)
            {
                var task = (BaseScheduledTask) sender;
                m_ScheduledTaskList[task] = task.GetNextExecutionTime();
                Log2.InfoFormat3("Task '{0}' updated in scheduler. Next execution time {1}", task,
                    NextExecutionTimeToString(task.GetNextExecutionTime()));
            }
        }

        /// <summary>
        ///     Removes all tasks from the scheduler
        /// </summary>
        public void ClearTasks()
        {
            lock (m_ScheduledTaskListLock)
            {
                // Iterating Tasks takes a snapshot, so removing entries inside the loop is
                // allowed. The lock can be re-entered on the same thread.
                foreach (BaseScheduledTask task in Tasks)
                {
                    m_ScheduledTaskList.Remove(task);
                    task.ScheduleUpdated -= task_ScheduleUpdated;
                }
                Log2.WarnFormat2("All tasks removed from scheduler.", new object[0]);
            }
        }

        /// <summary>
        ///     Removes the specified task from the scheduler.
        /// </summary>
        /// <param name="task">Task to remove.</param>
        public void DeleteTask(BaseScheduledTask task)
        {
            lock (m_ScheduledTaskListLock)
            {
                task.ScheduleUpdated -= task_ScheduleUpdated;
                if (m_ScheduledTaskList.ContainsKey(task))
                    m_ScheduledTaskList.Remove(task);
                Log2.InfoFormat4("Task '{0}' removed from scheduler.", task);
            }
        }

        /// <summary>
        ///     Triggered at a scheduled time. Compares scheduled tasks to be executed with the current time.
        /// </summary>
        /// <param name="obj">Object that invoked the delegate.</param>
        private void OnSyncTimer(object obj)
        {
            // If a tick overlaps one that is still running, it returns at once instead of queuing
            // behind it.
            lock (m_BusyLock)
            {
                if (m_TimerBusy)
                    return;
                m_TimerBusy = true;
            }

            DateTime currentTime = DateTime.Now;

            lock (m_ScheduledTaskListLock)
            {
                //create list of tasks to remove after event processing
                var taskRemovalList = new List<BaseScheduledTask>();

                var taskToExecuteList = new List<BaseScheduledTask>();

                foreach (BaseScheduledTask task in Tasks)
                {
                    DateTime scheduleTime = m_ScheduledTaskList[task];
                    // A task fires when its time falls inside (previous tick, now]. That way each
                    // time fires once even if ticks drift. A time of DateTime.MinValue never
                    // fires.
                    if (m_PreviousTime < scheduleTime && currentTime >= scheduleTime)
                    {
                        taskToExecuteList.Add(task);
                        if (task.RemoveFromSchedulerAfterStart)
                        {
                            taskRemovalList.Add(task);
                            Log2.InfoFormat4("Task '{0}' event occurred.", task);
                        }
                        else
                        {
                            // A recurring task gets its next time set before handlers run, so a
                            // slow handler cannot make it fire twice.
                            m_ScheduledTaskList[task] = task.GetNextExecutionTime();
                            Log2.InfoFormat3("Task '{0}' event occurred. Next execution time {1}", task,
                                NextExecutionTimeToString(m_ScheduledTaskList[task]));
                        }
                    }
                }

                // Tasks that share an ID and are due on the same tick collapse into one event.
                var eventArgs = new Dictionary<Guid, SchedulerEventArgs>();

                foreach (BaseScheduledTask task in taskToExecuteList)
                {
                    if (eventArgs.ContainsKey(task.ID))
                    {
                        BaseScheduledTask droppedTask;
                        // The lower Priority value wins. On a tie, the task seen first is kept.
                        if (eventArgs[task.ID].Task.Priority > task.Priority)
                        {
                            droppedTask = eventArgs[task.ID].Task;
                            eventArgs[task.ID].Task = task;
                        }
                        else
                        {
                            droppedTask = task;
                        }
                        Log2.InfoFormat3("Task '{0}' event skipped. {1} is scheduled for the same time", droppedTask,
                            eventArgs[task.ID].Task);
                    }
                    else
                    {
                        eventArgs[task.ID] = new SchedulerEventArgs(task);
                    }
                }

                foreach (SchedulerEventArgs args in eventArgs.Values)
                {
                    // Handlers run synchronously under the task-list lock and on the timer thread,
                    // so a slow handler delays every other tick.
                    if (m_TaskTriggered != null)
                        m_TaskTriggered(null, args);
                }

                //remove elapsed tasks from scheduler
                foreach (BaseScheduledTask task in taskRemovalList)
                {
                    // One-shot tasks are removed only after handlers run, which lets handlers
                    // still find them.
                    DeleteTask(task);
                }
            }
            // The previous time moves forward even when no task fired, which keeps the firing
            // window contiguous.
            m_PreviousTime = currentTime;

            m_TimerBusy = false;
        }

        /// <summary>
        ///     Replaces DateTime.Min with "never" string
        /// </summary>
        /// <param name="dt">DateTime to process</param>
        /// <returns></returns>
        public string NextExecutionTimeToString(DateTime dt)
        {
            return dt == DateTime.MinValue ? "never" : dt.ToString();
        }

        /// <summary>
        ///     Starts of the scheduler
        /// </summary>
        public void Start()
        {
            Log2.WarnFormat2("Task scheduler starting timer", new object[0]);
            // Restarts the one-second tick. The first tick fires immediately.
            m_SyncTimer.Change(0, 1000);
        }

        /// <summary>
        ///     Stops of the scheduler
        /// </summary>
        public void Stop()
        {
            Log2.WarnFormat2("Task scheduler stoping timer", new object[0]);
            // Ticks are suspended, but a tick that is already running finishes.
            m_SyncTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }
    }
}
