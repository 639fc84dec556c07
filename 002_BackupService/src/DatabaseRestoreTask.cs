/*
 * Restores SQL Server databases from remotely stored backups. ExecuteBackup opens the storage
 * connection, either through the history or directly at the plan's restore prefix. For each
 * database in the plan it picks a backup set, builds a chain of full, differential and log files,
 * queues any files not yet present locally for download, and records a DatabaseRestoreItem in
 * restoredDatabases. For a RestoreDatabasePlan those items are then restored one by one into the
 * destination instance. For a RestoreDatabaseFilesPlan the items are only checked for local file
 * presence. ComputeExecutionStatus and OnCompleted then turn the shared databaseFailed count and
 * the item statuses into the run status, notifications and an optional Windows Event Log entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Utils.Report;
using TorbeRo.Backup.Engine.WebService;
using TorbeRo.Backup.MSSQL.Server;
using TorbeRo.Backup.VM;
using TorbeRo.Base.StreamImpl;
using DatabaseRestorePlan = RestoreDatabasesBasePlan;
using BackupConnection = CloudHistoryDatabase;
using BackupEngine = CloudHistoryDatabase;
using NameBuilder = PathBuilder;
using RestoreSession = BackupTree;
using ReportService = HistoryQueue;
using ReportEntry = BackupHistoryEntry;
using BackupSet = DateNode;
using RemoteFile = StoredVersion;
using ParentFolder = BackupVersionList;
using IFileItem = BackupItem;
using DatabaseInfo = SqlDatabaseResult;
using DurationFormatter = BackupConvert;

class DatabaseRestoreTask : RestoreExecutionBase
{
	/// <summary>
	/// Counts databases whose restore threw an exception; any nonzero value makes
	/// ComputeExecutionStatus return Aborted.
	/// </summary>
	private int databaseFailed = 0;
	/// <summary>
	/// Overwritten by each database restore with the version of the server contacted; it stays
	/// empty when no restore reaches the server, and is passed on in both notification paths.
	/// </summary>
	private string sqlVersion = string.Empty;

	/// <summary>
	/// One database from the plan, the backup files to apply to it, the local folder they are
	/// downloaded to, and its final outcome.
	/// </summary>
	private class DatabaseRestoreItem
	{
		/// <summary>
		/// Optional; when null or empty, BuildFileName falls back to the NameBuilder tag of
		/// database name, backup type and date.
		/// </summary>
		private string fileNameTemplate;
		private RestoreDatabase database;
		private List<BackupNode> backups;
		private string destinationFolder;
		private EventKind status;

		public string FileNameTemplate
		{
			get { return fileNameTemplate; }
			set { fileNameTemplate = value; }
		}
		public DatabaseRestoreItem(RestoreDatabase database)
		{
			this.Database = database;
			this.Backups = new List<BackupNode>();
			// NotStarted is never counted as success by OnCompleted, so a database that is never
			// reached is reported as failed.
			Status = EventKind.NotStarted;
		}
		public RestoreDatabase Database
		{
			get { return database; }
			private set { database = value; }
		}
		public List<BackupNode> Backups
		{
			get { return backups; }
			private set { backups = value; }
		}
		/// <summary>
		/// Expands the template by replacing the database-name and backup-type variables, then
		/// treating each %...% pair as a DateTime format applied to the file's date; for example
		/// "db_%yyyy%.bak" becomes "db_" plus the four-digit year.
		/// </summary>
		public string BuildFileName(BackupNode backupFile)
		{
			if (string.IsNullOrEmpty(this.FileNameTemplate))
			{
				return NameBuilder.GetTag(this.Database.DatabaseName, backupFile.Type, backupFile.Date);
			}

			string fileName = this.FileNameTemplate;

			fileName = fileName.Replace(Localization.LogMessages.DatabaseNameVariable(), Database.DatabaseName);
			fileName = fileName.Replace(Localization.LogMessages.BackupTypeVariable(), NameBuilder.GetTypeTag(backupFile.Type));

			int fromPos = 0;
			// After a successful replacement fromPos is not advanced, so the search starts again
			// at the same place; a format that throws moves fromPos past its closing '%' and
			// leaves that pair as literal text, and an unmatched '%' ends the loop.
			while (fileName.IndexOf('%', fromPos) >= 0)
			{
				int varStart = fileName.IndexOf('%', fromPos);
				if (varStart < 0)
					break;

				int varEnd = fileName.IndexOf('%', varStart + 1);
				if (varEnd < 0)
					break;

				try
				{
					string datePart = backupFile.Date.ToString(fileName.Substring(varStart + 1, varEnd - varStart - 1));
					fileName = fileName.Remove(varStart, varEnd - varStart + 1);
					fileName = fileName.Insert(varStart, datePart);
				}
				catch
				{
					fromPos = varEnd + 1;
				}
			}
			return fileName;
		}
		/// <summary>
		/// The same combined path is used as the download target, for the existence checks and as
		/// the file given to the SQL restore, so all three depend on BuildFileName returning the
		/// same name for a file.
		/// </summary>
		public string GetFullPath(BackupNode backupFile)
		{
			return PathBuilder.Combine(this.DestinationFolder, this.BuildFileName(backupFile));
		}
		/// <summary>
		/// Items built by ExecuteBackup always hold at least one file, because the chain loop
		/// either adds a file and breaks or reaches the full backup at Files[0]; it returns
		/// whatever is first after the Sort.
		/// </summary>
		public BackupNode GetFirstBackup()
		{
			return this.Backups[0];
		}
		public string DestinationFolder
		{
			get { return destinationFolder; }
			set { destinationFolder = value; }
		}
		public EventKind Status
		{
			get { return status; }
			set { status = value; }
		}
	}

	/// <summary>
	/// Filled during the selection phase of ExecuteBackup, then read by the restore or verification
	/// phase and by OnCompleted.
	/// </summary>
	private readonly List<DatabaseRestoreItem> restoredDatabases = new List<DatabaseRestoreItem>();

	/// <summary>
	/// Status object of the runner; every use casts it to CopyStatus to set the description or last
	/// file and save progress.
	/// </summary>
	private object Execution
	{
		get { return ((BackupPlanRunner2)this).Status(); }
	}

	/// <summary>
	/// Creates and registers the plan status and saves the Initialized state, so a status exists
	/// before ExecuteBackup starts.
	/// </summary>
	public DatabaseRestoreTask(DatabaseRestorePlan plan)
		: base(plan)
	{
		Status4 = new PlanStatus(plan.ID);
		((XmlStatus)Status4).SetEngineMode();
		SetStatus((XmlStatus)Status4);
		((CopyStatus)Execution).Save(ExecutionStatus.Initialized);
	}

	protected override void ExecuteBackup()
	{
		// With history, InitializeBackup sets up BackupJob2; without it, a connection object is
		// built directly over the actual connection whose BackupPath is pointed at
		// RestoreSourcePrefix.
		if (this.RestorePlan.UseHistory)
		{
			InitializeBackup(false);
		}
		else
		{
			var actualConnection = this.Plan.GetActualConnection();
			actualConnection.BackupPath = this.RestorePlan.RestoreSourcePrefix;
			this.BackupJob2 = new BackupConnection(actualConnection, false, true);
		}

		// A nonzero InterruptReason means initialization was interrupted, and every later step is
		// then skipped.
		if (InterruptReason == 0)
		{
			((CopyStatus)Execution).Description = string.Empty;
			((CopyStatus)Execution).Save(ExecutionStatus.Initialized);
		}

		if (InterruptReason == 0)
		{
			// Transfer limits are set before any download is queued.
			Connection.SetRestoreOptions(this.RestorePlan.LimitRestore, this.RestorePlan.PeakRetrievalRateLimit);
			try
			{
				Status();

				Session.SetPointInTime(RestorePlan.PointInTime);
				Session.SetStopAtStrategy(false);
				Session.SetExecutionStatistic(false);

				// In restart-failed mode files that are already downloaded are kept.
				Session.DownloadPath = IsMarked2();

				// The upload path is the local folder that receives downloads: the plan's
				// destination for file restores, otherwise the engine's local MSSQL folder.
				if (this.RestorePlan is RestoreDatabaseFilesPlan)
				{
					Session.SetUploadPath(((RestoreDatabaseFilesPlan)this.RestorePlan).Destination);
				}
				else
				{
					Session.SetUploadPath(EngineSettings.Instance.MSSQLLocalFolder);
				}

				var sqlHistory = RestoreSession.GetHistory(Connection, RestorePlan.UseHistory);

				// A database whose instance, history or usable full backup is missing is reported
				// and skipped; it is neither added to restoredDatabases nor counted in
				// databaseFailed, so it does not appear in the notification totals.
				foreach (var database in ((DatabaseRestorePlan)this.RestorePlan).GetDatabases())
				{
					//enum SQL Server Instances
					var mssqlInstance = sqlHistory.GetInstance(database.InstanceName);
					if (mssqlInstance == null)
					{
						ReportService.Report(new ReportEntry(((BackupEngine)BackupJob2).SessionId,
							TorbeRo.Backup.Engine.Properties.Resources.strErrorFileDoesNotExistOnStorage,
							OperationTypes.RestoringMSSQL, database.InstanceName, 0, Plan.ID, DateTime.Now, 0));
						continue;
					}
					//Enum databases 
					var databaseHistory = mssqlInstance.GetDatabase(database.DatabaseName);
					if (databaseHistory == null || databaseHistory.Dates.Count == 0)
					{
						ReportService.Report(new ReportEntry(((BackupEngine)BackupJob2).SessionId,
							TorbeRo.Backup.Engine.Properties.Resources.strErrorFileDoesNotExistOnStorage,
							OperationTypes.RestoringMSSQL, database.DatabaseName, 0, Plan.ID, DateTime.Now, 0));
						continue;
					}
					//Enum database backups
					BackupSet pointSet = null;
					//Enum backup options
					if (RestorePlan.IsRestoreLatestVersion)
					{
						// Dates is read as ordered oldest to newest, so the last set is the
						// newest.
						pointSet = databaseHistory.Dates[databaseHistory.Dates.Count - 1];
					}
					else
					{
						// Walks back from the newest set and takes the first one whose date in
						// local time is strictly before the point in time; with sets at 01:00 and
						// 03:00 and a point of 02:00, the 01:00 set is chosen.
						for (int i = databaseHistory.Dates.Count - 1; i >= 0; i--)
						{
							var historyDate = databaseHistory.Dates[i].Date;

							if (historyDate.ToLocalTime() < RestorePlan.PointInTime)
							{
								pointSet = databaseHistory.Dates[i];
								break;
							}
						}
					}

					// A chain is anchored at Files[0], so a set that does not begin with a full
					// backup cannot be restored.
					if ((pointSet == null) || pointSet.Files.Count == 0 || pointSet.Files[0].Type != BackupType.Full)
					{
						ReportService.Report(new ReportEntry(((BackupEngine)BackupJob2).SessionId,
							TorbeRo.Backup.Engine.Properties.Resources.strErrorFileDoesNotExistOnStorage,
							OperationTypes.RestoringMSSQL, database.DatabaseName, 0, Plan.ID, DateTime.Now, 0));
						continue;
					}
					else
					{
						var restoredFiles = new DatabaseRestoreItem(database);
						//find apropriate point
						int pos;
						// Walks the set's files from newest to oldest. In latest mode it adds
						// files until a differential (then also the full backup) or the full
						// backup itself; files F, D, L1, L2 give L2, L1, D, F.
						for (pos = pointSet.Files.Count - 1; pos >= 0; pos--)
						{
							var fileInfo = pointSet.Files[pos];
							if (RestorePlan.IsRestoreLatestVersion)
							{
								restoredFiles.Backups.Add(fileInfo);
								if (fileInfo.Type == BackupType.Differential)
								{
									restoredFiles.Backups.Add(pointSet.Files[0]);//add Full
									break;
								}
								else if (fileInfo.Type == BackupType.Full)
								{
									break;
								}
							}
							else
							{
								// In point-in-time mode a log after the point clears the list and
								// keeps only itself, so the first log past the point is retained
								// for the stop-at restore. With F, L1 at 10:00, L2 at 11:00, L3 at
								// 12:00 and a point of 10:30, this yields L2, L1, F.
								if (fileInfo.Type == BackupType.Full)
								{
									restoredFiles.Backups.Add(fileInfo);
									break;
								}
								else if (fileInfo.Type == BackupType.Differential)
								{
									// A differential after the point is ignored; this comparison
									// uses UTC, while the set selection above compares in local
									// time.
									if (fileInfo.Date <= RestorePlan.PointInTime.ToUniversalTime())
									{
										restoredFiles.Backups.Add(fileInfo);
										restoredFiles.Backups.Add(pointSet.Files[0]);//add Full
										break;
									}
								}
								else if (fileInfo.Type == BackupType.Incremental)
								{
									if (fileInfo.Date <= RestorePlan.PointInTime.ToUniversalTime())
									{
										restoredFiles.Backups.Add(fileInfo);
									}
									else
									{
										restoredFiles.Backups.Clear();
										restoredFiles.Backups.Add(fileInfo);
									}
								}
							}
						}
						// Restores are applied in list order, and the first element supplies the
						// logical file names, so this order decides the restore sequence.
						restoredFiles.Backups.Sort();//sort files, differenced can be added after full
						if ((this.RestorePlan is RestoreDatabaseFilesPlan) && ((RestoreDatabaseFilesPlan)this.RestorePlan).CreateFolderForEachDatabase)
						{
							restoredFiles.DestinationFolder = PathBuilder.Combine(Session.UploadPath, database.DatabaseName);
						}
						else
						{
							restoredFiles.DestinationFolder = Session.UploadPath;
						}
						// Only file restores use a custom template; a database restore downloads
						// under the default tag names.
						if (this.RestorePlan is RestoreDatabaseFilesPlan)
							restoredFiles.FileNameTemplate = ((RestoreDatabaseFilesPlan)this.RestorePlan).FileNameTemplate;
						//append files if there are needed
						foreach (var backupFile in restoredFiles.Backups)
						{
							// fileName identifies the stored file by instance, database, set date,
							// type and file date, while restorePath is the local name relative to
							// the destination folder.
							var fileName = NameBuilder.GetTag(database.InstanceName, database.DatabaseName, backupFile.BackupSet.Date,
										backupFile.Type, backupFile.Date);
							string restorePath = restoredFiles.BuildFileName(backupFile);

							var fileStatus = new RemoteFile((ParentFolder)null, fileName, fileName,
									backupFile.Date, backupFile.Size, (BackupEngine)BackupJob2);
							((IFileItem)fileStatus).SetRestorePath(restorePath);
							fileStatus.isSimple = true;
							fileStatus.CloudPath = backupFile.RelativePath;
							//add only new files
							if (!FileSystemHelper.IsFileExists(PathBuilder.Combine(restoredFiles.DestinationFolder, restorePath)))
							{
								// A file already present at the target path is not downloaded
								// again and is used as it is, without comparison; it stays in
								// Backups and is still restored.
								Session.AddToDownload(fileStatus, restoredFiles.DestinationFolder, restorePath);
							}
						}

						this.restoredDatabases.Add(restoredFiles);
					}
				}


				if (!IsInterrupted()) Session.ApplyCounterChanges();

				if (!IsInterrupted())
				{
					if (this.RestorePlan is RestoreDatabasePlan)
					{
						RestoreDatabasePlan settings = (RestoreDatabasePlan)this.RestorePlan;
						string newDatabaseName = string.Empty;

						// newDatabaseName is captured by this handler and changed for each
						// database, so progress text names the database currently being restored;
						// while it is empty, the handler does nothing.
						EventHandler<ProgressEventArgs2> handler = (sender, eventArgs) =>
							{
								if (!string.IsNullOrEmpty(newDatabaseName))
								{
									((CopyStatus)Execution).Description =
											string.Format(TorbeRo.Backup.Engine.Properties.Resources.strRestoringDatabase,
												newDatabaseName, eventArgs.Percent);
									((CopyStatus)Execution).Save(ExecutionStatus.Processing);
								}
							};

						Cancellation.AddProgressHandler(handler);
						foreach (var db in this.restoredDatabases)
						{
							if (IsInterrupted()) break; //interrupt cycle if stop is requested

							newDatabaseName = db.Database.NewDatabaseName;
							var start = DateTime.Now;
							handler(this, new ProgressEventArgs2(0, 100));
							((CopyStatus)Execution).Save();
							try
							{
								// A new client is created for each database using the plan's
								// instance and credentials; a connection failure lands in the
								// catch below and fails only this database.
								ISqlServer server = new SqlServerClient(settings.DestinationInstanceName);
								server.IsWindowsAuthentication = settings.WindowsAuthentication;
								if (!server.IsWindowsAuthentication)
								{
									server.Login = settings.UserName;
									server.Password = settings.Password;
								}
								this.sqlVersion = server.GetVersion().ToString();

								// prepare filenames
								var logicalNames = server.GetLogicalNames(db.GetFullPath(db.GetFirstBackup()), (ICancelable)Cancellation);
								var restoreDbCopy = new HashSet<string>();
								var newDBFileMask = settings.FileMask.Replace(Localization.LogMessages.DatabaseNameVariable(), db.Database.NewDatabaseName);
								// Names come from the mask plus .mdf or .ldf, with " (n)" added on
								// a clash within this database; mask "Sales" with two data files
								// and one log gives "Sales.mdf", "Sales (1).mdf" and "Sales.ldf".
								foreach (var logicalName in logicalNames)
								{
									int suffix = 0;
									while (true)
									{
										StringBuilder restoreDBFileName = new StringBuilder();
										restoreDBFileName.Append(newDBFileMask);
										if (suffix > 0)
											restoreDBFileName.AppendFormat(" ({0})", suffix);

										restoreDBFileName.Append(logicalName.Type == FileKind.Data ? ".mdf" : ".ldf");
										var alreadyUsed = restoreDbCopy.Contains(restoreDBFileName.ToString());
										restoreDbCopy.Add(restoreDBFileName.ToString());
										if (!alreadyUsed)
										{
											logicalName.PhysicalName = PathBuilder.Combine(logicalName.Type == FileKind.Data ? settings.DataPath : settings.LogPath, restoreDBFileName.ToString());
											break;
										}

										suffix++;
									}
								}

								if (IsInterrupted()) break; //interrupt cycle if stop is requested

								if (settings.CloseConnection)
									server.CloseConnection(db.Database.NewDatabaseName, this.CancelToken);

								// An interruption stops the remaining files, and the database is
								// then left without Succeeded status.
								for (int i = 0; i < db.Backups.Count; i++)
								{
									if (IsInterrupted()) //interrupt cycle if stop is requested
										break;

									var backupFile = db.Backups[i];
									((CopyStatus)Execution).LastFile = db.BuildFileName(backupFile);
									((CopyStatus)Execution).Save();

									// Only incremental backups are applied as log restores; full
									// and differential files both use the full restore type.
									MSSQLRestoreType restoreType = backupFile.Type == BackupType.Incremental ? MSSQLRestoreType.Log : MSSQLRestoreType.Full;
									bool isLast = i == (db.Backups.Count - 1);

									DateTime? stopAtDate = null;
									// A stop time is set only for the last log of a point-in-time
									// chain, and only when the point lies before that log's date.
									if (backupFile.Type == BackupType.Incremental && !this.RestorePlan.IsRestoreLatestVersion)
									{
										if (isLast)
										{
											if (RestorePlan.PointInTime.ToUniversalTime() < backupFile.Date)
											{
												stopAtDate = RestorePlan.PointInTime;
											}
										}
									}

									var localFilePath = db.GetFullPath(backupFile);
									// Recovery is requested only on the last file when the plan
									// asks for it, so earlier restores leave the database ready to
									// accept the next file.
									server.RestoreFromFile(restoreType, db.Database.NewDatabaseName, localFilePath,
										isLast && settings.Recovery, settings.Overwrite, stopAtDate, i == 0 ? logicalNames : null,
										(ICancelable)Cancellation);

									//remove files
									if (settings.RemoveFiles)
									{
										// A failed delete is logged but does not fail the
										// database.
										try
										{
											Log2.Log("Restore Database. Delete: " + localFilePath);
											FileSystemHelper.Delete(localFilePath);
										}
										catch (Exception deleteException)
										{
											Log2.LogError(string.Format("Restore Database - error while deleting file: {0}", localFilePath),
												deleteException);
										}
									}

									//Report sucessfully completed DatabaseProcess
									ReportService.Report(new ReportEntry(((BackupEngine)BackupJob2).SessionId, string.Empty,
										OperationTypes.RestoringMSSQL, string.Format(Localization.LogMessages.ProcessedFileFormat(),
											newDatabaseName, backupFile.Type), backupFile.Size, Plan.ID,
										backupFile.Date, (int)DateTime.Now.Subtract(start).TotalSeconds));
									// The status is set after the last file, so a database counts as
									// succeeded once all its files are done; an exception later
									// changes it to Failed.
									if (isLast) db.Status = EventKind.Succeeded;
								}
							}
							catch (Exception databaseProcessException)
							{
								// The loop goes on with the next database after logging, counting
								// and reporting this one.
								Log2.LogError(String.Format(Localization.LogMessages.ProcessedFileWithErrorFormat(), newDatabaseName),
									databaseProcessException);
								databaseFailed++;
								ReportService.Report(new ReportEntry(((BackupEngine)BackupJob2).SessionId, databaseProcessException.Message,
								OperationTypes.RestoringMSSQL, newDatabaseName, 0, Plan.ID, DateTime.Now, (int)DateTime.Now.Subtract(start).TotalSeconds));
								db.Status = EventKind.Failed;
							}
						}
					}
					else if (this.RestorePlan is RestoreDatabaseFilesPlan)
					{
						// A file restore counts as succeeded only when every file of its chain
						// exists at its full local path.
						foreach (var db in this.restoredDatabases)
						{
							db.Status = EventKind.Succeeded;
							foreach (var file in db.Backups)
							{
								var filePath = db.GetFullPath(file);
								if (!FileSystemHelper.IsFileExists(filePath))
								{
									db.Status = EventKind.Failed;
									break;
								}
							}
						}
					}
				}

				((CopyStatus)Execution).Description = string.Empty;
				((CopyStatus)Execution).Save();
			}
			finally
			{
				// The session is disposed even when selection or restore throws.
				if (Session != null)
				{
					Session.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Any failed database overrides the base result with Aborted and an error naming the failure
	/// count.
	/// </summary>
	protected override ExecutionStatus ComputeExecutionStatus(bool hasLocalExceptions, out BaseError error)
	{
		if (databaseFailed != 0)
		{
			error = new ExpectedError(string.Format(TorbeRo.Backup.Engine.Properties.Resources.strErrorRestoreDatabaseError, databaseFailed));
			return ExecutionStatus.Aborted;
		}
		else
		{
			return base.ComputeExecutionStatus(hasLocalExceptions, out error);
		}
	}

	protected override void OnCompleted()
	{
		// Any exception while summarising or notifying is only logged and does not escape
		// completion.
		try
		{
			string errorMessage = ((CopyStatus)(Execution)).Error == null ? String.Empty : ((CopyStatus)(Execution)).Error.Message;

			var databaseInfos = new List<DatabaseInfo>();
			int successfullDatabases = 0;
			int failedDatabases = 0;

			foreach (var res in this.restoredDatabases)
			{
				var dbInfo = new DatabaseInfo();
				// Each summary entry is marked Full whatever files the chain contains, and its
				// size is the sum of all files in the chain.
				dbInfo.BackupType = BackupType.Full;

				// Falls back to the original database name when no new name is set.
				dbInfo.Database = res.Database.NewDatabaseName ?? res.Database.DatabaseName;
				dbInfo.Status = res.Status;
				databaseInfos.Add(dbInfo);
				foreach (var file in res.Backups)
				{
					dbInfo.FileSize += file.Size;
				}
				// Any status other than Succeeded, NotStarted included, counts as failed.
				if (res.Status == EventKind.Succeeded) successfullDatabases++;
				else failedDatabases++;
			}

			var instanceName = String.Empty;
			// The instance name is known only for a database restore; a file restore reports it as
			// empty.
			if (this.RestorePlan is RestoreDatabasePlan)
			{
				instanceName = (this.RestorePlan as RestoreDatabasePlan).DestinationInstanceName;
			}

			if (this.ShouldSendNotification())
			{
				// The notification is sent directly over SMTP when possible and configured;
				// otherwise it goes through the server notification service.
				if (EnvironmentChecks.CanSendDirectly() && EngineSettings.Instance.NotificationSettings.UseSMTPServer)
				{
					var backupNotification = this.BuildNotification(errorMessage, false);
					//send message directly from Backup Agent
					backupNotification.SendComplexNotification(instanceName, sqlVersion,
						databaseInfos.Count, successfullDatabases,
						failedDatabases, databaseInfos);
				}
				else
				{
					//send message through Backup Server
					BackupNotificationSQLServer notification = new BackupNotificationSQLServer();
					this.FillNotification(notification, errorMessage, false);
					notification.Databases = databaseInfos.Select(d => d.ToPB()).ToArray();
					notification.DatabasesCopied = successfullDatabases;
					notification.DatabasesFailed = failedDatabases;
					notification.DatabasesScanned = databaseInfos.Count;
					notification.InstanceName = instanceName;
					notification.SqlVersion = this.sqlVersion;
					Notifications.BackupSQLNotification(notification);
				}
			}

			#region Windows Event Log Support

			// Log an entry in the event log file
			try
			{
				if (this.Plan.WindowsEventLogNotification != null && this.Plan.WindowsEventLogNotification.SendNotification)
				{
					Log2.Log("Check if we need to log an entry in the Windows Event Log.");

					// The entry is written on every run unless OnlyOnFailure is set, in which case
					// only failed runs are logged.
					if ((this.Plan.WindowsEventLogNotification.OnlyOnFailure && GetBackupStatus() == BackupStatuses.Failed)
						|| !this.Plan.WindowsEventLogNotification.OnlyOnFailure)
					{
						StringBuilder sb = new StringBuilder();

						sb.Append(Localization.LogMessages.BackupReportLabel());
						sb.Append(EngineSettings.ProductName);
						sb.Append(Environment.NewLine);

						sb.Append(Localization.LogMessages.VersionLabel());
						sb.Append(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
						sb.Append(Environment.NewLine);

						sb.Append(Localization.LogMessages.PlanLabel());
						sb.Append(this.Plan.Name);
						sb.Append(Environment.NewLine);

						sb.Append(Localization.LogMessages.PathLabel());
						sb.Append(this.Plan.GetActualConnection().BackupPath);
						sb.Append(Environment.NewLine);

						sb.Append(Localization.LogMessages.BucketLabel());
						sb.Append(this.Plan.GetActualConnection().Bucket);
						sb.Append(Environment.NewLine);

						sb.Append(Environment.NewLine);

						sb.Append(Localization.LogMessages.TimeElapsedLabel());
						sb.Append(DurationFormatter.Format((Execution as CopyStatus).ElapsedTime));
						sb.Append(Environment.NewLine);

						if (!string.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.UserName))
						{
							sb.Append(Localization.LogMessages.UserNameLabel());
							sb.Append(EngineSettings.Instance.NotificationSettings.UserName);
							sb.Append(Environment.NewLine);
						}

						if (!string.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.Email))
						{
							sb.Append(Localization.LogMessages.EmailLabel());
							sb.Append(EngineSettings.Instance.NotificationSettings.Email);
							sb.Append(Environment.NewLine);
						}

						sb.Append(Environment.NewLine);

						sb.Append(Localization.LogMessages.DatabasesScannedLabel());
						sb.Append(databaseInfos.Count);
						sb.Append(Environment.NewLine);

						sb.Append(Localization.LogMessages.DatabasesCopiedLabel());
						sb.Append(successfullDatabases);
						sb.Append(Environment.NewLine);

						sb.Append(Localization.LogMessages.FilesUnableToCopyLabel());
						sb.Append(Status4.TotalFailedFileCount);
						sb.Append(Environment.NewLine);

						sb.Append(Localization.LogMessages.ObsoleteFilesDeletedLabel());
						sb.Append(Status4.TotalDeletedFileCount);
						sb.Append(Environment.NewLine);

						sb.Append(Environment.NewLine);

						sb.Append(Localization.LogMessages.TotalSizeLabel());
						sb.Append(Status4.TotalUploadedFileSize);
						sb.Append(Environment.NewLine);

						sb.Append(Localization.LogMessages.StatusLabel());
						sb.Append(GetBackupStatus());
						sb.Append(Environment.NewLine);

						sb.Append(Environment.NewLine);
						if (Plan.Actions != null)
						{
							var hasActions = false;
							// Pre and post actions are listed only when enabled and actually
							// executed, followed by a blank line if either was listed.
							if (Plan.Actions.Pre != null && this.Plan.Actions.Pre.Enabled && this.Plan.Actions.Pre.Executed)
							{
								sb.AppendFormat(Localization.LogMessages.PreActionFormat(), this.Plan.Actions.Pre.CommandLine);
								sb.Append(Environment.NewLine);
								sb.AppendFormat(Localization.LogMessages.PreActionResultFormat(), (this.Plan.Actions.Pre.Failed ? Localization.LogMessages.ActionFailedText() : Localization.LogMessages.ActionSucceededText()));
								sb.Append(Environment.NewLine);
								hasActions = true;
							}
							if (Plan.Actions.Post != null && this.Plan.Actions.Post.Enabled && this.Plan.Actions.Post.Executed)
							{
								sb.AppendFormat(Localization.LogMessages.PostActionFormat(), this.Plan.Actions.Post.CommandLine);
								sb.Append(Environment.NewLine);
								sb.AppendFormat(Localization.LogMessages.PostActionResultFormat(), (this.Plan.Actions.Post.Failed ? Localization.LogMessages.ActionFailedText() : Localization.LogMessages.ActionSucceededText()));
								sb.Append(Environment.NewLine);
								hasActions = true;
							}
							if (hasActions)
							{
								sb.Append(Environment.NewLine);
							}
						}
						Log2.Log("Logging entry in the Windows Event Log.");
						try
						{
							EventLog.WriteEntry(EngineSettings.ProductName, sb.ToString(), ToEventLogType(GetBackupStatus()));
						}
						catch (Exception eleEx)
						{
							// These three exception types are logged and swallowed; any other type
							// is rethrown to the outer catch, which also only logs it.
							if (eleEx is ArgumentException || eleEx is InvalidOperationException || eleEx is System.ComponentModel.Win32Exception)
							{
								Log2.Log("Event not logged, Windows Event Log file has been locked.", eleEx);
							}
							else { throw; }
						}

						Log2.Log("Logging entry in the Windows Event Log complete.");
					}
				}
			}
			catch (Exception eleEx2)
			{
				Log2.LogError("Error when trying to log an event in the Windows Event Log.", eleEx2);
			}

			#endregion
		}
		catch (Exception ex)
		{
			Log2.LogError("Restore Database Plan. Cleanup with errors", ex);
		}
	}
}
