using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.PlanHistory;

namespace TorbeRo.Backup.Console.Dialogs
{
    /// <summary>
    /// Compares a stored version of a file with the file on this computer, chunk by chunk: the
    /// local file is read and hashed per chunk (as a differential backup does) and each hash is
    /// checked against the chunk hashes the history keeps for the version and the versions it
    /// builds on. While reading it shows the elapsed time, the time left and the disk read speed;
    /// at the end, how many chunks (and bytes) differ.
    /// </summary>
    public class FileDifferences : Form
    {
        private readonly FileVersionItem2 m_item;
        private readonly BackgroundWorker m_worker = new BackgroundWorker();
        private readonly DateTime m_start = DateTime.Now;

        private Label lblFile;
        private ProgressBar progressBar;
        private Label lblElapsedTime;
        private Label lblTimeLeft;
        private Label lblDiskReadSpeed;
        private Label lblResult;
        private Button btnClose;

        public FileDifferences(FileVersionItem2 item)
        {
            m_item = item;
            InitializeComponent();
            lblFile.Text = item.LocalPath;
            m_worker.WorkerReportsProgress = true;
            m_worker.WorkerSupportsCancellation = true;
            m_worker.DoWork += Worker_DoWork;
            m_worker.ProgressChanged += Worker_ProgressChanged;
            m_worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            m_worker.RunWorkerAsync();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            m_worker.CancelAsync();
            base.OnFormClosing(e);
        }

        /// <summary>Result: { changed chunks, all chunks, changed bytes }.</summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            FileVersion version = m_item.Id();
            // The version and the versions it builds on, newest first.
            List<FileVersion> versions = new List<FileVersion>();
            for (FileVersion v = version; v != null; v = v.DifferentialParent as FileVersion)
            {
                versions.Add(v);
            }
            DatabaseUtil database = SqliteDatabaseAccessor.GetDatabaseUtil(((BackupItem)m_item).Database.GetConnection(), false);

            long changedChunks = 0;
            long changedBytes = 0;
            using (LocalFileHasher hasher = new LocalFileHasher(m_item.LocalPath, m_item.LocalPath, version.DifferentialPageSize))
            {
                hasher.Progress += (s, pe) =>
                {
                    m_worker.ReportProgress((int)pe.PercentComplete, pe);
                    pe.IsCompleted = m_worker.CancellationPending;
                };
                while (hasher.CurrentChunkIndex < hasher.ChunkCount)
                {
                    uint start = hasher.CurrentChunkIndex;
                    List<FileFingerprint> chunks = hasher.ReadChunks();
                    if (chunks.Count == 0 || m_worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    Dictionary<uint, FileFingerprint> stored = database.GetDifferentialVersionMd5s(versions, hasher.ChunkCount, start, (uint)chunks.Count);
                    foreach (FileFingerprint chunk in chunks)
                    {
                        FileFingerprint storedChunk;
                        // A chunk's index is its fingerprint's Checksum.
                        if (!stored.TryGetValue(chunk.Checksum, out storedChunk) || !storedChunk.Equals(chunk))
                        {
                            changedChunks++;
                            changedBytes += hasher.ChunkSize;
                        }
                    }
                }
                e.Result = new long[] { changedChunks, hasher.ChunkCount, changedBytes };
            }
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressEventArgs progress = (ProgressEventArgs)e.UserState;
            progressBar.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
            TimeSpan elapsed = DateTime.Now - m_start;
            lblElapsedTime.Text = Resources.FileDifferences_ElapsedTime + " " + SizeFormatter.Format(elapsed);
            // ItemIndex carries the read speed in bytes per second.
            long speed = progress.ItemIndex;
            lblDiskReadSpeed.Text = Resources.FileDifferences_DiskReadSpeed + " " + SizeFormatter.ByteTransferSpeed(speed);
            if (progress.PercentComplete > 0)
            {
                TimeSpan left = TimeSpan.FromSeconds(elapsed.TotalSeconds * (100 - progress.PercentComplete) / progress.PercentComplete);
                lblTimeLeft.Text = Resources.FileDifferences_TimeLeft + " " + SizeFormatter.Format(left);
            }
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            if (e.Error != null)
            {
                Log.ErrorWithException(Localization.ResourceKeys.ErrorFileDifferencesDialog(), e.Error);
                lblResult.Text = e.Error.Message;
                return;
            }
            if (e.Cancelled)
            {
                return;
            }
            long[] result = (long[])e.Result;
            progressBar.Value = 100;
            lblTimeLeft.Text = Resources.FileDifferences_TimeLeft + " " + SizeFormatter.Format(TimeSpan.Zero);
            lblResult.Text = string.Format("{0} / {1} ({2})", result[0], result[1], SizeFormatter.Format(result[2]));
        }

        private void InitializeComponent()
        {
            lblFile = new Label();
            progressBar = new ProgressBar();
            lblElapsedTime = new Label();
            lblTimeLeft = new Label();
            lblDiskReadSpeed = new Label();
            lblResult = new Label();
            btnClose = new Button();
            SuspendLayout();
            lblFile.AutoEllipsis = true;
            lblFile.Location = new Point(12, 12);
            lblFile.Name = "lblFile";
            lblFile.Size = new Size(400, 20);
            progressBar.Location = new Point(12, 38);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(400, 20);
            lblElapsedTime.Location = new Point(12, 66);
            lblElapsedTime.Name = "lblElapsedTime";
            lblElapsedTime.Size = new Size(400, 20);
            lblElapsedTime.Text = Resources.FileDifferences_ElapsedTime;
            lblTimeLeft.Location = new Point(12, 90);
            lblTimeLeft.Name = "lblTimeLeft";
            lblTimeLeft.Size = new Size(400, 20);
            lblTimeLeft.Text = Resources.FileDifferences_TimeLeft;
            lblDiskReadSpeed.Location = new Point(12, 114);
            lblDiskReadSpeed.Name = "lblDiskReadSpeed";
            lblDiskReadSpeed.Size = new Size(400, 20);
            lblDiskReadSpeed.Text = Resources.FileDifferences_DiskReadSpeed;
            lblResult.Location = new Point(12, 138);
            lblResult.Name = "lblResult";
            lblResult.Size = new Size(400, 20);
            lblResult.Text = "lblResult";
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new Point(337, 166);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.Text = "btnClose";
            AcceptButton = btnClose;
            CancelButton = btnClose;
            ClientSize = new Size(424, 201);
            Controls.Add(lblFile);
            Controls.Add(progressBar);
            Controls.Add(lblElapsedTime);
            Controls.Add(lblTimeLeft);
            Controls.Add(lblDiskReadSpeed);
            Controls.Add(lblResult);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FileDifferences";
            StartPosition = FormStartPosition.CenterParent;
            Text = "FileDifferences";
            ResumeLayout(false);
        }
    }
}
