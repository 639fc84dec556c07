/*
 * Builds and parses the text paths and file names that identify history items, using format
 * strings from the string table. FormatPair joins two names, and BuildDatePath adds the set date
 * to the server and database names. BuildFileName adds a type tag, creation time and extension to
 * a name. BuildBackupPath and BuildFilePath join these pieces into full paths. TryParsePath reads
 * a name, type and date back out of a path, and the remaining methods pass through to path and
 * temp file helpers.
 */
using System;
using System.IO;
using System.Text;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Utils;
using Obfuscated.Strings;

public static class PathBuilder
{
    public static string BuildFilePath(string server, string database, DateTime date, BackupType type, DateTime created)
    {
        var builder = new StringBuilder();
        builder.AppendFormat(AppStrings.StringTable.BP(), HistoryPathHelper.DatabaseFolderName);
        // Uses the same three-slot format as BuildDatePath, filled here with the server and
        // database pair, the set date and the file name.
        builder.AppendFormat(AppStrings.StringTable.Bo(), FormatPair(server, database), BackupConvert.FormatDateTime(date), BuildFileName(database, type, created));
        return builder.ToString();
    }

    public static string BuildBackupPath(DateNode date, BackupType type, DateTime created)
    {
        // date.Id is the parent DatabaseNode and date.Label its set date; the cast reads the
        // database's inherited string name for the file name.
        return string.Format(AppStrings.StringTable.n(), BuildDatePath(date.Id, date.Label), BuildFileName(((BackupItem)date.Id).Label, type, created));
    }

    public static bool TryParsePath(string path, out string name, out DateTime date, out BackupType type)
    {
        // On failure the out values are type Full, date DateTime.MinValue and an empty name, and
        // the path is logged.
        type = BackupType.Full;
        if (path.Contains(AppStrings.StringTable.r()))
        {
            // Keeps only the text before the first marker; the date is then the text after the
            // last separator, and a separator at position zero counts as a failure.
            path = path.Substring(0, path.IndexOf(AppStrings.StringTable.r()));
            int datePos = path.LastIndexOf(AppStrings.StringTable.Bt());
            if (datePos > 0)
            {
                date = BackupConvert.ParseUtcDate(path.Substring(datePos + 1));
                path = path.Substring(0, datePos);

                bool known = true;
                // The tags tested are the ones GetTypeFolder returns, so an Incremental tag reads
                // back as Log.
                if (path.EndsWith(AppStrings.StringTable.BU()))
                    type = BackupType.Full;
                else if (path.EndsWith(AppStrings.StringTable.Bu()))
                    type = BackupType.Differential;
                else if (path.EndsWith(AppStrings.StringTable.Bn()))
                    type = BackupType.Log;
                else
                    known = false;

                if (known)
                {
                    int namePos = path.LastIndexOf(AppStrings.StringTable.Bt());
                    if (namePos > 0)
                    {
                        // The name is everything before the separator that precedes the type tag,
                        // so the name may itself contain separators.
                        name = path.Substring(0, namePos);
                        return true;
                    }
                }
            }
        }

        // Logs the path as already cut down, not the value that was passed in.
        Log2.ErrorFormat5(AppStrings.StringTable.BV(), path);
        date = DateTime.MinValue;
        name = string.Empty;
        return false;
    }

    public static string GetTypeFolder(BackupType type)
    {
        switch (type)
        {
            case BackupType.Full:
                return AppStrings.StringTable.BU();
            case BackupType.Differential:
                return AppStrings.StringTable.Bu();
            case BackupType.Log:
            // Log and Incremental share one tag; any other value beyond the three tags throws.
            case BackupType.Incremental:
                return AppStrings.StringTable.Bn();
            default:
                throw new ArgumentOutOfRangeException(AppStrings.StringTable.Bv());
        }
    }

    public static string BuildFileName(string name, BackupType type, DateTime created)
    {
        string extension;
        // Called before the switch, so an unknown type throws from GetTypeFolder first; Full and
        // Differential share one extension, and Log and Incremental share the other.
        string typeFolder = GetTypeFolder(type);
        switch (type)
        {
            case BackupType.Full:
            case BackupType.Differential:
                extension = AppStrings.StringTable.BW();
                break;
            case BackupType.Log:
            case BackupType.Incremental:
                extension = AppStrings.StringTable.Bw();
                break;
            default:
                throw new ArgumentOutOfRangeException(AppStrings.StringTable.Bv());
        }
        return string.Format(AppStrings.StringTable.BX(), name, typeFolder, BackupConvert.FormatDateTime(created), extension);
    }

    public static string BuildDatePath(DatabaseNode database, DateTime date)
    {
        // database.Id is the ServerNode; both casts read inherited string names that the node
        // classes hide.
        return string.Format(AppStrings.StringTable.Bo(), ((BackupItem)database.Id).Label, ((BackupItem)database).Label, BackupConvert.FormatDateTime(date));
    }

    /// <summary>
    /// The name a local folder or file is kept under in history: the last part of its path.
    /// </summary>
    public static string GetHistoryFolderName(string localPath)
    {
        return PathHelper.GetFileName(localPath);
    }

    public static string FormatPair(string first, string second)
    {
        return string.Format(AppStrings.StringTable.n(), first, second);
    }

    // The worker's names for the path helpers.
    public static string GetFileName(string path) { return PathHelper.GetFileName(path); }
    /// <summary>
    /// If path2 is rooted, Path.Combine returns path2 alone.
    /// </summary>
    public static string Combine(string path1, string path2) { return Path.Combine(path1, path2); }
    /// <summary>
    /// Path.GetTempFileName creates an empty file on disk and returns its path; GenerateTempFile
    /// does the same.
    /// </summary>
    public static string GetTempFile() { return Path.GetTempFileName(); }
    public static string GenerateTempFile() { return Path.GetTempFileName(); }
    // The worker's names (NameBuilder) for the names above.
    public static string GetTag(string database, BackupType type, DateTime created) { return BuildFileName(database, type, created); }
    public static string GetTypeTag(BackupType type) { return GetTypeFolder(type); }
    public static string GetFileName(string database, BackupType type, DateTime created) { return BuildFileName(database, type, created); }
    public static string GetTag(string server, string database, DateTime date, BackupType type, DateTime created) { return BuildFilePath(server, database, date, type, created); }
}
