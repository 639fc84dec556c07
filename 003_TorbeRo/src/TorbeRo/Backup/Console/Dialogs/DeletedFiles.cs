/*
 * Lists a plan's deleted backup files in a grid and lets the user check rows, then mark them in or
 * out of the bin or delete their stored versions right away. The constructor finds the plan's
 * connection and starts a background load that refills m_dataSource, and the grid and buttons stay
 * disabled until that load completes. Check marks live on the row objects, so the selection
 * handlers and action methods all reach rows through m_dataSource by grid index. Immediate
 * deletion runs through a progress form, gathers the versions under the checked items, hands them
 * to a transfer queue and then reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Console.Properties;
using System.ComponentModel;
using TorbeRo.Backup.Engine.Cloud.Connection;

namespace TorbeRo.Backup.Console.Dialogs
{
	using BackupFile = BackupVersionList;
	using BackupPlan = CloudHistoryDatabase;
	using BackupEntity = BackupItem;
	using BackupVersion = StoredVersion;
	using BackupFolder2 = FolderNode;
	using CloudOperationManager = TransferQueue;
	using BrowserContext = DatabaseBase;
	/// <summary>
	/// Summary description for DeletedFiles.
	/// </summary>
	public class DeletedFiles : BaseDialog
	{
		/// <summary>
		/// One grid row per deleted file: the grid binds to these properties, and the check state
		/// is kept here rather than in the cells, so every toggle needs a cell refresh to show.
		/// </summary>
		public class DeletedFileRow
		{
			private readonly BackupFile m_backupFile;
			public BackupFile BackupFile
			{
				get { return m_backupFile; }
			}

			public Image CheckImage
			{
				get { return m_checked ? Resources.check : Resources.uncheck; }
			}

			private bool m_checked;
			public bool IsChecked
			{
				get { return m_checked; }
				set { m_checked = value; }
			}

			public Image StatusImage
			{
				get { return m_backupFile.IsInBin ? Resources.SSL : Resources.schedule; }
			}

			public string FileName
			{
				get { return m_backupFile.Name; }
			}
			public string LocalPath
			{
				// Cuts RemoteFullPath at the last occurrence of Name, so "/a/b/report.txt" with
				// Name "report.txt" gives "/a/b/".
				get { return m_backupFile.RemoteFullPath.Remove(m_backupFile.RemoteFullPath.LastIndexOf(m_backupFile.Name)); }
			}
			public string Size
			{
				// Empty when either the file or its latest version is null; otherwise the latest
				// version's CompressedSize is formatted.
				get { return m_backupFile == null || m_backupFile.LatestVersion == null ? string.Empty : SizeFormatter.FormatDataLength(m_backupFile.LatestVersion.CompressedSize); }
			}

			/// <summary>
			/// Span paired with the file by GetVersionExpiry; only TimeLeft reads it.
			/// </summary>
			private TimeSpan m_timeSpan;

			public string TimeLeft
			{
				get
				{
					if (m_backupFile.IsInBin)
						return Localization.ResourceKeys.ud_infinity;
					// Days truncates toward zero, so adding 12 hours rounds to the nearest day: 2
					// d 13 h gives 3, 2 d 11 h gives 2, and -13 h gives 0, while -2 d gives -1 and
					// shows as not applicable.
					var daysLeft = m_timeSpan.Add(TimeSpan.FromHours(12)).Days;
					var strDaysLeft = daysLeft >= 0 ? daysLeft.ToString() : Localization.ResourceKeys.tp_NotApplicable;
					return strDaysLeft + Localization.ResourceKeys.ud_infinity + Resources.strDays;
				}
			}

			public DeletedFileRow(BackupFile fileVersion, TimeSpan timeSpan)
			{
				m_backupFile = fileVersion;
				m_timeSpan = timeSpan;
			}
		}

		/// <summary>
		/// The one list the grid binds to once loading ends; it is cleared and refilled in place on
		/// each load and never re-sorted by the grid, so grid row i is element i here.
		/// </summary>
		private List<DeletedFileRow> m_dataSource = new List<DeletedFileRow>();

		readonly Plan m_enginePlan;
		/// <summary>
		/// Connection found from the plan's ConnectionID; both UndeleteFiles and the transfer queue
		/// work through it.
		/// </summary>
		readonly BackupPlan browser;

		public DeletedFiles(Plan plan)
			: base()
		{
			InitializeComponent();

			m_enginePlan = plan;

			browser = ConsoleActions.FindConnection(m_enginePlan.ConnectionID);
			// With no connection the constructor throws, so the dialog is never shown.
			if (browser == null)
				throw new Exception(Localization.ResourceKeys.strAccountIsNotAvailable);

			ReloadContent();
		}

		void ReloadContent()
		{
			// A separate empty list is bound while the worker clears and refills m_dataSource, so
			// the grid never reads that list mid-change.
			dataGridView.DataSource = new List<DeletedFileRow>();
			dataGridView.Invalidate();
			lblLoading.Visible = true;
			// Disabled until backgroundWorker_RunWorkerCompleted turns them back on, so no click
			// can reach m_dataSource during a load.
			dataGridView.Enabled = btnSelectAll.Enabled = btnClearAll.Enabled = btnAllowToDelete.Enabled = btnLeaveFiles.Enabled = btnRemoveFiles.Enabled = false;
			backgroundWorker.RunWorkerAsync();
		}

		private void LoadPlanData()
		{
			if (null == m_enginePlan)
				return;

			var enumBackupFiles = ConsoleActions.GetVersionExpiry(m_enginePlan, true);
			m_dataSource.Clear();
			foreach (var pair in enumBackupFiles)
			{
				m_dataSource.Add(new DeletedFileRow(pair.Key, pair.Value));
			}
			// Ascending DeletedOn, oldest deletion first.
			m_dataSource.Sort((d1, d2) => d1.BackupFile.DeletedOn < d2.BackupFile.DeletedOn ? -1 : 1);
		}

		private void Select(bool value)
		{
			foreach (DeletedFileRow dr in m_dataSource)
			{
				dr.IsChecked = value;
			}
			// CheckImage is computed from IsChecked, so a redraw is all it takes to show the new
			// marks.
			dataGridView.Invalidate();
		}

		/// <summary>
		/// With recover true, checked files get IsInBin false; with false, they are put in the bin.
		/// The checks are then cleared, and one UndeleteFiles call sends the whole batch. Errors
		/// are logged and shown, and the local flags and checks are put back.
		/// </summary>
		void FinallyRemoveFiles(bool recover)
		{
			// changedRows and previousInBin are parallel: index i in both is the same row, which
			// lets the catch put each row's old flag back.
			var changedRows = new List<DeletedFileRow>();
			var previousInBin = new List<bool>();
			try
			{
				var filesToOperate = new List<BackupFile>();
				foreach (DeletedFileRow dr in m_dataSource)
				{
					if (dr.IsChecked)
					{
						changedRows.Add(dr);
						previousInBin.Add(dr.BackupFile.IsInBin);
						// The flag changes locally before the server call, so after success the
						// status image already shows the new state.
						dr.BackupFile.IsInBin = !recover;
						dr.IsChecked = false;
						filesToOperate.Add(dr.BackupFile);
					}
				}

				// With nothing checked no call is made and SomeActionHappened stays as it was.
				if (filesToOperate.Count > 0)
				{
					SomeActionHappened = true;
					browser.UndeleteFiles(filesToOperate);
					dataGridView.Invalidate();
				}
			}
			catch (Exception exc)
			{
				// Rolls back every changed row and re-checks it, so the user can retry the same
				// selection.
				for (int i = 0; i < changedRows.Count; i++)
				{
					changedRows[i].BackupFile.IsInBin = previousInBin[i];
					changedRows[i].IsChecked = true;
				}
				dataGridView.Invalidate();
				Log.ErrorWithException(Localization.ResourceKeys.strCanNotRestoreFile, exc);
				MessageBox.Show(this, Localization.ResourceKeys.strCanNotRestoreFile, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		void FinallyRemoveFiles()
		{
			// Used only for the storage display name in the success message.
			m_browserConnection = m_enginePlan.GetActualConnection();

			// Read later by OnDeleting, which walks these items for their versions.
			m_filesToDelete = new List<BackupEntity>();
			foreach (DeletedFileRow dr in m_dataSource)
			{
				if (dr.IsChecked)
				{
					m_filesToDelete.Add(dr.BackupFile);
				}
			}

			if (m_filesToDelete.Count < 1)
			{
				MessageBox.Show(this, Resources.strNoItemsSelected, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			// Button2 makes No the default answer.
			if (MessageBox.Show(this, Resources.strDoYouWantToDeleteAllItems, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
				return;

			try
			{
				SomeActionHappened = true;
				m_progressForm = new ProgressForm();
				m_progressForm.Text = Text;
				m_progressForm.DoWork = OnDeleting;

				m_progressForm.UpdateProgress(0, Resources.strInitializing);
				DialogResult dr = m_progressForm.ShowProgress(this);
				// Set whether or not the user cancelled.
				SomeFilesDeleted = true;
				if (dr == DialogResult.Cancel)
				{
					MessageBox.Show(this, Resources.strOperationWasCancelled, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					MessageBox.Show(this, string.Format(Resources.strFilesRemovedFromS3, m_browserConnection.CloudStorageDisplayName), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			catch (Exception ex)
			{
				// Failures are only logged here, with no message box.
				Log.ErrorWithException(Localization.ResourceKeys.strRemovingOfS3FilesFailed, ex);
			}
			finally
			{
				m_progressForm = null;
			}

			// Reached after any outcome past the confirmation, failures included; the early
			// returns above skip the reload.
			ReloadContent();
		}

		private BaseConnection m_browserConnection;

		private List<BackupEntity> m_filesToDelete;
		private CloudOperationManager _mCloudOperationManager;

		private ProgressForm m_progressForm;

		/// <summary>
		/// Walks the checked items breadth first: folder A holding file f (2 versions) and
		/// subfolder B holding file g (1 version) gives queue [A], then f's 2 versions and B
		/// queued, then g's 1, for 3 versions.
		/// </summary>
		void OnDeleting(object sender, DoWorkEventArgs e)
		{
			StartupInitializer.Initialize();
			var orginalQ = new Queue<BackupEntity>(m_filesToDelete);
			var allVersions = new List<BackupVersion>();
			while (orginalQ.Count > 0)
			{
				var ob = orginalQ.Dequeue();
				if (ob is BackupVersion)
					allVersions.Add((BackupVersion)ob);
				else if (ob is BackupFile)
				{
					var file = (BackupFile)ob;
					if (file.Versions.Count > 0)
						allVersions.AddRange(file.Versions);
					else
						Log.ErrorFormat4(Localization.ResourceKeys.strFileHasNoVersions, ob.HistoryPath);
				}
				else if (ob is BackupFolder2)
				{
					foreach (var fileInFolder in (ob as BackupFolder2).RemoteFiles) allVersions.AddRange(fileInFolder.Versions);
					foreach (var nested in (ob as BackupFolder2).FoldersInRemoteFolder) orginalQ.Enqueue(nested);
				}
			}
			// With no versions to delete no transfer queue is created.
			if (allVersions.Count > 0)
			{
				try
				{
					var manager = new CloudOperationManager(browser);
					// Kept in a field so OnDeleteInitialized can read its counters; the finally
					// block clears it.
					_mCloudOperationManager = manager;
					using (manager)
					{
						_mCloudOperationManager.Initialized += OnDeleteInitialized;
						_mCloudOperationManager.DeleteVersions(((BrowserContext)browser).GetConnection(), allVersions);
						// Polls every 500 ms and forwards a cancel from the progress form, calling
						// Cancel on each tick until the queue stops.
						while (_mCloudOperationManager.IsRunning())
						{
							if (m_progressForm.Cancelled) _mCloudOperationManager.Cancel();
							Thread.Sleep(500);
						}
					}
				}
				catch (Exception exc)
				{
					Log.ErrorWithException(Localization.ResourceKeys.strDeleteOperationFailed, exc);
				}
				finally
				{
					_mCloudOperationManager = null;
				}
			}
		}

		/// <summary>
		/// May be raised off the UI thread; it re-enters itself through Invoke on the progress
		/// form's thread before touching the form.
		/// </summary>
		void OnDeleteInitialized(object sender, EventArgs e)
		{
			try
			{
				if (m_progressForm == null || m_progressForm.Disposing) return;
				if (m_progressForm.InvokeRequired)
					m_progressForm.Invoke(new EventHandler(OnDeleteInitialized), new[] { sender, e });
				else
				{
					// The field can already be null if the finally in OnDeleting ran before this
					// queued call.
					if (_mCloudOperationManager == null) return;
					if (m_progressForm.Cancelled)
						m_progressForm.UpdateProgress(_mCloudOperationManager.ProcessedBytes, Resources.strCancelling);
					else
					{
						var msg =
							string.Format(
								Resources.strDeletingFilesAndVersionsWithProgress,
								_mCloudOperationManager.ProcessedFiles,
								_mCloudOperationManager.ProcessedFilesSize);
						m_progressForm.UpdateProgress(_mCloudOperationManager.ProcessedBytes, msg);
					}
				}
			}
			catch (Exception exc)
			{
				// Progress display errors are only logged, so they never end the deletion.
				Log.InfoWithException(Localization.ResourceKeys.strProgressUpdateFailed, exc);
			}
		}

		#region Events

		private void dataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Only the check column counts, and RowIndex -1 is the header row.
			if (e.ColumnIndex != clmCheckImage.Index || e.RowIndex < 0) return;
			m_dataSource[e.RowIndex].IsChecked = !m_dataSource[e.RowIndex].IsChecked;
			dataGridView.UpdateCellValue(e.ColumnIndex, e.RowIndex);
		}

		private void dataGridView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Space)
			{
				foreach (DataGridViewRow dgvr in dataGridView.SelectedRows)
				{
					// Each selected row flips on its own, so a mixed selection stays mixed; column
					// 0 is clmCheckImage, the first column added.
					m_dataSource[dgvr.Index].IsChecked = !m_dataSource[dgvr.Index].IsChecked;
					dataGridView.UpdateCellValue(0, dgvr.Index);
				}
			}
		}

		private void dataGridView_Click(object sender, EventArgs e)
		{
		}

		private void btnSelectAll_Click(object sender, EventArgs e)
		{
			Select(true);
		}

		private void btnClearAll_Click(object sender, EventArgs e)
		{
			Select(false);
		}

		private void btnRemoveFiles_Click(object sender, EventArgs e)
		{
			FinallyRemoveFiles();
		}

		private void btnLeaveFiles_Click(object sender, EventArgs e)
		{
			FinallyRemoveFiles(false);
		}

		private void btnAllowToDelete_Click(object sender, EventArgs e)
		{
			FinallyRemoveFiles(true);
		}

		/// <summary>
		/// Read by the caller after the dialog closes.
		/// </summary>
		public bool SomeFilesDeleted { get; private set; }


		public bool SomeActionHappened { get; private set; }


		private void dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
		}


		private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			LoadPlanData();
		}

		private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// If the dialog was closed or hidden before loading ended, the grid is left unbound.
			if (IsHandleCreated && Visible)
			{
				dataGridView.DataSource = m_dataSource;
				lblLoading.Visible = false;
				dataGridView.Enabled = btnSelectAll.Enabled = btnClearAll.Enabled = btnAllowToDelete.Enabled = btnLeaveFiles.Enabled = btnRemoveFiles.Enabled = true;
			}
		}

		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.DataGridView dataGridView;
		private System.Windows.Forms.Button btnRemoveFiles;
		private System.Windows.Forms.Button btnLeaveFiles;
		private System.Windows.Forms.Button btnSelectAll;
		private System.Windows.Forms.Button btnClearAll;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.ToolStripButton tbtnSelectAll;
		private System.Windows.Forms.ToolStripButton tbtnClearAll;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton tbtDelete;
		private System.Windows.Forms.ToolStripButton tbtnPreserve;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.Button btnAllowToDelete;
		private System.Windows.Forms.Label lblLoading;
		private System.ComponentModel.BackgroundWorker backgroundWorker;
		private System.Windows.Forms.DataGridViewImageColumn clmCheckImage;
		private System.Windows.Forms.DataGridViewImageColumn statusImageDataGridViewImageColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn fileNameDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn localPathDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn sizeDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn timeLeftDataGridViewTextBoxColumn;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeletedFiles));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.dataGridView = new System.Windows.Forms.DataGridView();
			this.clmCheckImage = new System.Windows.Forms.DataGridViewImageColumn();
			this.statusImageDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this.fileNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.localPathDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sizeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.timeLeftDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.btnRemoveFiles = new System.Windows.Forms.Button();
			this.btnLeaveFiles = new System.Windows.Forms.Button();
			this.btnSelectAll = new System.Windows.Forms.Button();
			this.btnClearAll = new System.Windows.Forms.Button();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.tbtnSelectAll = new System.Windows.Forms.ToolStripButton();
			this.tbtnClearAll = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tbtDelete = new System.Windows.Forms.ToolStripButton();
			this.tbtnPreserve = new System.Windows.Forms.ToolStripButton();
			this.lblDescription = new System.Windows.Forms.Label();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.btnAllowToDelete = new System.Windows.Forms.Button();
			this.lblLoading = new System.Windows.Forms.Label();
			this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
			this.ButtonsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			// 
			// bottomLine
			// 
			resources.ApplyResources(this.bottomLine, "bottomLine");
			// 
			// ButtonsPanel
			// 
			resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
			// 
			// dataGridView
			// 
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToDeleteRows = false;
			resources.ApplyResources(this.dataGridView, Localization.ResourceKeys.DataGridViewName);
			this.dataGridView.AutoGenerateColumns = false;
			this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.clmCheckImage,
				this.statusImageDataGridViewImageColumn,
				this.fileNameDataGridViewTextBoxColumn,
				this.localPathDataGridViewTextBoxColumn,
				this.sizeDataGridViewTextBoxColumn,
				this.timeLeftDataGridViewTextBoxColumn});
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.Font = new System.Drawing.Font(Localization.ResourceKeys.GridFontName, 8.25F);
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ControlLight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridView.DefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.dataGridView.Name = Localization.ResourceKeys.DataGridViewName;
			this.dataGridView.ReadOnly = true;
			this.dataGridView.RowHeadersVisible = false;
			this.dataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dataGridView.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellContentClick);
			this.dataGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_ColumnHeaderMouseClick);
			this.dataGridView.Click += new System.EventHandler(this.dataGridView_Click);
			this.dataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridView_KeyDown);
			// 
			// clmCheckImage
			// 
			this.clmCheckImage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.clmCheckImage.DataPropertyName = Localization.ResourceKeys.CheckImagePropertyName;
			this.clmCheckImage.HeaderText = Resources.strRestoreProgressDescription;
			resources.ApplyResources(this.clmCheckImage, Localization.ResourceKeys.CheckImageColumnName);
			this.clmCheckImage.Name = Localization.ResourceKeys.CheckImageColumnName;
			this.clmCheckImage.ReadOnly = true;
			this.clmCheckImage.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// statusImageDataGridViewImageColumn
			// 
			this.statusImageDataGridViewImageColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.statusImageDataGridViewImageColumn.DataPropertyName = Localization.ResourceKeys.StatusImagePropertyName;
			this.statusImageDataGridViewImageColumn.HeaderText = Resources.strRestoreProgressDescription;
			resources.ApplyResources(this.statusImageDataGridViewImageColumn, Localization.ResourceKeys.StatusImageColumnName);
			this.statusImageDataGridViewImageColumn.Name = Localization.ResourceKeys.StatusImageColumnName;
			this.statusImageDataGridViewImageColumn.ReadOnly = true;
			this.statusImageDataGridViewImageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// fileNameDataGridViewTextBoxColumn
			// 
			this.fileNameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.fileNameDataGridViewTextBoxColumn.DataPropertyName = Localization.ResourceKeys.FileNamePropertyName;
			resources.ApplyResources(this.fileNameDataGridViewTextBoxColumn, Localization.ResourceKeys.FileNameColumnName);
			this.fileNameDataGridViewTextBoxColumn.Name = Localization.ResourceKeys.FileNameColumnName;
			this.fileNameDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// localPathDataGridViewTextBoxColumn
			// 
			this.localPathDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.localPathDataGridViewTextBoxColumn.DataPropertyName = Localization.ResourceKeys.LocalPathPropertyName;
			resources.ApplyResources(this.localPathDataGridViewTextBoxColumn, Localization.ResourceKeys.LocalPathColumnName);
			this.localPathDataGridViewTextBoxColumn.Name = Localization.ResourceKeys.LocalPathColumnName;
			this.localPathDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// sizeDataGridViewTextBoxColumn
			// 
			this.sizeDataGridViewTextBoxColumn.DataPropertyName = Localization.ResourceKeys.SizePropertyName;
			resources.ApplyResources(this.sizeDataGridViewTextBoxColumn, Localization.ResourceKeys.SizeColumnName);
			this.sizeDataGridViewTextBoxColumn.Name = Localization.ResourceKeys.SizeColumnName;
			this.sizeDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// timeLeftDataGridViewTextBoxColumn
			// 
			this.timeLeftDataGridViewTextBoxColumn.DataPropertyName = Localization.ResourceKeys.TimeLeftPropertyName;
			resources.ApplyResources(this.timeLeftDataGridViewTextBoxColumn, Localization.ResourceKeys.TimeLeftColumnName);
			this.timeLeftDataGridViewTextBoxColumn.Name = Localization.ResourceKeys.TimeLeftColumnName;
			this.timeLeftDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// btnRemoveFiles
			// 
			resources.ApplyResources(this.btnRemoveFiles, Localization.ResourceKeys.RemoveFilesButtonName);
			this.btnRemoveFiles.Name = Localization.ResourceKeys.RemoveFilesButtonName;
			this.btnRemoveFiles.UseVisualStyleBackColor = true;
			this.btnRemoveFiles.Click += new System.EventHandler(this.btnRemoveFiles_Click);
			// 
			// btnLeaveFiles
			// 
			resources.ApplyResources(this.btnLeaveFiles, Localization.ResourceKeys.LeaveFilesButtonName);
			this.btnLeaveFiles.Name = Localization.ResourceKeys.LeaveFilesButtonName;
			this.btnLeaveFiles.UseVisualStyleBackColor = true;
			this.btnLeaveFiles.Click += new System.EventHandler(this.btnLeaveFiles_Click);
			// 
			// btnSelectAll
			// 
			resources.ApplyResources(this.btnSelectAll, Localization.ResourceKeys.SelectAllButtonName);
			this.btnSelectAll.Name = Localization.ResourceKeys.SelectAllButtonName;
			this.btnSelectAll.UseVisualStyleBackColor = true;
			this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
			// 
			// btnClearAll
			// 
			resources.ApplyResources(this.btnClearAll, Localization.ResourceKeys.ClearAllButtonName);
			this.btnClearAll.Name = Localization.ResourceKeys.ClearAllButtonName;
			this.btnClearAll.UseVisualStyleBackColor = true;
			this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
			// 
			// statusStrip
			// 
			resources.ApplyResources(this.statusStrip, Localization.ResourceKeys.StatusStripName);
			this.statusStrip.Name = Localization.ResourceKeys.StatusStripName;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = Resources.options;
			resources.ApplyResources(this.pictureBox1, Localization.ResourceKeys.PictureBoxName);
			this.pictureBox1.Name = Localization.ResourceKeys.PictureBoxName;
			this.pictureBox1.TabStop = false;
			// 
			// toolStrip
			// 
			resources.ApplyResources(this.toolStrip, Localization.ResourceKeys.ToolStripName);
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tbtnSelectAll,
				this.tbtnClearAll,
				this.toolStripSeparator1,
				this.tbtDelete,
				this.tbtnPreserve});
			this.toolStrip.Name = Localization.ResourceKeys.ToolStripName;
			// 
			// tbtnSelectAll
			// 
			this.tbtnSelectAll.Image = Resources.check;
			resources.ApplyResources(this.tbtnSelectAll, Localization.ResourceKeys.SelectAllToolButtonName);
			this.tbtnSelectAll.Name = Localization.ResourceKeys.SelectAllToolButtonName;
			this.tbtnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
			// 
			// tbtnClearAll
			// 
			this.tbtnClearAll.Image = Resources.uncheck;
			resources.ApplyResources(this.tbtnClearAll, Localization.ResourceKeys.ClearAllToolButtonName);
			this.tbtnClearAll.Name = Localization.ResourceKeys.ClearAllToolButtonName;
			this.tbtnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = Localization.ResourceKeys.ToolStripSeparatorName;
			resources.ApplyResources(this.toolStripSeparator1, Localization.ResourceKeys.ToolStripSeparatorName);
			// 
			// tbtDelete
			// 
			this.tbtDelete.Image = Resources.delete;
			resources.ApplyResources(this.tbtDelete, Localization.ResourceKeys.DeleteToolButtonName);
			this.tbtDelete.Name = Localization.ResourceKeys.DeleteToolButtonName;
			this.tbtDelete.Click += new System.EventHandler(this.btnRemoveFiles_Click);
			// 
			// tbtnPreserve
			// 
			this.tbtnPreserve.Image = Resources.SSL;
			resources.ApplyResources(this.tbtnPreserve, Localization.ResourceKeys.PreserveToolButtonName);
			this.tbtnPreserve.Name = Localization.ResourceKeys.PreserveToolButtonName;
			this.tbtnPreserve.Click += new System.EventHandler(this.btnLeaveFiles_Click);
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription1");
			this.lblDescription.Name = "lblDescription1";
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Name = Localization.ResourceKeys.ContextMenuStripName;
			resources.ApplyResources(this.contextMenuStrip, Localization.ResourceKeys.ContextMenuStripName);
			// 
			// btnAllowToDelete
			// 
			resources.ApplyResources(this.btnAllowToDelete, Localization.ResourceKeys.AllowToDeleteButtonName);
			this.btnAllowToDelete.Name = Localization.ResourceKeys.AllowToDeleteButtonName;
			this.btnAllowToDelete.UseVisualStyleBackColor = true;
			this.btnAllowToDelete.Click += new System.EventHandler(this.btnAllowToDelete_Click);
			// 
			// lblLoading
			// 
			resources.ApplyResources(this.lblLoading, Localization.ResourceKeys.LoadingLabelName);
			this.lblLoading.BackColor = System.Drawing.SystemColors.Window;
			this.lblLoading.Name = Localization.ResourceKeys.LoadingLabelName;
			// 
			// backgroundWorker
			// 
			this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
			this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
			// 
			// DeletedFiles
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblLoading);
			this.Controls.Add(this.btnAllowToDelete);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.btnClearAll);
			this.Controls.Add(this.btnSelectAll);
			this.Controls.Add(this.btnLeaveFiles);
			this.Controls.Add(this.dataGridView);
			this.Controls.Add(this.btnRemoveFiles);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.MaximizeBox = true;
			this.Name = Localization.ResourceKeys.DeletedFilesFormName;
			this.Controls.SetChildIndex(this.ButtonsPanel, 0);
			this.Controls.SetChildIndex(this.btnRemoveFiles, 0);
			this.Controls.SetChildIndex(this.dataGridView, 0);
			this.Controls.SetChildIndex(this.btnLeaveFiles, 0);
			this.Controls.SetChildIndex(this.btnSelectAll, 0);
			this.Controls.SetChildIndex(this.btnClearAll, 0);
			this.Controls.SetChildIndex(this.statusStrip, 0);
			this.Controls.SetChildIndex(this.pictureBox1, 0);
			this.Controls.SetChildIndex(this.toolStrip, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.btnAllowToDelete, 0);
			this.Controls.SetChildIndex(this.lblLoading, 0);
			this.ButtonsPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
