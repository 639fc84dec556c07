/*
 * Shows one grid row per backed-up database, with a target name that the user picks from the
 * server's existing databases or types in, and checks those names before the wizard moves on. All
 * rows live in m_dataSource, a four-column DataTable that feeds the grid, the summary text and the
 * MSSQLDatabases getter. Setting SQLInstance starts FillDataGrid, which runs
 * getDatabasesWorker_DoWork through a ProgressForm, keeps the returned names in
 * m_existingDatabases and loads them into the RestoreAs combo column. MovedForward compares each
 * target name with that list. Rows added through MSSQLDatabases before the connection is set also
 * have their target names added to the combo list when the load ends.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Engine.Plan;
using DatabaseInfo = TorbeRo.Backup.MSSQL.Server.Database;
using Windows = TorbeRo.Backup.Console.Properties.Resources;

#endregion


namespace TorbeRo.Backup.Console.Wizard.Restore
{
    /// <summary>
    /// Represents a wizard step that selects target names for databases to restore.
    /// </summary>
    [Obfuscation]
    public partial class DatabasesToRestore : WizardStep
    {
        private ServerConnection m_sqlInstanceWrapper;
        /// <summary>
        /// Starts signaled. FillDataGrid resets it before each load, and the worker waits on it
        /// before it returns.
        /// </summary>
        protected readonly ManualResetEvent m_pauseWorker = new ManualResetEvent(true);
        /// <summary>
        /// Null until the first load succeeds. MovedForward refuses to move on while it is null or
        /// empty.
        /// </summary>
        private List<string> m_existingDatabases;
        /// <summary>
        /// Columns are set by InitDataSource. Grid columns bind to them by name through
        /// DataPropertyName.
        /// </summary>
        protected DataTable m_dataSource;

        /// <summary>
        /// Set by the constructor. A derived step overwrites these three values so the same loading
        /// and summary code shows its own wording.
        /// </summary>
        protected String m_progressFormCaption;
        protected String m_progressFormText;
        protected String m_summaryText;

        public DatabasesToRestore()
        {
            // InitDataSource is virtual and is called below, so a derived class's override runs
            // here before the derived constructor's own body.
            this.InitializeComponent();

            m_progressFormCaption = Windows.strConnectingToMSSQLServer;
            m_progressFormText = Windows.strGettingDatabases;
            m_summaryText = Windows.strRestoreDatabasesSummary;

            // With auto-generation off, binding m_dataSource shows only the two designer columns,
            // not RestoreDatabase or Highlight.
            dataGridView.AutoGenerateColumns = false;

            InitDataSource();
        }

        /// <summary>
        /// Sets SQL Server instance
        /// </summary>
        [Localizable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ServerConnection SQLInstance
        {
            set
            {
                m_sqlInstanceWrapper = value;
                // Assigning a connection reloads the database list at once. A null connection
                // fails inside the worker and is reported as an error.
                FillDataGrid();
            }
        }

        public bool Overwrite
        {
            get { return chkOverwriteDatabase.Checked; }
            set { chkOverwriteDatabase.Checked = value; }
        }

        /// <summary>
        /// Gets or sets MSSQL databases
        /// </summary>
        [Localizable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<RestoreDatabase> MSSQLDatabases
        {
            get
            {
                // Builds new RestoreDatabase objects instead of returning the stored ones. Each
                // takes its instance and database names from the stored object and its new name
                // from the edited RestoreAs cell, which is null when that cell holds DBNull.
                var result = new List<RestoreDatabase>();
                foreach (DataRow row in m_dataSource.Rows)
                {
                    var databaseToRestore = row["RestoreDatabase"] as RestoreDatabase;
                    var tempRestoreDatabase = new RestoreDatabase();
                    tempRestoreDatabase.InstanceName = databaseToRestore.InstanceName;
                    tempRestoreDatabase.DatabaseName = databaseToRestore.DatabaseName;

                    tempRestoreDatabase.NewDatabaseName = row["RestoreAs"] as string;
                    result.Add(tempRestoreDatabase);
                }
                return result;
            }
            set
            {
                // A null list is ignored and keeps the current rows. Any other list, including an
                // empty one, replaces them all.
                if (value == null) return;

                m_dataSource.Clear();

                foreach (var v in value)
                {
                    // Values map by position to SelectedDatabase, RestoreAs and RestoreDatabase,
                    // and Highlight stays DBNull. Example: instance "SQL01", database "Sales" and
                    // no new name give the row "SQL01.Sales", "Sales".
                    m_dataSource.Rows.Add(
                        String.Format("{0}.{1}", v.InstanceName, v.DatabaseName),
                        String.IsNullOrEmpty(v.NewDatabaseName) ? v.DatabaseName : v.NewDatabaseName,
                        v);
                }
            }
        }

        public override bool IsValid
        {
            // The grid is enabled only after a load succeeds, so a cancelled or failed load keeps
            // the step invalid.
            get { return dataGridView.Enabled; }
        }

        public override String SummaryText
        {
            get
            {
                String text = m_summaryText + Environment.NewLine;

                foreach (DataRow row in m_dataSource.Rows)
                {
                    text += "\t" + string.Format(Windows.strRestoreDatabasesSummary2, row["SelectedDatabase"], row["RestoreAs"]) + Environment.NewLine;
                }

                if (chkOverwriteDatabase.Checked)
                {
                    // Removing '&' drops the WinForms mnemonic marker from the checkbox caption.
                    text += "\t" + chkOverwriteDatabase.Text.Replace("&", String.Empty) + Environment.NewLine;
                }

                return text;
            }
        }

        public override void MovedForward(CancelEventArgs args)
        {
            // Check restore names

            foreach (DataRow row in m_dataSource.Rows)
            {
                var restoreAs = row["RestoreAs"].ToString();
                // Checks run row by row and stop at the first failing row. That row is marked for
                // red text and the move is cancelled.
                if (String.IsNullOrEmpty(restoreAs))
                {
                    MessageBox.Show(this, Windows.strSpecifyNewDatabaseName, FindForm().Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    row["Highlight"] = true;
                    dataGridView.Invalidate();

                    args.Cancel = true;
                    return;
                }

                // Show error if no existing databases on selected SQL Server instance
                if (m_existingDatabases == null || m_existingDatabases.Count < 1)
                {
                    MessageBox.Show(this, Windows.strSpecifyNewDatabaseName, FindForm().Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    args.Cancel = true;
                    return;
                }

                // Check restoring database existing
                if (!chkOverwriteDatabase.Checked
                    && m_existingDatabases.Any(s => s.Equals(restoreAs, StringComparison.OrdinalIgnoreCase)))
                {
                    MessageBox.Show(this, Windows.strUseOverwrite, FindForm().Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    row["Highlight"] = true;
                    dataGridView.Invalidate();

                    args.Cancel = true;
                    return;
                }
                // Clears any earlier mark on a row that now passes.
                row["Highlight"] = false;
            }

            base.MovedForward(args);
        }

        /// <summary>
        /// Inits datasource
        /// </summary>
        protected virtual void InitDataSource()
        {
            // Column order must match the positional Rows.Add calls, with Highlight last so it can
            // be left out.
            m_dataSource = new DataTable();
            m_dataSource.Columns.Add("SelectedDatabase", typeof (String));
            m_dataSource.Columns.Add("RestoreAs", typeof (String));
            m_dataSource.Columns.Add("RestoreDatabase", typeof (RestoreDatabase));
            m_dataSource.Columns.Add("Highlight", typeof (bool));
        }

        protected void FillDataGrid()
        {
            // The grid stays disabled and unbound until the load succeeds. On every early return
            // below it is left that way, which keeps IsValid false.
            dataGridView.Enabled = false;
            dataGridView.DataSource = null;
            dataGridView.Refresh();
            // Tells the wizard the step changed, here to invalid and again to valid at the end.
            OnChanged();

            var progressFormDialog = new ProgressForm();
            progressFormDialog.Text = m_progressFormCaption;
            progressFormDialog.DoWork = getDatabasesWorker_DoWork;
            progressFormDialog.SetProgressStyle(ProgressBarStyle.Marquee);
            progressFormDialog.ForceCancel = true;
            progressFormDialog.UpdateProgress(0, m_progressFormText);

            // The timer signals the event 300 ms later, so the worker cannot return earlier than
            // that, even when it finishes quickly or fails.
            m_pauseWorker.Reset();
            var timer = new System.Threading.Timer(o =>
            {
                m_pauseWorker.Set();
            }, new object(), 300, Timeout.Infinite);
            progressFormDialog.ShowProgress(this);
            // Disposed after ShowProgress returns. If the event was never set, the next
            // FillDataGrid resets it again anyway.
            timer.Dispose();

            if (progressFormDialog.Cancelled)
            {
                return;
            }
            if (progressFormDialog.Error != null)
            {
                Log.ErrorWithException("Error on fill datagrid", progressFormDialog.Error);
                ConsoleActions.ShowErrorMessageFor(m_wizardForm, progressFormDialog.Error.Message);
                return;
            }
            if (progressFormDialog.Result == null)
            {
                // Error is null on this path, so only the message is logged.
                Log.ErrorWithException("No data", progressFormDialog.Error);
                return;
            }

            m_existingDatabases = progressFormDialog.Result as List<string>;

            // Clears the suggestions and rebuilds them from the server's database names.
            clmRestoreAs.Items.Clear();
            foreach (var s in m_existingDatabases)
            {
                clmRestoreAs.Items.Add(s);
            }
            SetDataSource();

            dataGridView.Enabled = true;
            OnChanged();
        }

        private void SetDataSource()
        {
            foreach (DataRow row in m_dataSource.Rows)
            {
                var restoreAs = row["RestoreAs"].ToString();
                // A combo cell whose value is not in Items raises DataError, so every current
                // target name is added before the table is bound.
                if (!clmRestoreAs.Items.Contains(restoreAs))
                {
                    clmRestoreAs.Items.Add(restoreAs);
                }
            }

            dataGridView.DataSource = m_dataSource;
        }

        /// <summary>
        /// Fires when databases list will be loaded
        /// </summary>
        protected virtual void getDatabasesWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var worker = (BackgroundWorker)sender;
                var dbList = new List<string>();

                // rescan 
                m_sqlInstanceWrapper.GetCredentials().RefreshDatabases();
                foreach (DatabaseInfo db in m_sqlInstanceWrapper.GetCredentials().GetDatabases())
                {
                    dbList.Add(db.GetName());

                    // Checked after each name is added. A cancel discards the partial list,
                    // because Result is never set on that path.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                e.Result = dbList;

                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                }
            }
            catch
            {
                // Waits for the timer on the failure path too, then rethrows so ProgressForm can
                // report the error.
                m_pauseWorker.WaitOne();
                throw;
            }

            m_pauseWorker.WaitOne();
        }

        private void dataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Check if combobox should handle this event 
            if (dataGridView.CurrentCellAddress.X != clmRestoreAs.DisplayIndex)
            {
                return;
            }

            var dataGridViewComboBoxEditingControl = e.Control as DataGridViewComboBoxEditingControl;
            if (dataGridViewComboBoxEditingControl == null)
            {
                return;
            }

            // DropDown style lets the user type a name that is not in the list, with suggestions
            // from the existing names.
            dataGridViewComboBoxEditingControl.DropDownStyle = ComboBoxStyle.DropDown;
            dataGridViewComboBoxEditingControl.AutoCompleteMode = AutoCompleteMode.Suggest;

            // Removing the handler before adding it keeps a single subscription when the grid
            // shows the same editing control again.
            dataGridViewComboBoxEditingControl.PreviewKeyDown -= comboBox_PreviewKeyDown;
            dataGridViewComboBoxEditingControl.PreviewKeyDown += comboBox_PreviewKeyDown;
        }

        private void comboBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    var cb = sender as DataGridViewComboBoxEditingControl;
                    var text = cb.EditingControlFormattedValue.ToString();
                    // On Enter, the typed text is added to the column's items first, so committing
                    // it does not raise DataError.
                    if (!clmRestoreAs.Items.Contains(text))
                    {
                        clmRestoreAs.Items.Add(text);
                    }

                    dataGridView.CurrentCell.Value = text;
                    dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
                    break;
                case Keys.Escape:
                    // Marking Escape as an input key lets the editing control receive it as a
                    // normal key.
                    e.IsInputKey = true;
                    break;
            }
        }

        private void dataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Any edit clears the row's red mark. Only the database cell shows the mark, so only
            // that cell is repainted.
            m_dataSource.Rows[e.RowIndex]["Highlight"] = false;
            dataGridView.InvalidateCell(clmDatabase.Index, e.RowIndex);
        }

        private void dataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Covers leaving the cell without pressing Enter. Typed text is added to the items and
            // committed in the same way.
            if (dataGridView.CurrentCellAddress.X == clmRestoreAs.DisplayIndex && !clmRestoreAs.Items.Contains(e.FormattedValue.ToString()))
            {
                clmRestoreAs.Items.Add(e.FormattedValue.ToString());
                dataGridView.CurrentCell.Value = e.FormattedValue;
                if (dataGridView.IsCurrentCellDirty)
                {
                    dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
        }

        private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Every cell is reset to the default color first, so a cleared mark stops showing as
            // red.
            Color textColor = SystemColors.ControlText;
            if (m_dataSource != null && e.RowIndex > -1 && dataGridView.Rows.Count > e.RowIndex)
            {
                if (e.ColumnIndex == clmDatabase.DisplayIndex)
                {
                    // A Highlight value of DBNull gives null through the cast, so rows that were
                    // never checked stay uncolored.
                    var highlight = m_dataSource.Rows[e.RowIndex]["Highlight"] as bool?;
                    if (highlight.HasValue && highlight.Value)
                    {
                        textColor = Color.Red;
                    }
                }
            }
            e.CellStyle.ForeColor = textColor;
            e.CellStyle.SelectionForeColor = textColor;
        }

        private void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // The grid's data error is only logged here.
            Log.ErrorWithException("DatabaseToRestore.DataError.", e.Exception);
        }
    }
}
