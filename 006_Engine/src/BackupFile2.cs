using System;
using System.Collections.Generic;
using System.IO;
using System.Data.SQLite;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Utils.Options;
using TorbeRo.Base.StreamImpl;
using Obfuscated.Strings;
using File = TorbeRo.Backup.Engine.PlanHistory.File;
using TorbeRo.Client.Command;
using CloudPathInfo = TorbeRo.Client.Glacier.GlacierUploadOptions;

/// <summary>
/// Represents backup file upload operation
/// </summary>
public class BackupFile2 : VersionedBackupItem, IDisposable
{
	/// <summary>
	/// File path in the object storage
	/// </summary>
	protected FileRecord CachedCloudPath;
	/// <summary>
	/// Static, so it is shared by every instance: after the first failure to open a source file,
	/// later open failures are still rethrown but not logged again.
	/// </summary>
	private static bool unableToWriteHistoryLogged = false;
	/// <summary>
	/// Static lock shared by all upload items, so history database updates from parallel uploads
	/// are serialized through one gate.
	/// </summary>
	protected static readonly object SyncLock = new object();
	private bool localAttributesLoaded;
	private FileStream readStream;
	private bool isFinished;
	private File file;
	private FileVersion fileVersion;
	private bool compress;
	private bool encryptionKeyMigrationRequired;
	private bool hasVersionData;
	private byte[] fileNameIV;
	private byte[] encryptionIV;
	private byte[] kdfSalt;
	private string uploadId;
	private Stream localStream;
	private BaseConnection localConnection;
	private FileAttributes attributes;
	private long fileSize;
	private ImportSettings importSettings;
	private bool isImported;
	private bool isFinalized;
	private TransferDirection uploadMode;
	private IBackupFileSettings settings;
	private bool isStreamOpened;
	private string historyName;

	/// <summary>
	/// History file
	/// </summary>
	internal File HistoryFile
	{
		get { return this.file; }
		set { this.file = value; }
	}

	/// <summary>
	/// History file version
	/// </summary>
	public FileVersion HistoryVersion
	{
		get { return this.fileVersion; }
		set { this.fileVersion = value; }
	}

	/// <summary>
	/// Returns path of folder this file residing.
	/// </summary>
	internal string ParentFolderPath
	{
		get
		{
			// Tries a backslash first and only then a forward slash. The trailing separator is
			// kept, so "a\b\c.txt" gives "a\b\". A path without a separator after index 0 is
			// returned whole.
			int separatorIndex = RemotePath.LastIndexOf('\\');
			if (separatorIndex > 0)
				return RemotePath.Substring(0, separatorIndex + 1);
			else
			{
				separatorIndex = RemotePath.LastIndexOf('/');
				return (separatorIndex > 0)
					? RemotePath.Substring(0, separatorIndex + 1)
					: RemotePath;
			}
		}
	}

	/// <summary>
	/// Returns version filename
	/// </summary>
	internal string VersionFileName
	{
		// When there is no backslash, LastIndexOf gives -1, and the +1 makes the whole HistoryPath
		// the file name.
		get { return HistoryPath.Substring(HistoryPath.LastIndexOf('\\') + 1); }
	}

	/// <summary>
	/// Identification that file is compressed
	/// </summary>
	internal bool Compress
	{
		get { return this.compress; }
		set { this.compress = value; }
	}

	/// <summary>
	/// Get encryption settings info
	/// </summary>
	internal IEncryptionSettings EncryptionSettings
	{
		get { return (IEncryptionSettings)this.Settings; }
	}

	/// <summary>
	/// Returns cloud path of the file
	/// </summary>
	internal virtual FileRecord ResolveCloudPath
	{
		get
		{
			// The cloud path is computed once and cached. FileNameIV is read on first access, so
			// it must be set before this property is first used.
			if (this.CachedCloudPath == null)
			{
				this.CachedCloudPath = this.Connection.GetCloudPath(HistoryPath, ModifyDate, IsSimple, UsesFileNameEncryption, HistoryPath, string.Empty, UploadMode, this.FileNameIV);
			}
			return CachedCloudPath;
		}
	}

