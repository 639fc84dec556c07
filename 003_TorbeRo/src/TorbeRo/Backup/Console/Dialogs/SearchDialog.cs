/*
 * One shared search window that looks up backed-up items by name in every configured account and
 * lists the matches in a virtual ListView. Find starts backgroundSearch, which walks
 * EngineSettings.Instance.Accounts, opens each one as a CloudHistoryDatabase and appends each Find
 * match to m_searchResult under a lock. The UI thread reads that shared list: it picks up the size
 * on each timer tick and builds rows on demand in listView_RetrieveVirtualItem. Stop sets the
 * worker's cancel flag and also cancels m_cancelSearch, which is passed into Find.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Media;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Base.StreamImpl;

namespace TorbeRo.Backup.Console.Dialogs
{
    using BackupEntity = BackupItem;
    using BackupPlan = CloudHistoryDatabase;
    [System.Reflection.Obfuscation(Exclude = true)]
    public partial class SearchDialog : Form
    {
        /// <summary>
        /// Created once, when the type is first used; ShowDialog shows and brings forward this same
        /// instance each time.
        /// </summary>
        private static readonly SearchDialog m_searchDialog = new SearchDialog();
        private readonly List<BackupEntity> m_searchResult = new List<BackupEntity>();
        /// <summary>
        /// Token passed to each Find call; Stop cancels it so a running Find can end early, and
        /// btnFind_Click resets it before each search.
        /// </summary>
        private NeverCancelable m_cancelSearch = new NeverCancelable();

        /// <summary>
        /// Default ctor
        /// </summary>
        public SearchDialog()
        {
            InitializeComponent();
        }
        /// <summary>
        ///     Shows search dialog
        /// </summary>
        public static void ShowDialog()
        {
            m_searchDialog.Show();
            m_searchDialog.BringToFront();
        }


        #region Event handlers

        /// <summary>
        ///     Retrieving search results from our internal virtual list
        /// </summary>
        private void listView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            var localSerachResults = m_searchResult;

            BackupEntity path;
            // The count check and the read happen inside the lock, so the worker cannot add or
            // clear between them; the row itself is built outside the lock.
            lock (m_searchResult)
            {
                if (e.ItemIndex >= localSerachResults.Count)
                    return;

                path = localSerachResults[e.ItemIndex];
            }
            var item = new ListViewItem(path.GetName());
            // The Location column shows the display name of the account the match came from.
            item.SubItems.Add(path.GetConnection().GetSettings().DisplayName);
            e.Item = item;
        }

        /// <summary>
        ///     Search action is performed asynchronously in background thread
        /// </summary>
        private void backgroundSearch_DoWork(object sender, DoWorkEventArgs e)
        {
            var bw = (BackgroundWorker) sender;
            var searchString = (string) e.Argument;
            lock (m_searchResult)
                m_searchResult.Clear();
            foreach (BaseConnection baseConnection in EngineSettings.Instance.Accounts)
            {
                // Cancellation is checked before and after opening each account and after every
                // match, so a Stop takes effect at the next of these points.
                if (bw.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                var connection = new BackupPlan(baseConnection, true, true);

                if (bw.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // Each match is added under the lock as soon as the loop receives it, so partial
                // results appear on the next timer tick.
                foreach (BackupEntity path in connection.Find(string.Empty, searchString, m_cancelSearch))
                {
                    lock (m_searchResult)
                        m_searchResult.Add(path);
                    if (bw.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        ///     Called when search action completed
        /// </summary>
        private void backgroundSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs when the search ends, whether it was cancelled or not; it re-enables Find so a
            // new search can start, and shows any worker error in a message box.
            SystemSounds.Asterisk.Play();
            txtFind.Enabled = true;
            btnFind.Enabled = true;
            btnStop.Enabled = false;
            if (e.Error != null)
                MessageBox.Show(this, e.Error.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        ///     Called when asynchronous search request reports some results back to user
        /// </summary>
        private void backgroundSearch_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            listView.VirtualListSize = m_searchResult.Count;
            listView.Refresh();
        }

        /// <summary>
        ///     User clicked on Stop button
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            timer.Stop();
            backgroundSearch.CancelAsync();
            m_cancelSearch.Cancel();
        }

        /// <summary>
        ///     User clicked on Find button
        ///     Lookup clouds for matching files names
        /// </summary>
        private void btnFind_Click(object sender, EventArgs e)
        {
            // Find stays disabled until backgroundSearch completes, which keeps RunWorkerAsync
            // from being called on a busy worker.
            txtFind.Enabled = false;
            btnFind.Enabled = false;
            btnStop.Enabled = true;
            // The token is reset because an earlier Stop left it cancelled.
            m_cancelSearch.SetCancel(false);
            m_searchResult.Clear();
            listView.VirtualListSize = 0;
            backgroundSearch.RunWorkerAsync(txtFind.Text);
            timer.Start();
        }

        private void SearchDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        ///     Just update our form with search results
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Ticks every second while a search runs; setting VirtualListSize to the current count
            // makes the list show the matches found so far.
            listView.VirtualListSize = m_searchResult.Count;
            listView.Refresh();
        }

        #endregion


    }
}
