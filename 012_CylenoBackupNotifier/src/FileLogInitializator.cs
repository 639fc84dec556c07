/*
 * Opens a new file log when constructed and brackets the run with start and end banners, logging
 * the multi-session mode and the Terminal Services session ID of the process at start.
 */
using System;
using System.Diagnostics;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    internal class FileLogInitializator : IComponent, IDisposable
    {
        public FileLogInitializator(IComponents components)
        {
            Log.NewFileLog(Log.GetPreferedLogPath(@"Util.CylenoBackupNotifier.log"));

            Log.Message(@"[NOTIFIER] ------- Started new session of Cyleno Backup & Replication Notifier utility -------");
            Log.Message(@"[NOTIFIER] Multi session mode: {0}", SOptions.Instance.MultiSessionMode);
            Log.Message(@"[NOTIFIER] Terminal Services session ID: {0}", Process.GetCurrentProcess().SessionId);
        }

        public Guid Id
        {
            get { return new Guid(@"{2A867760-14E2-4754-B3E5-F77EE64C7036}"); }
        }

        /// <summary>
        /// Called from Components.Dispose, which disposes every registered component that
        /// implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            Log.Message(@"[NOTIFIER] ------- Cyleno Backup & Replication Notifier utility is terminating -------");
        }
    }
}
