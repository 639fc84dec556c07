/*
 * Describes one backup file of a named item for upload. It is built from a root name, item name,
 * backup date, backup type and file date, which are kept in private fields. Those fields feed the
 * base class's name and display text, the lazily built cloud path and the description.
 * UpdateVersionRecord writes the outcome back to the database row identified by recordId.
 */
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Client.Command;
using Obfuscated.Strings;
using System;

public class BackupFileItem : BackupFile2
{
	private int recordId;

	private string rootName;

	private DateTime backupDate;

	private string itemName;

	private DateTime fileDate;

	private BackupType backupType;

	public string Connection()
	{
		return itemName;
	}

	private void Connection(string value)
	{
		itemName = value;
	}

	public DateTime HistoryPath()
	{
		return fileDate;
	}

	private void HistoryPath(DateTime value)
	{
		fileDate = value;
	}

	public BackupType RemotePath()
	{
		return backupType;
	}

	private void RemotePath(BackupType value)
	{
		backupType = value;
	}

	/// <summary>
	/// The base name joins rootName and itemName through PathBuilder.FormatPair, and the display
	/// text combines itemName with the label of backupType; no File or FileVersion is passed to the
	/// base.
	/// </summary>
	public BackupFileItem(string rootName, string itemName, DateTime backupDate, BackupType backupType, DateTime fileDate, long size, int recordId, string sourcePath, BaseConnection connection, IBackupFileSettings settings)
		: base(PathBuilder.FormatPair(rootName, itemName), sourcePath, string.Format(StringTable.Ds(), itemName, BackupConvert.GetBackupTypeLabel(backupType)), fileDate, size, connection, settings, (File)null, (FileVersion)null)
	{
		this.rootName = rootName;
		Connection(itemName);
		this.backupDate = backupDate;
		RemotePath(backupType);
		HistoryPath(fileDate);
		this.recordId = recordId;
	}

	internal override FileRecord ResolveCloudPath
	{
		get
		{
		// The path is built and resolved once and then cached, so later changes to ModifyDate or
		// the encryption settings do not alter it; it is always resolved for the upload direction.
		if (CachedCloudPath == null)
		{
			string path = PathBuilder.BuildFilePath(rootName, Connection(), backupDate, RemotePath(), HistoryPath());
			CachedCloudPath = ((BackupItem2)this).Connection.GetCloudPath(path, ModifyDate, true, UsesFileNameEncryption, ((VersionedBackupItem)this).HistoryPath, string.Empty, TransferDirection.Upload, FileNameIV);
		}
		return CachedCloudPath;
		}
	}

	public override string GetDescription()
	{
		string dateText;
		string pathText;
		// If reading ModifyDate or resolving the cloud path throws, placeholder text and
		// HistoryName are used instead, so a description is still produced.
		try
		{
			DateTime modified = ModifyDate;
			dateText = modified.ToString();
			pathText = ResolveCloudPath.Label;
		}
		catch
		{
			dateText = StringTable.DK();
			pathText = HistoryName;
		}
		return string.Format(StringTable.Dk(), new object[5]
		{
			pathText,
			((BackupItem2)this).IsSimple,
			dateText,
			BackupConvert.FormatByteSize(((BackupItem2)this).CompressedSize),
			((BackupItem2)this).CompressedSize
		});
	}

	internal override void UpdateVersionRecord(DatabaseUtil database, bool succeeded, bool force)
	{
		lock (SyncLock)
		{
			// The database is written only when TryBeginOperation accepts this outcome, and the
			// whole step runs under SyncLock.
			if (TryBeginOperation(succeeded))
			{
				string uploadPath = null;
				// On failure the key material is cleared before recording. An upload path is
				// stored only when the tag carries one (a string).
				if (!succeeded)
				{
					base.EncryptionKey = null;
					EncryptionIV = null;
					uploadPath = ((BackupItem2)this).Tag as string;
				}
				// A success records CompressedSize, while a failure records the uncompressed Size
				// together with the cleared IV.
				database.UpdateBackupFile(recordId, succeeded ? MSSQLBackupFileStatus.Success : MSSQLBackupFileStatus.Failed, UploadId, EncryptionIV, uploadPath, succeeded ? ((BackupItem2)this).CompressedSize : Size);
			}
		}
	}

	public override string FileName
	{
		get { return Connection(); }
	}

	// The worker's names (DatabaseBackupEvent) for the members above.
	public string GetDatabaseName() { return Connection(); }
	public BackupType GetBackupType() { return RemotePath(); }
}
