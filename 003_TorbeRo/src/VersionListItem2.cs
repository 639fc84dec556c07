/*
 * List row for one stored version of a file, owned by a RestoreFileItem. Assigning Version fills
 * the row's columns, and the owner supplies the file path that CreateVersionInfo pairs with this
 * version.
 */
#region

using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Base;
using System;
using System.Windows.Forms;
using VersionListView = TorbeRo.Backup.Console.Controls.FilesForRestore.RestoreFileItem;

#endregion

public class VersionListItem2 : ListViewItem
{

	private StoredVersion version = null;
	private VersionListView owner = null;

	public StoredVersion Version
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
			// Each assignment appends three columns: the value of A() as short date plus short
			// time, the formatted original size, and a localized text.
			SubItems.Add(this.version.A().ToShortDateString() + ' ' + this.version.A().ToShortTimeString());
			SubItems.Add(SizeFormatter.FormatSizeToString(this.version.OriginalSize));
			SubItems.Add(Localization.ResourceKeys.CO());
		}
	}

	public VersionInfo CreateVersionInfo()
	{
		// Needs Owner to be set and its FileItem to be a BackupItem, and pairs that path with this
		// version's UTC modify date.
		return new VersionInfo { Path = ((BackupItem)Owner.FileItem).GetPath(), ModifyDate = this.version.ModifyDateUTC };
	}

	public VersionListView Owner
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
		this.owner.A(this);
	}
}
