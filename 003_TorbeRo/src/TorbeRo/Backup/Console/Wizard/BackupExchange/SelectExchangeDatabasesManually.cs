namespace TorbeRo.Backup.Console.Wizard.BackupExchange
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using TorbeRo.Backup.Engine.Plan.Exchange;
    using TorbeRo.Wizard;

    /// <summary>
    /// Exchange databases typed in by hand, for when the Exchange tools cannot list them (manual
    /// mode): one row per database with its name, type, database file and log folder.
    /// </summary>
    public class SelectExchangeDatabasesManually : WizardStep
    {
        private DataGridView grid;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewComboBoxColumn colType;
        private DataGridViewTextBoxColumn colDataFile;
        private DataGridViewTextBoxColumn colLogFolder;

        public SelectExchangeDatabasesManually()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The complete rows; a row without a name or database file is left out.
        /// </summary>
        public List<Database> SelectedDatabases
        {
            get
            {
                var result = new List<Database>();
                foreach (DataGridViewRow row in grid.Rows)
                {
                    // The grid's empty row for new input is not a database.
                    if (row.IsNewRow)
                        continue;
                    string name = Cell(row, colName);
                    string dataFile = Cell(row, colDataFile);
                    // Incomplete rows are left out silently. Because of that, IsValid needs at
                    // least one row with both a name and a database file.
                    if (name.Length == 0 || dataFile.Length == 0)
                        continue;
                    DatabaseTypes type;
                    // An empty or unknown type falls back to Mailbox.
                    if (!Enum.TryParse(Cell(row, colType), out type))
                        type = DatabaseTypes.Mailbox;
                    var database = new Database(name, type);
                    database.DataFilePath = dataFile;
                    database.LogFolderPath = Cell(row, colLogFolder);
                    result.Add(database);
                }
                return result;
            }
            set
            {
                grid.Rows.Clear();
                // Null only empties the grid and skips OnChanged.
                if (value == null)
                    return;
                foreach (Database database in value)
                    grid.Rows.Add(database.Name, database.DatabaseType.ToString(), database.DataFilePath, database.LogFolderPath);
                OnChanged();
            }
        }

        public override bool IsValid
        {
            get { return SelectedDatabases.Count > 0; }
        }

        public override string SummaryText
        {
            get
            {
                var sb = new StringBuilder();
                foreach (Database database in SelectedDatabases)
                    sb.AppendLine("\t" + database.Name + " (" + database.DataFilePath + ")");
                return sb.ToString();
            }
        }

        private static string Cell(DataGridViewRow row, DataGridViewColumn column)
        {
            object value = row.Cells[column.Index].Value;
            // Trimming makes a cell holding only spaces count as empty.
            return value == null ? string.Empty : value.ToString().Trim();
        }

        private void Grid_Changed(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void InitializeComponent()
        {
            this.grid = new DataGridView();
            this.colName = new DataGridViewTextBoxColumn();
            this.colType = new DataGridViewComboBoxColumn();
            this.colDataFile = new DataGridViewTextBoxColumn();
            this.colLogFolder = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)this.grid).BeginInit();
            this.SuspendLayout();
            this.colName.Name = "colName";
            this.colName.HeaderText = "colName";
            this.colType.Name = "colType";
            this.colType.HeaderText = "colType";
            this.colType.Items.AddRange(DatabaseTypes.Mailbox.ToString(), DatabaseTypes.PublicFolder.ToString());
            this.colDataFile.Name = "colDataFile";
            this.colDataFile.HeaderText = "colDataFile";
            this.colDataFile.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colLogFolder.Name = "colLogFolder";
            this.colLogFolder.HeaderText = "colLogFolder";
            this.colLogFolder.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.grid.Columns.AddRange(new DataGridViewColumn[] { this.colName, this.colType, this.colDataFile, this.colLogFolder });
            this.grid.Dock = DockStyle.Fill;
            this.grid.Name = "grid";
            this.grid.CellValueChanged += new DataGridViewCellEventHandler((s, e) => Grid_Changed(s, e));
            this.grid.RowsRemoved += new DataGridViewRowsRemovedEventHandler((s, e) => Grid_Changed(s, e));
            this.Controls.Add(this.grid);
            this.Name = "SelectExchangeDatabasesManually";
            this.Size = new Size(500, 314);
            ((System.ComponentModel.ISupportInitialize)this.grid).EndInit();
            this.ResumeLayout(false);
        }
    }
}
