/*
 * Describes a folder as a backup item: its commands come from the connection's folder event
 * arguments, which the connection's command factory turns into commands, and its modify date is
 * read from the folder itself on first use.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Cloud.Connection;
using Obfuscated.Strings;
using TorbeRo.Client.Command;

public class BackupFolder2 : BackupItem2
{
	private FileRecord historyDirectory;

	#region Constructors and destructor

	public BackupFolder2(string path, string host, BaseConnection connection)
		: base(path, host, connection, DateTime.MinValue, true, false)
	{
	}
	#endregion

	#region Methods

	public override List<BackupCommand> GetRestoreOperations()
	{
		CommandEventArgs eventArgs = this.Connection.GetUploadFolderCommandEventArgs(this);
		return this.Connection.FactoryInstance.CreateCommands(eventArgs);
	}

	public override string GetDescription()
	{
		return string.Format(StringTable.FormatMessageFolderUpload(), this.HistoryDirectory.Label);
	}

	#endregion

	public FileRecord HistoryDirectory
	{
		get { return historyDirectory; }
		set { historyDirectory = value; }
	}

	public override DateTime ModifyDate
	{
		get
		{
			// The constructor passes DateTime.MinValue, so MinValue means the date has not been
			// read yet; after a failed read it stays MinValue, and the next get tries again.
			if (base.ModifyDate == DateTime.MinValue)
			{
				DatabaseFile directoryInfo = new DatabaseFile(this.RemotePath);
				try
				{
					this.modifyDate = BackupConvert.AsUtcDateTime(directoryInfo.GetLastWriteTime());
				}
				catch (Exception ex)
				{
					string warnMSg = String.Format(StringTable.WrnErrorGettingModifyDateOfFile(), HistoryPath);
					// An ArgumentOutOfRangeException is logged without the exception's details,
					// while other errors are logged with them.
					if (ex is ArgumentOutOfRangeException)
						Log2.Warn3(warnMSg);
					else
						Log2.Warn2(warnMSg, ex);
				}
			}
			return base.ModifyDate;
		}
	}

	public FileRecord CloudPath { get { return HistoryDirectory; } set { HistoryDirectory = value; } }

	public string FullPath { get { return HistoryPath; } }
}
