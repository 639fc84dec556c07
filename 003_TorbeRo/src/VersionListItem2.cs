#region

using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Base;
using TorbeRo.Backup.Console.Controls.FilesForRestore;
using System;
using System.Windows.Forms;

#endregion

/// <summary>
/// List row for one stored version; setting Version appends the date, size and a status text as
/// sub-items after the row's own text.
/// </summary>
public class VersionListItem2 : ListViewItem
{

	private BackupVersion version = null;
	private RestoreFileItem owner = null;

	public BackupVersion Version
	{
		get
		{
			return this.version;
		}
		set
		{
			this.version = value;
			IndentCount = 1;
			StateImageIndex = 0;
			// Sub-items are added, not replaced, so assigning Version twice to the same row adds a
			// second set of columns.
			SubItems.Add(this.version.A().ToShortDateString() + ' ' + this.version.A().ToShortTimeString());
			SubItems.Add(SizeFormatter.A(this.version.OriginalSize));
			SubItems.Add(Localization.ResourceKeys.CO());
		}
	}

	public VersionInfo CreateVersionInfo()
	{
		return new VersionInfo { Path = ((BackupItem)Owner.FileItem).A(), ModifyDate = this.version.ModifyDateUTC };
	}

	public RestoreFileItem Owner
	{
		get
		{
			return this.owner;
		}
		set
		{
			this.owner = value;
		}
	}

	public void AddToOwner()
	{
		this.owner.SelectVersion(this);
	}
}
