using System;

namespace TorbeRo.Backup.VM
{
    /// <summary>
    /// Progress of a long server-side operation (a VMware snapshot or disk transfer, an SQL Server
    /// backup or restore): how far it is out of a total, and its percentage.
    /// </summary>
    public class ProgressEventArgs2 : EventArgs
    {
        private readonly int progress;
        private readonly int total;

        public ProgressEventArgs2(int progress, int total)
        {
            this.progress = progress;
            this.total = total;
        }

        public int GetProgress()
        {
            return progress;
        }

        public int GetTotal()
        {
            return total;
        }

        /// <summary>The progress as a percentage of the total (0 when the total is 0).</summary>
        public int Percent
        {
            get { return total == 0 ? 0 : (int)((long)progress * 100 / total); }
        }
    }
}
