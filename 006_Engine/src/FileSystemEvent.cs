/// <summary>
/// The state of one transfer item (BackupItem2.Status) and of one database's backup result:
/// None – not run yet; Created – queued and running; Changed – done; Deleted – failed;
/// Renamed – skipped or failed for a reason given with the item.
/// </summary>
public enum FileSystemEvent
{
    None,
    Created,
    Changed,
    Deleted,
    Renamed
}
