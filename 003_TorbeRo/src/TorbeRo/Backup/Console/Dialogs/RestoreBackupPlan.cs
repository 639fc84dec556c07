/*
 * Restores a stored backup plan, and optionally its settings and history, from a backup connection
 * into the local settings folder. The caller sets BackupPlan and Connection before the user
 * presses OK. btnOK_Click gathers the versions, asks for a password and unlocks the plans, then
 * starts restorePlanWorker. DoWork holds a named mutex per plan file while RestoreDownloader runs.
 * Progress events go to the UI thread through restore_Updated. The completion handler locks the
 * plans again, reloads them, saves the password and closes the dialog on success. Closing during a
 * run cancels the downloader, and completion then only locks the plans again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs.FileEncryption;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status;

namespace TorbeRo.Backup.Console.Dialogs
{
	using ConfigurationBrowser = ConfigurationLoader;
	using BackupVersion = StoredVersion;
	using PlanStore = PlanRepository;
	using ResourceReleaser = MutexLocker;
	[Obfuscation]
	public class RestoreBackupPlan : BaseDialog
	{
		private BaseConnection m_connection;

		private ConfigurationBrowser m_configurationBrowser;

		/// <summary>
		/// The version picked by the caller; btnOK_Click and the completion handler dereference it,
		/// so it must be set before OK.
		/// </summary>
		private BackupVersion m_backupPlan;

		private RestoreDownloader m_downloadHelper;

		private string m_password;

		/// <summary>
		/// Set by FormClosing while the worker is busy and read by the completion handler to skip
		/// all UI work.
		/// </summary>
		private bool m_cancelled;

		/// <summary>
		/// Names of the mutexes taken in DoWork, kept so the finally block can release each of
		/// them.
		/// </summary>
		private readonly List<string> mutexes = new List<string>();

		/// <summary>
		/// Filled by btnOK_Click: the selected plan is always first, then any configuration and
		/// history versions that are found.
		/// </summary>
		private List<BackupVersion> _versions = new List<BackupVersion>();

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel;

		private Panel progressPanel;

		private Label lblSpeed;

		private ProgressBar progressBar;

		private Label lblDataAmount;

		private Label lblElapsedTime;

		private Label lblTimeLeft;

		private Label lblFilesCount;

		private Label lblTotalProgress;

		private Label lblCurrentFile;

		private Panel panelSettings;

		private BackgroundWorker restorePlanWorker;

		private RadioButton rdbRestorePlanOnly;

		private RadioButton rdbRestorePlanAndSettings;

		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BackupVersion BackupPlan
		{
			set
			{
				m_backupPlan = value;
			}
		}

		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BaseConnection Connection
		{
			// Also builds the configuration browser; btnOK_Click uses it when restoring plan and
			// settings, so set this before OK in that case.
			set
			{
				m_connection = value;
				m_configurationBrowser = new ConfigurationBrowser(m_connection);
			}
		}

		public RestoreBackupPlan()
		{
			InitializeComponent();
		}

		private void SetDownloadStatus(PlanStatus downloadStatus)
		{
			// A null or finished status hides the whole progress panel.
			if (downloadStatus == null)
			{
				progressPanel.Visible = false;
				return;
			}
			if (!downloadStatus.IsRunning)
			{
				progressPanel.Visible = false;
				return;
			}
			progressPanel.Visible = true;
			lblCurrentFile.Text = downloadStatus.LastFile;
			// Clamps progress to 0..100 for the progress bar: 130 becomes 100, -5 becomes 0.
			int num = ((downloadStatus.Progress <= 100) ? downloadStatus.Progress : 100);
			num = ((num >= 0) ? num : 0);
			// At 0% the dialog shows a "starting" message, an empty file count and a marquee bar,
			// because no sizes are known yet.
			lblDataAmount.Text = ((num > 0) ? (Resources.strDataAmount + " " + SizeFormatter.Format(downloadStatus.DataSize)) : Resources.strStartingRestorePleaseWait);
			lblFilesCount.Text = ((num > 0) ? string.Format(Resources.strFilesDownloaded, downloadStatus.UploadedFileCount, downloadStatus.FileCount) : string.Empty);
			progressBar.Style = ((num > 0) ? ProgressBarStyle.Continuous : ProgressBarStyle.Marquee);
			lblTotalProgress.Text = num + "%";
			progressBar.Value = num;
			lblElapsedTime.Text = string.Format(Resources.strElapsedTime, SizeFormatter.Format(downloadStatus.ElapsedTime));
			// A negative component or the TimeSpan min/max sentinel means no usable estimate, so
			// N/A is shown.
			if (downloadStatus.TimeLeft.Hours >= 0 && downloadStatus.TimeLeft.Minutes >= 0 && downloadStatus.TimeLeft.Seconds >= 0 && !(downloadStatus.TimeLeft == TimeSpan.MaxValue) && !(downloadStatus.TimeLeft == TimeSpan.MinValue))
			{
				lblTimeLeft.Text = string.Format(Resources.strTimeLeft, SizeFormatter.Format(downloadStatus.TimeLeft));
			}
			else
			{
				lblTimeLeft.Text = string.Format(Resources.strTimeLeft, Resources.strNA);
			}
			lblSpeed.Text = Resources.strSpeed2 + " " + string.Format(Resources.strSpeed, SizeFormatter.Format(downloadStatus.Speed));
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			FileInfo fileInfo = new FileInfo(Path.Combine(EngineSettings.DefaultSettingsFolder, m_backupPlan.GetEntity().GetPlanFileName()));
			if (fileInfo.Exists)
			{
				string text = m_backupPlan.GetEntity().GetPlanFileName();
				// For a file name such as "<guid>.ext", the text before the first dot is parsed as
				// a GUID, so the prompt can show the plan's name instead of the file name.
				if (text.Contains("."))
				{
					Guid result;
					if (Guid.TryParse(text.Substring(0, text.IndexOf('.')), out result))
					{
						BasePlan basePlan = PlanStore.GetByGuid(result);
						if (basePlan != null)
						{
							text = basePlan.Name;
						}
					}
				}
				if (MessageBox.Show(this, string.Format(Resources.strBackupPlanExist, text), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
				{
					// DialogResult None keeps the modal dialog open when the user declines to
					// overwrite.
					DialogResult = DialogResult.None;
					return;
				}
			}
			_versions.Clear();
			_versions.Add(m_backupPlan);
			bool flag = false;
			if (rdbRestorePlanAndSettings.Checked)
			{
				// The configuration and history versions are looked up with a time five seconds
				// after the plan's backup date. A missing collection or version is simply skipped.
				BackupVersion backupPlanVersion = m_configurationBrowser.GetPlanVersions()?.GetBackupPlan(m_backupPlan.GetBackupDate().AddSeconds(5.0));
				if (backupPlanVersion != null)
				{
					_versions.Add(backupPlanVersion);
					// An unknown encryption state (null) counts as encrypted, so the password
					// prompt appears rather than the restore failing.
					if (backupPlanVersion.IsEncrypted ?? true)
					{
						flag = true;
					}
				}
				BackupVersion backupPlanVersion2 = m_configurationBrowser.GetHistoryVersions()?.GetBackupPlan(m_backupPlan.GetBackupDate().AddSeconds(5.0));
				if (backupPlanVersion2 != null)
				{
					_versions.Add(backupPlanVersion2);
					if (backupPlanVersion2.IsEncrypted ?? true)
					{
						flag = true;
					}
				}
			}
			m_password = string.Empty;
			if ((m_backupPlan.IsEncrypted ?? true) || flag)
			{
				EnterPassword enterPassword = new EnterPassword();
				if (enterPassword.ShowDialog(this) != DialogResult.OK)
				{
					DialogResult = DialogResult.None;
					return;
				}
				m_password = enterPassword.GetPassword();
			}
			// Inputs stay disabled while the worker runs. The completion handler enables them
			// again unless the run was cancelled.
			btnOK.Enabled = false;
			panelSettings.Enabled = false;
			m_downloadHelper = new RestoreDownloader();
			m_downloadHelper.AddBackupPlanVersions(_versions);
			m_downloadHelper.SetEncryptionPassword(m_password);
			m_downloadHelper.SetDownloadFolder(EngineSettings.DefaultSettingsFolder);
			m_downloadHelper.SetIsSilentRestore(false);
			m_downloadHelper.AddUpdatedHandler(new EventHandler<StatusEventArgs<PlanStatus>>(restore_Updated));
			// The plans are unlocked for the restore. The completion handler locks them again on
			// both its cancelled and normal paths.
			PlanStore.SetPlansLockedEx(false);
			m_cancelled = false;
			restorePlanWorker.RunWorkerAsync();
			// Keeps the dialog open while the background restore runs; the completion handler
			// closes it on success.
			DialogResult = DialogResult.None;
		}

		/// <summary>
		/// Runs on the worker thread. It releases held locks, then takes one mutex per restored
		/// plan file, named from the settings folder and the file name.
		/// </summary>
		private void restorePlanWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			Log.Info2("Restored stored backup plans");
			StartupInitializer.PrepareEnvironment();
			ResourceReleaser.ReleaseAll();
			mutexes.Clear();
			foreach (BackupVersion _version in _versions)
			{
				string text = PathHelper2.GenerateMutexName(EngineSettings.DefaultSettingsFolder, _version.GetEntity().GetPlanFileName());
				mutexes.Add(text);
				MutexLocker.AddMutex(text);
			}
			try
			{
				m_downloadHelper.Run();
			}
			finally
			{
				foreach (string mutex2 in mutexes)
				{
					MutexLocker.ReleaseMutex(mutex2);
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread. After a cancel from closing it only locks the plans again, because
		/// the form is already going away.
		/// </summary>
		private void restorePlanWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				if (m_cancelled)
				{
					PlanStore.SetPlansLockedEx(true);
					return;
				}
				btnOK.Enabled = true;
				panelSettings.Enabled = true;
				// The current accounts are captured before settings are reloaded, so the restored
				// settings file does not replace them (see the Load call below).
				List<BaseConnection> list = null;
				if (rdbRestorePlanAndSettings.Checked)
				{
					list = EngineSettings.Instance.Accounts;
				}
				AppSettingsStore.IncreaseCounter();
				PlanStore.SetPlansLockedEx(true);
				PlanStore.LoadAllPlans();
				if (e.Error != null)
				{
					Log.ErrorWithException("Error on restoring plans", e.Error);
					System.Windows.Forms.MessageBox.Show(this, e.Error.Message, this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				}
				else
				{
					if (m_downloadHelper == null)
					{
						return;
					}
					if (m_downloadHelper.GetFailedFiles().Count == 0)
					{
						BasePlan basePlan = null;
						Guid result;
						// A GUID in its standard text form is 36 characters, so the plan file name
						// must be at least that long before the prefix is parsed.
						if (m_backupPlan.GetEntity().GetPlanFileName().Length >= 36 && BackupTypeNames.TryParseGuid(m_backupPlan.GetEntity().GetPlanFileName().Substring(0, 36), out result))
						{
							basePlan = PlanStore.GetByGuid(result);
						}
						if (basePlan == null)
						{
							Log.ErrorFormat4("Plan is not found after restore. {0}", m_backupPlan.GetEntity().GetPlanFileName());
							ConsoleActions.ShowErrorMessageFor(this, "Unknown error occurred on restore");
						}
						else
						{
							if (!string.IsNullOrEmpty(m_password))
							{
								basePlan.EncryptionPassword = m_password;
								PlanStore.SavePlan(basePlan);
							}
							PlanStore.SavePlan(basePlan);
							if (rdbRestorePlanAndSettings.Checked)
							{
								// Reads the restored settings, then puts back the account list
								// captured earlier and resets the logging path before saving.
								EngineSettings.Load();
								EngineSettings.Instance.Accounts = list;
								EngineSettings.Instance.SetDefaultLoggingPath();
								EngineSettings.Save();
							}
							System.Windows.Forms.MessageBox.Show(this, Resources.strBackupPlanRestored, this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
							m_downloadHelper.Dispose();
							Close();
						}
					}
					else
					{
						// Builds one message: the failed-file count, then each failed item's type
						// and, when present, its error text.
						StringBuilder stringBuilder = new StringBuilder();
						stringBuilder.AppendFormat(Resources.strFailedFilesCount, m_downloadHelper.GetFailedFiles().Count);
						stringBuilder.AppendLine();
						foreach (FailedItem failedFile in m_downloadHelper.GetFailedFiles())
						{
							stringBuilder.AppendLine(failedFile.GetFileType());
							if (failedFile.GetError() != null)
							{
								stringBuilder.AppendLine(failedFile.GetError().Message);
							}
							else
							{
								Log.Error2("Unknown error occurred on restore");
							}
						}
						stringBuilder.AppendLine();
						ErrorForm.ShowError(this, Resources.strFailedToRestorePlan, new Exception(stringBuilder.ToString()));
					}
				}
			}
			catch (Exception exception)
			{
				Log.Error2("Error on handling result in restore plan dialog");
				ErrorForm.ShowError(this, Resources.strFailedToRestorePlan, exception);
			}
		}

		/// <summary>
		/// Progress events can arrive off the UI thread; Invoke marshals the update and waits for
		/// it, so controls are only touched on the UI thread.
		/// </summary>
		private void restore_Updated(object sender, StatusEventArgs<PlanStatus> e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new System.Windows.Forms.MethodInvoker(delegate
				{
					this.SetDownloadStatus(e.GetValue());
				}));
			}
			else
			{
				SetDownloadStatus(e.GetValue());
			}
		}

		private void RestoreBackupPlan_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The close is not blocked. The downloader is asked to stop, and the flag tells the
			// completion handler to do nothing but lock the plans.
			if (restorePlanWorker.IsBusy)
			{
				m_cancelled = true;
				m_downloadHelper.Cancel();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Wires btnOK_Click, the worker's DoWork and RunWorkerCompleted, and FormClosing; the
		/// other control properties come from the form's resources.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestoreBackupPlan));
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.progressPanel = new System.Windows.Forms.Panel();
			this.lblSpeed = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.lblDataAmount = new System.Windows.Forms.Label();
			this.lblElapsedTime = new System.Windows.Forms.Label();
			this.lblTimeLeft = new System.Windows.Forms.Label();
			this.lblFilesCount = new System.Windows.Forms.Label();
			this.lblTotalProgress = new System.Windows.Forms.Label();
			this.lblCurrentFile = new System.Windows.Forms.Label();
			this.panelSettings = new System.Windows.Forms.Panel();
			this.restorePlanWorker = new System.ComponentModel.BackgroundWorker();
			this.rdbRestorePlanOnly = new System.Windows.Forms.RadioButton();
			this.rdbRestorePlanAndSettings = new System.Windows.Forms.RadioButton();
			this.ButtonsPanel.SuspendLayout();
			this.tableLayoutPanel.SuspendLayout();
			this.progressPanel.SuspendLayout();
			this.panelSettings.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.btnCancel, "btnCancel");
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			resources.ApplyResources(this.bottomLine, "bottomLine");
			resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
			resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
			this.tableLayoutPanel.Controls.Add(this.progressPanel, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.panelSettings, 0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.progressPanel.Controls.Add(this.lblSpeed);
			this.progressPanel.Controls.Add(this.progressBar);
			this.progressPanel.Controls.Add(this.lblDataAmount);
			this.progressPanel.Controls.Add(this.lblElapsedTime);
			this.progressPanel.Controls.Add(this.lblTimeLeft);
			this.progressPanel.Controls.Add(this.lblFilesCount);
			this.progressPanel.Controls.Add(this.lblTotalProgress);
			this.progressPanel.Controls.Add(this.lblCurrentFile);
			resources.ApplyResources(this.progressPanel, "progressPanel");
			this.progressPanel.Name = "progressPanel";
			resources.ApplyResources(this.lblSpeed, "lblSpeed");
			this.lblSpeed.Name = "lblSpeed";
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.Name = "progressBar";
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.progressBar.Value = 23;
			resources.ApplyResources(this.lblDataAmount, "lblDataAmount");
			this.lblDataAmount.Name = "lblDataAmount";
			resources.ApplyResources(this.lblElapsedTime, "lblElapsedTime");
			this.lblElapsedTime.Name = "lblElapsedTime";
			resources.ApplyResources(this.lblTimeLeft, "lblTimeLeft");
			this.lblTimeLeft.Name = "lblTimeLeft";
			resources.ApplyResources(this.lblFilesCount, "lblFilesCount");
			this.lblFilesCount.Name = "lblFilesCount";
			resources.ApplyResources(this.lblTotalProgress, "lblTotalProgress");
			this.lblTotalProgress.Name = "lblTotalProgress";
			resources.ApplyResources(this.lblCurrentFile, "lblCurrentFile");
			this.lblCurrentFile.Name = "lblCurrentFile";
			this.panelSettings.Controls.Add(this.rdbRestorePlanAndSettings);
			this.panelSettings.Controls.Add(this.rdbRestorePlanOnly);
			resources.ApplyResources(this.panelSettings, "panelSettings");
			this.panelSettings.Name = "panelSettings";
			this.restorePlanWorker.WorkerReportsProgress = true;
			this.restorePlanWorker.WorkerSupportsCancellation = true;
			this.restorePlanWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.restorePlanWorker_DoWork);
			this.restorePlanWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.restorePlanWorker_RunWorkerCompleted);
			resources.ApplyResources(this.rdbRestorePlanOnly, "rdbRestorePlanOnly");
			this.rdbRestorePlanOnly.Name = "rdbRestorePlanOnly";
			this.rdbRestorePlanOnly.TabStop = true;
			this.rdbRestorePlanOnly.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.rdbRestorePlanAndSettings, "rdbRestorePlanAndSettings");
			this.rdbRestorePlanAndSettings.Name = "rdbRestorePlanAndSettings";
			this.rdbRestorePlanAndSettings.TabStop = true;
			this.rdbRestorePlanAndSettings.UseVisualStyleBackColor = true;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.tableLayoutPanel);
			base.Name = "RestoreBackupPlan";
			base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(RestoreBackupPlan_FormClosing);
			base.Controls.SetChildIndex(this.tableLayoutPanel, 0);
			base.Controls.SetChildIndex(this.ButtonsPanel, 0);
			this.ButtonsPanel.ResumeLayout(false);
			this.tableLayoutPanel.ResumeLayout(false);
			this.progressPanel.ResumeLayout(false);
			this.progressPanel.PerformLayout();
			this.panelSettings.ResumeLayout(false);
			this.panelSettings.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
