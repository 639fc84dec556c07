using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue;
using Xunit;

namespace Client.Tests
{
    /// <summary>Hands commands to a queue engine the way the engine's BackupQueue does and waits for the end.</summary>
    internal static class QueueRunner
    {
        /// <summary>
        /// Creates the commands for the request, runs them on a fresh engine and blocks until that
        /// engine reports idle. The queued items are returned so callers can read each Status after
        /// the run.
        /// </summary>
        public static List<QueuedItem> Run(CommandFactory factory, CommandEventArgs request)
        {
            List<BackupCommand> commands = factory.CreateTransferCommands(request);
            QueueEngine queue = QueueManager.Instance.CreateEngine(true, true);
            var idle = new ManualResetEvent(false);
            queue.Start();
            // The idle handler is attached before any item is added, so the wait below is released
            // by this engine's own idle event.
            queue.AddIdleHandler(new EventHandler((s, e) => idle.Set()));
            var items = commands.Select(c => new QueuedItem(c, false)).ToList();
            // The engine's item list is locked while the items go in, as the engine's own callers
            // do.
            lock (queue.GetItems())
            {
                queue.AddAndRun(items);
            }
            // The wait is bounded at two minutes, so a stuck queue fails the test instead of
            // hanging the run.
            Assert.True(idle.WaitOne(TimeSpan.FromMinutes(2)), "queue did not finish");
            return items;
        }

        /// <summary>
        /// Fails on the first item that did not end Done, naming its command, status and error.
        /// </summary>
        public static void AssertDone(List<QueuedItem> items)
        {
            foreach (QueuedItem item in items)
            {
                Assert.True(item.Status == QueueItemStatus.Done, item.Command + ": " + item.Status + " " + item.Command.GetError());
            }
        }
    }
}
