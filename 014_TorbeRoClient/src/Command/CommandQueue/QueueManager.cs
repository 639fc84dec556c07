using System;
using System.Collections.Generic;
using TorbeRo.Client.Options;

namespace TorbeRo.Client.Command.CommandQueue
{
    /// <summary>Creates the queue engines and counts their unfinished work.</summary>
    public class QueueManager
    {
        private static readonly QueueManager instance = new QueueManager();
        private readonly List<QueueEngine> engines = new List<QueueEngine>();

        /// <summary>The one manager.</summary>
        public static QueueManager Instance
        {
            get { return instance; }
        }

        /// <summary>A new engine.</summary>
        /// <param name="autoStart">The engine starts items as soon as they are added.</param>
        /// <param name="stopOnCancel">After a cancel, items still waiting are dropped.</param>
        public QueueEngine CreateEngine(bool autoStart, bool stopOnCancel)
        {
            var engine = new QueueEngine(this, autoStart, stopOnCancel);
            lock (engines)
            {
                engines.Add(engine);
            }
            return engine;
        }

        internal void Remove(QueueEngine engine)
        {
            lock (engines)
            {
                engines.Remove(engine);
            }
        }

        /// <summary>Number of items that are waiting or running in all engines (0 when all is done).</summary>
        public int GetUnfinishedCount()
        {
            int count = 0;
            lock (engines)
            {
                foreach (QueueEngine engine in engines)
                {
                    count += engine.UnfinishedCount;
                }
            }
            return count;
        }

        /// <summary>
        /// Commands that run at the same time in one engine (AdvancedOptions.ThreadCount, at least 1;
        /// 1 with UseSynchronousTransferForFiles).
        /// </summary>
        internal static int ThreadCount
        {
            get
            {
                AdvancedOptions advanced = AppConfiguration.Instance.Options.AdvancedOptions;
                return advanced.UseSynchronousTransferForFiles ? 1 : Math.Max(1, advanced.ThreadCount);
            }
        }
    }
}
