using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using Obfuscated.Strings;
using System;
using System.Collections.Generic;
using System.IO;
using File = TorbeRo.Backup.Engine.PlanHistory.File;
using TorbeRo.Client.Command;

public class ChunkedBackupFile : BackupFile2
{
	/// <summary>
	/// List of differences between hash sums.
	/// </summary>
	private List<UInt32> hashList;

	/// <summary>
	/// Initial size of ints in deferences array.
	/// </summary>
	private UInt32 initialSizeOfHashList;

	/// <summary>
	/// Version of this file in Database used before
	/// </summary>
	private FileVersion previousVersion;

	/// <summary>
	/// Count of filler blocks added to the /after/ differences array in order to make CRC be equal for source and target files of equal sizes.
	/// </summary>
	private int addedFillerBlocksCount;

	/// <summary>
	/// Unique identification of object
	/// </summary>
	private Guid objId;

	/// <summary>
	/// Count of hash where hash sums computing.
	/// </summary>
	private int unhashedFileBlocksCount;

	/// <summary>
	/// List of differences between hash sums.
	/// </summary>
	internal List<UInt32> HashList
	{
		get { return this.hashList; }
		private set { this.hashList = value; }
	}

	/// <summary>
	/// Initial size of ints in deferences array.
	/// </summary>
	internal UInt32 InitialSizeOfHashList
	{
		get { return this.initialSizeOfHashList; }
		set { this.initialSizeOfHashList = value; }
	}

	/// <summary>
	/// Version of this file in Database used before
	/// </summary>
	internal FileVersion PreviousVersion
	{
		get { return this.previousVersion; }
		set { this.previousVersion = value; }
	}

	/// <summary>
	/// Count of filler blocks added to the /after/ differences array in order to make CRC be equal for source and target files of equal sizes.
	/// </summary>
	internal int AddedFillerBlocksCount
	{
		get { return this.addedFillerBlocksCount; }
		set { this.addedFillerBlocksCount = value; }
	}

	/// <summary>
	/// Unique identification of object
	/// </summary>
	private Guid ObjID
	{
		get { return this.objId; }
		set { this.objId = value; }
	}

	/// <summary>
	/// Count of hash where hash sums computing.
	/// </summary>
	public int UnhashedFileBlocksCount
	{
		get { return this.unhashedFileBlocksCount; }
		set { this.unhashedFileBlocksCount = value; }
	}

	/// <summary>
	/// Indentification that all hasheblock to be computed
	/// </summary>
	internal bool IsFullHashed
	{
		// The file counts as fully hashed when every initial block has a hash. When it isn't, the
		// upload is differential.
		get { return this.HashList.Count == this.InitialSizeOfHashList; }
	}

	/// <summary>
	/// The earlier version a differential upload is based on (the version used before).
	/// </summary>
	internal IFileVersion DifferentialParent
	{
		get { return this.PreviousVersion; }
	}

	/// <summary>
	/// Chunk size the hashes of this upload were computed with.
	/// </summary>
	internal int DifferentialPageSize { get; private set; }

	internal void SetPageSize(int pageSize)
	{
		this.DifferentialPageSize = pageSize;
	}

	/// <summary>
	/// Position of this differential in the chain after its full version.
	/// </summary>
	internal int DifferentialIndex { get; private set; }

	internal void SetDifferentialIndex(int index)
	{
		this.DifferentialIndex = index;
	}

	internal void SetDifferentialParentVersionId(FileVersion parent)
	{
		this.PreviousVersion = parent;
	}

	/// <summary>
	/// Sets the number of chunks of the whole file; when every chunk changed the upload is full.
	/// </summary>
	internal void SetChunkCount(uint chunkCount)
	{
		this.InitialSizeOfHashList = chunkCount;
	}

	/// <summary>
	/// Set when the last version of the file is broken, so the new version replaces it.
	/// </summary>
	internal bool BreakFileVersionFlag { get; set; }

	#region Constructors and destructor

