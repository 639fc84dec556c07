using System;

/// <summary>
/// List row for one file version; the value passed in is the version and its columns are computed
/// on each call.
/// </summary>
public class VersionListItem : VirtualListItem
{
    public VersionListItem(BackupFileVersion version)
        : base(version)
    {
        imageIndex = 0;
    }

    /// <summary>
    /// This hides the base GetParentNode and returns the stored version rather than a tree node.
    /// </summary>
    public new BackupFileVersion GetParentNode()
    {
        return (BackupFileVersion)itemValue;
    }

    public override string[] GetSubItems()
    {
        BackupFileVersion version = GetParentNode();
        // Stored times are converted to local time before display, for example a date and time
        // joined by the localized separator.
        DateTime modified = version.CreateDateUTC.ToLocalTime();
        string date = modified.ToShortDateString() + Localization.ResourceKeys.DateTimeSeparator() + modified.ToShortTimeString();
        return new string[]
        {
            version.Label,
            date,
            // The history keeps one size per version (its stored size), so all three columns show it.
            SizeFormatter.Format(version.Size),
            SizeFormatter.Format(version.Size),
            SizeFormatter.Format(version.Size)
        };
    }
}
