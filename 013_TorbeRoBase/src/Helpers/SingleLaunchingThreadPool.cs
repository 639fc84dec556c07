using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace TorbeRo.Base
{
    /// <summary>
    /// Watches one folder for files that match a mask and hands each change to
    /// <see cref="Callback"/> on a pool thread. A file is handled by one thread at a time: changes
    /// that arrive while its callback runs are folded into one more call, with the latest change,
    /// after the running one returns. Different files are handled in parallel.
    /// </summary>
    public class SingleLaunchingThreadPool : IDisposable
    {
        /// <summary>The kinds of change that are passed on.</summary>
        [Flags]
        public enum ChangeKinds
        {
            Created = 1,
            Changed = 2,
            Deleted = 4,
            Renamed = 8,
            All = Created | Changed | Deleted | Renamed,
        }

        private readonly FileSystemWatcher watcher;
        private readonly object sync = new object();
        private readonly HashSet<string> running = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, FileSystemEventArgs> pending = new Dictionary<string, FileSystemEventArgs>(StringComparer.OrdinalIgnoreCase);

        public SingleLaunchingThreadPool(string folder, string filter, ChangeKinds kinds)
        {
            watcher = new FileSystemWatcher(folder, filter);
            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.Size;
            if ((kinds & ChangeKinds.Created) != 0)
                watcher.Created += OnEvent;
            if ((kinds & ChangeKinds.Changed) != 0)
                watcher.Changed += OnEvent;
            if ((kinds & ChangeKinds.Deleted) != 0)
                watcher.Deleted += OnEvent;
            if ((kinds & ChangeKinds.Renamed) != 0)
                watcher.Renamed += OnRenamed;
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>Called once per change, never twice at once for the same file.</summary>
        public event FileSystemEventHandler Callback;

        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            OnEvent(sender, e);
        }

        private void OnEvent(object sender, FileSystemEventArgs e)
        {
            lock (sync)
            {
                if (running.Contains(e.FullPath))
                {
                    pending[e.FullPath] = e;
                    return;
                }
                running.Add(e.FullPath);
            }
            ThreadPool.QueueUserWorkItem(Run, e);
        }

        private void Run(object state)
        {
            FileSystemEventArgs e = (FileSystemEventArgs)state;
            while (e != null)
            {
                FileSystemEventHandler handler = Callback;
                if (handler != null)
                    handler(this, e);

                lock (sync)
                {
                    FileSystemEventArgs next;
                    if (pending.TryGetValue(e.FullPath, out next))
                    {
                        pending.Remove(e.FullPath);
                    }
                    else
                    {
                        running.Remove(e.FullPath);
                    }
                    e = next;
                }
            }
        }

        public void Dispose()
        {
            watcher.EnableRaisingEvents = false;
            watcher.Dispose();
        }
    }
}