	internal bool EncryptionKeyMigrationRequired
	{
		get { return this.encryptionKeyMigrationRequired; }
		set { this.encryptionKeyMigrationRequired = value; }
	}

	/// <summary>
	/// Identification that data of history file version was supplied
	/// </summary>
	public bool HasVersionData
	{
		get { return this.hasVersionData; }
		set { this.hasVersionData = value; }
	}

	/// <summary>
	/// Encryption file name IV
	/// </summary>
	internal byte[] FileNameIV
	{
		get { return this.fileNameIV; }
		set { this.fileNameIV = value; }
	}

	/// <summary>
	/// Encryption file IV
	/// </summary>
	public byte[] EncryptionIV
	{
		get { return this.encryptionIV; }
		set { this.encryptionIV = value; }
	}

	/// <summary>
	/// Key derivation salt
	/// </summary>
	public byte[] KdfSalt
	{
		get { return this.kdfSalt; }
		set { this.kdfSalt = value; }
	}

	/// <summary>
	/// UploadId for file, if exist
	/// </summary>
	public string UploadId
	{
		get { return this.uploadId; }
		set { this.uploadId = value; }
	}

	/// <summary>
	/// Gets file stream
	/// </summary>
	public Stream ContentStream
	{
		get { return localStream; }
		private set { localStream = value; }
	}

	/// <summary>
	/// File connection
	/// </summary>
	public BaseConnection Connection2
	{
		get { return this.localConnection; }
		set { this.localConnection = value; }
	}

	/// <summary>
	/// Get identification that file connection is presented
	/// </summary>
	public bool HasConnection
	{
		get { return this.Connection2 != null; }
	}

	/// <summary>
	/// File attributes
	/// </summary>
	internal FileAttributes Attributes
	{
		get { return this.attributes; }
		set { this.attributes = value; }
	}

	internal bool UsesReducedRedundancy
	{
		get { return this.Settings.UseRRS; }
	}

	/// <summary>
	/// File size
	/// </summary>
	public long Size
	{
		get { return this.fileSize; }
		set { this.fileSize = value; }
	}

	internal ImportSettings ImportOptions
	{
		get { return this.importSettings; }
		set { this.importSettings = value; }
	}

	internal bool IsImported
	{
		get { return this.isImported; }
		set { this.isImported = value; }
	}

	/// <summary>
	/// Set when another file of the run maps to the same storage name.
	/// </summary>
	internal bool HasNameConflict { get; set; }

	internal bool IsFinalized
	{
		get { return this.isFinalized; }
		set { this.isFinalized = value; }
	}

	internal TransferDirection UploadMode
	{
		get { return this.uploadMode; }
		set { this.uploadMode = value; }
	}

	private IBackupFileSettings Settings
	{
		get { return this.settings; }
		set { this.settings = value; }
	}

	/// <summary>
	/// Inits BackupFile2 instanse (for backup)
	/// </summary>
	/// <param name="fullPath">Path of source file on local hard drive</param>
	/// <param name="openedStream">File stream</param>
	/// <param name="targetPath">Target file path in summary storage </param>
	/// <param name="modifyDate">DateTime of last file modification</param>
	/// <param name="size">File size</param>
	/// <param name="connection">Source connection</param>
	/// <param name="filePlanSettings">Plan settings for filtering files</param>
	/// <param name="file">History file</param>
	/// <param name="fileVersion">History file version</param>
	internal BackupFile2(string fullPath, Stream openedStream, string targetPath, DateTime modifyDate, long size, BaseConnection connection, IBackupFileSettings filePlanSettings,
		File file, FileVersion fileVersion)
		: this(fullPath, string.Empty, targetPath, modifyDate, size, connection, filePlanSettings, file, fileVersion)
	{
		// Runs after the chained constructor, so this stream replaces whatever that constructor
		// left in ContentStream.
		this.ContentStream = openedStream;
	}