	/// <summary>
	/// Initializes ChunkedBackupFile instanse (For Backup)
	/// </summary>
	/// <param name="objId">Unique identification of object</param>
	/// <param name="fullPath">Path of source file on local hard drive</param>
	/// <param name="targetPath">Target file path in summary storage </param>
	/// <param name="machineName">Source machine name</param>
	/// <param name="modifyDate">DateTime of last file modification</param>
	/// <param name="size">File size</param>
	/// <param name="connection">Source connection</param>
	/// <param name="filePlanSettings">Plan settings for filtering files</param>
	/// <param name="file">History file</param>
	internal ChunkedBackupFile(Guid objId, string fullPath, string targetPath, string machineName, DateTime modifyDate, long size, BaseConnection connection, IBackupFileSettings filePlanSettings, File file)
		: base(fullPath, machineName, targetPath, modifyDate, size, connection, filePlanSettings, file, null)
	{
		this.HashList = new List<UInt32>();
		this.ObjID = objId;
	}

	/// <summary>
	/// Initializes ChunkedBackupFile instanse (For Backup)
	/// </summary>
	/// <param name="objId">Unique identification of object</param>
	/// <param name="fullPath">Path of source file on local hard drive</param>
	/// <param name="targetPath">Target file path in summary storage </param>
	/// <param name="openedStream">File stream</param>
	/// <param name="modifyDate">DateTime of last file modification</param>
	/// <param name="size">File size</param>
	/// <param name="connection">Source connection</param>
	/// <param name="filePlanSettings">Plan settings for filtering files</param>
	/// <param name="file">History file</param>
	internal ChunkedBackupFile(Guid objId, string fullPath, string targetPath, Stream openedStream, DateTime modifyDate, long size, BaseConnection connection, IBackupFileSettings filePlanSettings, File file)
		: base(fullPath, openedStream, targetPath, modifyDate, size, connection, filePlanSettings, file, null)
	{
		this.HashList = new List<UInt32>();
		this.ObjID = objId;
	}

	#endregion

	#region Methods

	public override List<BackupCommand> GetRestoreOperations()
	{
		// A fully hashed file uploads like a normal file. Otherwise, diff commands are built
		// against the previous version.
		if (IsFullHashed)
			return Connection.GetUploadCommands(this);
		else
		{
			CommandEventArgs eventArgs = Connection.GetUploadDiffCommandEventArgs(this);
			return Connection.FactoryInstance.CreateCommands(eventArgs);
		}
	}

	public override string GetDescription()
	{
		if (IsFullHashed)
			return base.GetDescription();
		else
			return String.Format(StringTable.FormatMessageFileUploadDifferential(),
				ResolveCloudPath.Label, IsSimple, ModifyDate, PreviousVersion == null ? String.Empty : String.Format(StringTable.WrnOldFileDate(), PreviousVersion.ModifyDateUTC), HashList.Count, this.InitialSizeOfHashList);
	}

	internal override FileRecord ResolveCloudPath
	{
		get
		{
			if (CachedCloudPath != null) return CachedCloudPath;
			// A differential name needs PreviousVersion, and it must be non-null on this path.
			if (!IsFullHashed && !IsSimple)
			{
				CachedCloudPath = Connection.GetCloudPath(HistoryPath, PreviousVersion.ModifyDateUTC, ModifyDate, UsesFileNameEncryption, HistoryPath, this.FileNameIV);
				return CachedCloudPath;
			}
			else
				return base.ResolveCloudPath;
		}
	}

	public override bool IsDifferential
	{
		get { return !IsFullHashed; }
	}

	#endregion

	internal override void UpdateVersionRecord(DatabaseUtil files, bool needRetry, bool mergedFlag)
	{
		// The base call consumes TryBeginOperation, so whether the item was finished already is
		// asked before it (a retry call sets nothing); only an item finished earlier skips the
		// hashes.
		bool finishedBefore = !TryBeginOperation(true);
		base.UpdateVersionRecord(files, needRetry, mergedFlag);
		lock (SyncLock)
		{
			if (finishedBefore)
				return;

			try
			{
				if (!needRetry)
				{
					// Hashes are written only on a final attempt, and only against the
					// HistoryVersion that the base call set.
					files.AddHashes(ObjID, HistoryVersion, InitialSizeOfHashList);
				}
				Log2.DebugFormat5(StringTable.TraceMessageHashesAdded(), HistoryPath);
			}
			catch (Exception ex)
			{
				Log2.Error2(StringTable.ErrCannotFinalizeModifiedObjectInHistory(), ex);
				throw;
			}
		}
	}

	internal override void QueueUpload(DatabaseUtil files, bool needRetry)
	{
		// Differential uploads use merged matching, so existing differential versions count as
		// candidates.
		UpdateVersionRecord(files, needRetry, !IsFullHashed);
	}

	internal bool IsFull { get { return IsFullHashed; } }
}
