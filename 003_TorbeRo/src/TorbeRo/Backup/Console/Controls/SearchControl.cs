using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Base.StreamImpl;

namespace TorbeRo.Backup.Console.Controls
{
    /// <summary>The found item the user asked to go to in the storage tree.</summary>
    public class GoToItemEventArgs : EventArgs
    {
        public GoToItemEventArgs(BackupItem contentHolder)
        {
            ContentHolder = contentHolder;
        }

        public BackupItem ContentHolder { get; private set; }
    }

    /// <summary>
    /// Search pane of the storage browser (the right view while searching): finds file names in
    /// the history of every account in the background, as the search dialog does, and lists
    /// them; double-click or Enter on a row raises GoToItemClick, the close button CloseClick.
    /// </summary>
    public class SearchControl : UserControl
    {
        private readonly List<BackupItem> m_searchResult = new List<BackupItem>();
        private readonly NeverCancelable m_cancelSearch = new NeverCancelable();

        private TextBox txtFind;
        private Button btnFind;
        private Button btnStop;
        private Button btnClose;
        private ListView listView;
        private BackgroundWorker backgroundSearch;
        private Timer timer;

        public event EventHandler<GoToItemEventArgs> GoToItemClick;
        public event EventHandler CloseClick;

        public SearchControl()
        {
            InitializeComponent();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            txtFind.Focus();
        }

        private void listView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // Rows past the current count can be asked for while a new search clears the list.
            var results = m_searchResult;
            if (e.ItemIndex >= results.Count)
            {
                e.Item = new ListViewItem(string.Empty);
                e.Item.SubItems.Add(string.Empty);
                return;
            }
            e.Item = CreateResultItem(results[e.ItemIndex]);
        }

        /// <summary>The row of one found item: its name and the account it was found on.</summary>
        internal static ListViewItem CreateResultItem(BackupItem path)
        {
            var item = new ListViewItem(path.GetName());
            item.SubItems.Add(path.Database.GetConnection().GetSettings().DisplayName);
            return item;
        }

        private void backgroundSearch_DoWork(object sender, DoWorkEventArgs e)
        {
            Search((BackgroundWorker)sender, e, m_searchResult, m_cancelSearch);
        }

        /// <summary>
        /// Finds the file names that match e.Argument in the history of every account and adds
        /// them to results, as the search dialog does. The worker's cancellation is checked
        /// before and after opening each account and after each found item; cancel also stops a
        /// running search.
        /// </summary>
        internal static void Search(BackgroundWorker bw, DoWorkEventArgs e, List<BackupItem> results, NeverCancelable cancel)
        {
            var searchString = (string)e.Argument;
            results.Clear();
            foreach (BaseConnection baseConnection in EngineSettings.Instance.Accounts)
            {
                if (bw.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                var connection = new CloudHistoryDatabase(baseConnection, true, true);
                if (bw.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                foreach (BackupItem path in connection.EnumerateMatchingFolders(string.Empty, searchString, cancel))
                {
                    results.Add(path);
                    if (bw.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        private void backgroundSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            timer.Stop();
            listView.VirtualListSize = m_searchResult.Count;
            listView.Refresh();
            txtFind.Enabled = true;
            btnFind.Enabled = true;
            btnStop.Enabled = false;
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            if (backgroundSearch.IsBusy)
                return;
            txtFind.Enabled = false;
            btnFind.Enabled = false;
            btnStop.Enabled = true;
            m_cancelSearch.SetCancel(false);
            m_searchResult.Clear();
            listView.VirtualListSize = 0;
            backgroundSearch.RunWorkerAsync(txtFind.Text);
            timer.Start();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            backgroundSearch.CancelAsync();
            m_cancelSearch.Cancel();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (CloseClick != null)
                CloseClick(this, EventArgs.Empty);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            listView.VirtualListSize = m_searchResult.Count;
            listView.Refresh();
        }

        private void GoToSelected()
        {
            if (listView.SelectedIndices.Count == 0 || GoToItemClick == null)
                return;
            int index = listView.SelectedIndices[0];
            if (index < m_searchResult.Count)
                GoToItemClick(this, new GoToItemEventArgs(m_searchResult[index]));
        }

        private void listView_DoubleClick(object sender, EventArgs e)
        {
            GoToSelected();
        }

        private void listView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                GoToSelected();
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && btnFind.Enabled)
                btnFind_Click(sender, e);
        }

        private void InitializeComponent()
        {
            txtFind = new TextBox();
            btnFind = new Button();
            btnStop = new Button();
            btnClose = new Button();
            listView = new ListView();
            backgroundSearch = new BackgroundWorker();
            timer = new Timer();
            SuspendLayout();
            txtFind.Location = new Point(6, 8);
            txtFind.Name = "txtFind";
            txtFind.Size = new Size(220, 20);
            txtFind.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtFind.KeyDown += txtFind_KeyDown;
            btnFind.Location = new Point(232, 6);
            btnFind.Name = "btnFind";
            btnFind.Text = "btnFind";
            btnFind.Size = new Size(75, 23);
            btnFind.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnFind.Click += btnFind_Click;
            btnStop.Location = new Point(313, 6);
            btnStop.Name = "btnStop";
            btnStop.Text = "btnStop";
            btnStop.Size = new Size(75, 23);
            btnStop.Enabled = false;
            btnStop.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnStop.Click += btnStop_Click;
            btnClose.Location = new Point(394, 6);
            btnClose.Name = "btnClose";
            btnClose.Text = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.Click += btnClose_Click;
            listView.Location = new Point(6, 36);
            listView.Name = "listView";
            listView.Size = new Size(463, 258);
            listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.MultiSelect = false;
            listView.VirtualMode = true;
            listView.Columns.Add("colName", "colName", 300);
            listView.Columns.Add("colAccount", "colAccount", 150);
            listView.RetrieveVirtualItem += listView_RetrieveVirtualItem;
            listView.DoubleClick += listView_DoubleClick;
            listView.KeyDown += listView_KeyDown;
            backgroundSearch.WorkerSupportsCancellation = true;
            backgroundSearch.DoWork += backgroundSearch_DoWork;
            backgroundSearch.RunWorkerCompleted += backgroundSearch_RunWorkerCompleted;
            timer.Interval = 1000;
            timer.Tick += timer_Tick;
            Controls.Add(txtFind);
            Controls.Add(btnFind);
            Controls.Add(btnStop);
            Controls.Add(btnClose);
            Controls.Add(listView);
            Name = "SearchControl";
            Size = new Size(475, 300);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