	/// <summary>
	/// Creates a new instance of BackupFile2 (for backup)
	/// </summary>
	/// <param name="fullPath">Path of source file on local hard drive</param>
	/// <param name="machineName">Source machine name</param>
	/// <param name="targetPath">Target file path in summary storage </param>
	/// <param name="modifyDate">DateTime of last file modification</param>
	/// <param name="size">File size</param>
	/// <param name="connection">Source connection</param>
	/// <param name="filePlanSettings">Plan settings for filtering files</param>
	/// <param name="file">History file</param>
	/// <param name="fileVersion">History file version</param>
	internal BackupFile2(string fullPath, string machineName, string targetPath, DateTime modifyDate, long size, BaseConnection connection, IBackupFileSettings filePlanSettings, File file, FileVersion fileVersion = null)
		: base(fullPath, machineName, connection, DateTime.MinValue, filePlanSettings.IsSimple, false)
	{
		// CompressedSize starts as the raw source size. FillAttributesPropertyFromLocal may later
		// overwrite it with the length read from the snapshot.
		this.CompressedSize = size;
		this.modifyDate = modifyDate;
		this.HistoryName = targetPath;
		this.Settings = filePlanSettings;
		this.HasEncryption = filePlanSettings.UseEncryption;
		// Compression is decided by applying the filter to the source path, or a stream's history path.
		this.EncryptionKey = filePlanSettings.EncryptionPassword;

		if (filePlanSettings.UseCompression)
			this.Compress = filePlanSettings.CompressionFilter.Apply(string.IsNullOrEmpty(machineName) ? fullPath : machineName);
		else
			this.Compress = false;
		// HistoryVersion always starts null, even when fileVersion is given. Only its IVs, salt
		// and UploadId are copied, and UpdateVersionRecord later finds the actual version again.
		this.HistoryVersion = null;
		this.HistoryFile = file;

		if (fileVersion != null)
		{
			this.HasVersionData = true;
			this.FileNameIV = fileVersion.FileNameIV;
			this.EncryptionIV = fileVersion.EncrpyptionIV;
			this.KdfSalt = fileVersion.KDFSalt;
			this.UploadId = fileVersion.UploadID;
		}
		else
		{
			this.HasVersionData = false;
		}
	}

	private void FillAttributesPropertyFromLocal()
	{
		if (!string.IsNullOrEmpty(this.RemotePath))
		{
			// Attributes are read from disk only for local file-system sources. A null connection
			// counts as local.
			if (this.Connection2 == null || this.Connection2 is FileSystemConnection)
			{
				DatabaseFile fileInfo = new DatabaseFile(this.RemotePath);
				this.Attributes = fileInfo.GetAttributes();
				this.CompressedSize = fileInfo.GetLength();
				this.modifyDate = FileSystemHelper.ParseTimestamp(fileInfo);
				this.localAttributesLoaded = true;
			}
		}
	}

	/// <summary>
	/// Opens file for read before upload
	/// </summary>
	internal bool OpenStream(ICancelable cancelableToken)
	{
		// The original path and date are captured first, because remotePath is replaced by the
		// snapshot path and the catch block still needs the original values.
		var tmpModifyDate = ModifyDate;
		var tmpPath = this.remotePath;
		try
		{
			this.remotePath = VssSnapshotManager.GetSnapshotPath(tmpPath, cancelableToken);

			FillAttributesPropertyFromLocal();

			this.IsStreamOpened = true;
			return true;
		}
		catch (Exception ex)
		{
			if (VssSnapshotManager.HasSnapshot(tmpPath))
			{
				var lastModifiedDate = VssSnapshotManager.GetSnapshotTime(tmpPath);
				// A missing file is skipped with false only when the snapshot is older than the
				// recorded modify date. Every other failure is logged and rethrown.
				if (ex is FileNotFoundException && lastModifiedDate < tmpModifyDate)
				{
					Log2.WarnFormat4(StringTable.WrnMessageSkippedTheFile(), tmpPath, tmpModifyDate.ToLocalTime());
					return false;
				}
				else
				{
					Log2.Error2(string.Format(StringTable.WrnMessageFileWasModifiedWhenSkipping(), lastModifiedDate, tmpModifyDate), ex);
				}
			}

			//Do not log the same file multiple times
			if (!unableToWriteHistoryLogged)
			{
				Log2.Error2(string.Format(StringTable.ErrUnableToOpenSourceFile(), tmpPath, tmpModifyDate), ex);
				unableToWriteHistoryLogged = true;
			}
			throw;
		}
	}

