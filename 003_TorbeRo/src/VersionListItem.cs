/*
 * List row for one backed-up file version; the version passed in is the item's value, and
 * GetSubItems turns it into five column texts.
 */
using System;
using VersionInfo2 = BackupFileVersion;

public class VersionListItem : VirtualListItem
{
    public VersionListItem(VersionInfo2 version)
        : base(version)
    {
        imageIndex = 0;
    }

    /// <summary>
    /// The new modifier hides the base method, so through a VirtualListItem reference the call
    /// returns the tree node instead of the version.
    /// </summary>
    public new VersionInfo2 GetParentNode()
    {
        return (VersionInfo2)itemValue;
    }

    public override string[] GetSubItems()
    {
        VersionInfo2 version = GetParentNode();
        DateTime modified = version.GetDateModified().ToLocalTime();
        // The modification time is shown in local time, with date and time joined by the localized
        // separator.
        string date = modified.ToShortDateString() + Localization.ResourceKeys.DateTimeSeparator() + modified.ToShortTimeString();
        return new string[]
        {
            version.GetDisplayName(),
            date,
            SizeFormatter.Format(version.GetSize()),
            SizeFormatter.Format(version.GetCompressedSize()),
            SizeFormatter.Format(version.GetStoredSize())
        };
    }
}