	/// <summary>
	/// Opens sourse file stream for read
	/// </summary>
	internal void OpenReadHandle()
	{
		try
		{
			// Opens remotePath, which after OpenStream is the snapshot path, not the original
			// source path.
			this.readStream = new FileStream(this.remotePath, FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (Exception ex)
		{
			Log2.Error2(StringTable.ErrUnableToOpenSourceStream(), ex);
			throw;
		}
	}

	/// <summary>
	/// Identification that source file was opened
	/// </summary>
	private bool IsStreamOpened
	{
		get { return this.isStreamOpened; }
		set { this.isStreamOpened = value; }
	}

	/// <summary>
	/// Identification file name encryption in use
	/// </summary>
	internal bool UsesFileNameEncryption
	{
		get { return Settings.UseFileNameEncryption; }
	}

	/// <summary>
	/// Target file path in summary storage
	/// </summary>
	public string HistoryName
	{
		get { return this.historyName; }
		set { this.historyName = value; }
	}

	public virtual void Dispose()
	{
		// Disposes both the stream supplied by the caller and the stream opened here, so the
		// caller must not reuse an opened stream once this item is disposed.
		if (ContentStream != null)
			ContentStream.Dispose();
		if (readStream != null)
			readStream.Dispose();
	}

	public override List<BackupCommand> GetRestoreOperations()
	{
		return this.Connection.GetUploadCommands(this);
	}

	public override string GetDescription()
	{
		string timeStamp;
		string objectPath;

		try
		{
			DateTime modifyDate = ModifyDate;
			timeStamp = modifyDate.ToString();
			objectPath = ResolveCloudPath.Label;
		}
		catch
		{
			timeStamp = StringTable.RssUnknown();
			objectPath = HistoryName;
		}

		// CompressedSize is passed twice: once formatted as a byte size and once as the raw
		// number.
		return string.Format(StringTable.FormatMessageFileUpload(), objectPath, IsSimple, timeStamp, BackupConvert.FormatByteSize(CompressedSize), CompressedSize);
	}

	public override string FileName
	{
		get { return HistoryName; }
	}

	internal virtual void QueueUpload(DatabaseUtil files, bool needRetry)
	{
		UpdateVersionRecord(files, needRetry, false);
	}

	/// <summary>
	/// Handles small file upload
	/// </summary>
	public event EventHandler<PayloadEventArgs<File>> OnSmallFileFinished;

	/// <summary>
	/// When needRetry is false, the first call marks the item finished, and any later call logs and
	/// returns false. Retry calls never set the flag, so they can repeat.
	/// </summary>
	protected bool TryBeginOperation(bool needRetry)
	{
		if (isFinished)
		{
			Log2.InfoFormat4(StringTable.ErrAttemptToWriteHistoryTwice(), HistoryPath);
			return false;
		}
		if (!needRetry)
		{
			isFinished = true;
		}
		return true;
	}

	/// <summary>
	/// Set finish file upload
	/// </summary>
	/// <param name="files">HistoryCollection</param>
	/// <param name="needRetry">Need retry command</param>
	/// <param name="mergedFlag">Flag need to use merged feature</param>
	internal virtual void UpdateVersionRecord(DatabaseUtil files, bool needRetry, bool mergedFlag)
	{
		// A finished upload drops its UploadId so that it is not stored with the version. A retry
		// keeps it.
		if (!needRetry)
			UploadId = null;

		bool fileExisted;
		List<FileVersion> versions;

		try
		{
			lock (SyncLock)
			{
				if (!TryBeginOperation(needRetry))
					return;

				Log2.DebugFormat5(StringTable.TraceMessageFinishedStarted(), HistoryPath);
				fileExisted = false;
				if (this.HistoryVersion == null)
				{
					// get history file
					if (this.HistoryFile != null)
					{
						// Without merging, only non-differential versions with the same modify
						// date match. With merging, differential versions also match.
						var filter = !mergedFlag;
						versions = new List<FileVersion>();

						// get file version info
						foreach (var fVers in this.HistoryFile.Versions)
						{
							// In simple mode a version matches by exact ordinal HistoryPath,
							// whatever its date.
							if (this.IsSimple && fVers.isSimple && string.CompareOrdinal(this.HistoryPath, fVers.HistoryPath) == 0)
							{
								versions.Add(fVers);
							}
							else if (fVers.ModifyDateUTC == this.ModifyDate && fVers.isSimple == this.IsSimple &&
									 ((filter && !fVers.IsDifferential) || !filter))
							{
								versions.Add(fVers);
							}
						}

						if (versions.Count == 1)
						{
							this.HistoryVersion = versions[0];
						}
						else if (versions.Count > 1)
						{
							Log2.WarnFormat4(StringTable.WrnMoreThanOneFileVersionToUpdated(), versions.Count, this.HistoryPath);
							for (int i = 0; i < versions.Count; i++)
							{
								var fileVersion = versions[i];
								// With several matches, the last one whose differential flag fits
								// the filter wins. Every match is logged.
								if (filter == !fileVersion.IsDifferential)
								{
									Log2.Warn3(StringTable.WrnTryingToCorrectVersion());
									this.HistoryVersion = fileVersion;
								}
								Log2.Warn3(fileVersion.GetLoggingDetails());
							}
						}

						if (this.HistoryVersion == null)
						{
							this.HistoryVersion = this.HistoryFile.AddVersion(ModifyDate, this.HistoryPath, this.CompressedSize, needRetry);
							versions.Clear();
						}
						// Set even when a new version was just added, because the File record
						// itself already existed.
						fileExisted = true;
					}
					// if history file is null create it
					else
					{
						this.HistoryFile = new File(this.HistoryPath);
						this.HistoryFile.DriveID = DrivePathResolver.GetVolumeSerial(HistoryPath);
						this.HistoryVersion = this.HistoryFile.AddVersion(ModifyDate, this.HistoryPath, this.CompressedSize, needRetry);
					}
					if (UploadMode == TransferDirection.Download)
						this.HistoryFile.FileDisplayName = GetDisplayName(this.HistoryPath);
				}
				else
				{
					fileExisted = true;
				}
				// UpdateVersion runs before the Glacier and IV fields are assigned, so those
				// assignments override whatever it wrote.
				this.HistoryVersion.UpdateVersion(this, needRetry);

				if (this.Connection is GlacierConnection && this.Status == FileSystemEvent.Changed)
				{
					if (this.Tag is CloudPathInfo)
					{
						var nodeInfo = (CloudPathInfo)this.Tag;
						this.HistoryVersion.CloudPath = nodeInfo.ArchivePath;
						this.HistoryVersion.CompressedSize = nodeInfo.CompressedSize;
					}
					else
					{
						Log2.ErrorFormat5(StringTable.TraceMessageAOSGlacierFileNodeInfoNonGlacier(), this.Tag);
					}
				}

				if (this.CachedCloudPath != null)
				{
					// Stores the IV used for the cached cloud name, so the recorded version
					// matches the name actually uploaded.
					this.HistoryVersion.FileNameIV = this.CachedCloudPath.Data;
				}

				if (fileExisted)
				{
					files.AddOrUpdate(HistoryFile, HistoryVersion);
				}
				else if (CompressedSize < 5 * 1024 * 1024 && !needRetry && OnSmallFileFinished != null)
				{
					OnSmallFileFinished(this, new PayloadEventArgs<File>(HistoryFile));
				}
				else
				{
					try
					{
						files.AddOrUpdate(HistoryFile);
					}
					catch (SQLiteException sqLiteEx)
					{
						// Error code 19 is SQLite's constraint violation. During key migration, an
						// existing record with exactly one version is deleted and the insert is
						// retried. Anything else is rethrown.
						if (sqLiteEx.ErrorCode == 19 && EncryptionKeyMigrationRequired) //SQLite Unique Constrain error
						{
							Log2.ErrorFormat2(StringTable.WrnFileOrFolderWithReplacedFileNameIV(), new object[0]);
							var fileToReplace = files.GetFile(this.HistoryPath);
							if (fileToReplace != null && fileToReplace.Versions.Count == 1)
							{
								files.DeleteFileVersion(fileToReplace, fileToReplace.Versions[0]);
								files.AddOrUpdate(HistoryFile);
							}
							else
							{
								throw;
							}
						}
						else
						{
							throw;
						}
					}
				}
				Log2.DebugFormat5(StringTable.TraceMessageFinishedOk(), HistoryPath);
			}
		}
		catch (Exception ex)
		{
			Log2.Error2(StringTable.ErrUploadFinishWritingToHistoryDB(), ex);
			throw;
		}
	}

	internal static string GetDisplayName(string filePath)
	{
		var fileName = HistoryPathHelper.GetFileNameFromHistoryPath(filePath);

		// For files with the plan extension, the name minus its last 4 characters is parsed as a
		// plan GUID to show the plan name. Any parse or lookup failure falls back to the file
		// name.
		if (0 == string.Compare(PathHelper.GetExtension(fileName), StringTable.PlanFileExtensionPrefix() + EngineSettings.ProjectFileExtension, StringComparison.OrdinalIgnoreCase))
		{
			try
			{
				// This assumes the extension is exactly 4 characters including the dot.
				var guid = new Guid(fileName.Substring(0, fileName.Length - 4));
				var plan = PlanRepository.FindPlanById(guid);
				if (plan != null)
				{
					return plan.Name;
				}
			}
			catch
			{
				Log2.ErrorFormat5(StringTable.WrnErrorParsingPlanIDFromDiagnosticsSource(), fileName);
			}
		}
		return fileName;
	}

	public string GetDownloadUrl()
	{
		// CachedCloudPath must already have been resolved. The signed link expires two years from
		// now, measured in local time.
		return this.Connection.GetSignedUrl(CachedCloudPath.Name + CachedCloudPath.Path, DateTime.Now.AddYears(2), null);
	}

	/// <summary>The history path; setting it sets the name the file is kept under (HistoryName).</summary>
	public new string FilePath { get { return ((BackupItem2)this).HistoryPath; } set { HistoryName = value; } }
	public void SetResumed(bool value) { HasVersionData = value; }
	public void SetResumeState(string uploadId) { UploadId = uploadId; }
	public void SetResumeData(byte[] iv) { EncryptionIV = iv; }
	/// <summary>From the file's time (the start of its backup) to the end of its upload; zero while not uploaded.</summary>
	public TimeSpan GetDuration() { return EndTime == DateTime.MinValue ? TimeSpan.Zero : EndTime.ToUniversalTime().Subtract(ModifyDate.ToUniversalTime()); }
	/// <summary>The history path; setting it sets the name the file is kept under (HistoryName).</summary>
	public string Path { get { return ((BackupItem2)this).HistoryPath; } set { HistoryName = value; } }
	/// <summary>The stored size: of the version written to the history, or the item's own.</summary>
	public long i() { return HistoryVersion != null ? HistoryVersion.CompressedSize : ((BackupItem2)this).CompressedSize; }
	public FileVersion GetVersion() { return HistoryVersion; }
	// The engine's other names for the members above.
	internal bool SkippedSinceExisting { get { return IsFinalized; } set { IsFinalized = value; } }

	internal void SetImportSettings(ImportSettings value) { ImportOptions = value; }

	internal bool PrepareSnapshot(ICancelable cancelableToken) { return OpenStream(cancelableToken); }

	internal bool TryUseSnapshot(ICancelable cancelableToken) { return OpenStream(cancelableToken); }

	internal bool TryOpenSnapshot(ICancelable cancelableToken) { return OpenStream(cancelableToken); }

	public byte[] InitVector { get { return EncryptionIV; } set { EncryptionIV = value; } }

	public FileVersion Prev { get { return HistoryVersion; } set { HistoryVersion = value; } }

	public event EventHandler<PayloadEventArgs<File>> AddFile { add { OnSmallFileFinished += value; } remove { OnSmallFileFinished -= value; } }

	internal bool IsCompressed { get { return Compress; } }

	internal bool IsImportMode { get { return IsImported; } set { IsImported = value; } }
}
