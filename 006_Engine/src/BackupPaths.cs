/*
 * Builds the slash-separated storage paths of the backup tree from a computer name, a directory
 * name and optional extra segments, and extracts the computer name back out of such a path. Most
 * builders start from BuildFolderPath, which adds the exchange folder prefix when isExchange is
 * true. BuildDataPath then inserts the cloud prefix segment, and the other builders add further
 * segments on top of BuildFolderPath or BuildDataPath. The methods at the bottom are other names
 * for the same builders and only forward their arguments.
 */
using System;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.PlanHistory;

/// <summary> Container for static methods used to build storage paths of the backup tree
/// </summary>
public static class BackupPaths
{
    static public string GetS3Prefix()
    {
        // The cloud prefix is a fixed literal followed by the configured folder prefix;
        // BackupSource compares folder labels against this exact string to spot versioned storage.
        return String.Format(@"_Cloud_{0}", EngineSettings.S3FolderPrefix);
    }
    static public string GetMetadataFolderName()
    {
        return UIResources.exchangeFolderUnixPath;
    }
    static public string GetDataFolderName()
    {
        return UIResources.exchangeFilesOnlyFolderUnixPath;
    }

    static public string GetFirstPathSegment(string dirName)
    {
        // The length check rejects a path equal to the prefix, so the Substring below always has a
        // character to skip, namely the separator after the prefix.
        if (dirName.StartsWith(HistoryPathHelper.ExchangeFolderName) && dirName.Length > HistoryPathHelper.ExchangeFolderName.Length)
        {
            dirName = dirName.Substring(HistoryPathHelper.ExchangeFolderName.Length + 1);
            int indexOf = dirName.IndexOf(UIResources.path_slash, StringComparison.Ordinal);
            // A separator found at index 0 means an empty segment, and a missing separator means
            // there is nothing after the computer name; both fall through to the error log and
            // return an empty string. For example, an exchange-prefixed "PC1/db" yields "PC1".
            if (indexOf > 0)
            {
                return dirName.Substring(0, indexOf);
            }
        }
        Log2.ErrorFormat5(UIResources.dirNameHasNoComputerName, dirName);
        return string.Empty;
    }

    static public string BuildVersionPath(BackupFolder dir, DateTime historyDate)
    {
        // Joins the label of the folder's root, the folder's own label and the formatted history
        // date. Both labels are read through the BackupItem cast so that the base property is
        // used, not the hiding methods.
        return string.Format(@"{0}/{1}/{2}", ((BackupItem)dir.Id()).Label, ((BackupItem)dir).Label, BackupConvert.FormatDateTime(historyDate));
    }

    static public string BuildFolderPath(bool isExchange, string computerName)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        if (isExchange)
        {
            builder.Append(HistoryPathHelper.ExchangeFolderName);
            builder.Append(UIResources.path_slash);
        }
        builder.AppendFormat("{0}", computerName);
        return builder.ToString();
    }
    static public string BuildItemPath(bool isExchange, string computerName, string dirName, bool isFile, string additionDirs = null)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // The history or data folder name is appended straight onto dirName, without a separator
        // added here.
        builder.AppendFormat(@"{0}/{1}", BuildFolderPath(isExchange, computerName), dirName);
        if (isFile)
        {
            builder.Append(UIResources.path_history);
        }
        else
        {
            builder.Append(GetDataFolderName());
        }
        // Extra directories get a leading separator only when present, so a null or empty
        // additionDirs leaves the path ending at the suffix.
        if (!String.IsNullOrEmpty(additionDirs))
        {
            builder.Append(UIResources.path_slash);
            builder.Append(additionDirs);
        }

        return builder.ToString();
    }

    static public string BuildDataPath(bool isExchange, string computerName, string dirName, bool isFile)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // Data paths always carry the cloud prefix segment between the computer name and dirName;
        // non-file paths then get the data folder as one more segment.
        builder.AppendFormat(@"{0}/{1}/{2}", BuildFolderPath(isExchange, computerName), GetS3Prefix(), dirName);
        if (!isFile)
        {
            builder.Append(UIResources.path_slash);
            builder.Append(GetDataFolderName());
        }
        return builder.ToString();
    }

    static public string BuildFormattedPath(bool isExchange, string computerName, string dirName, string additionDirName)
    {
        return string.Format(@"{0}/{1}", BuildDataPath(isExchange, computerName, dirName, true), additionDirName);
    }


    static public string BuildRevisionPath(bool isExchange, string computerName, string dirName, string additionDirName, string historyDate)
    {
        // Gives the file-style data path followed by two more segments, additionDirName and then
        // historyDate.
        return string.Format(@"{0}/{1}/{2}", BuildDataPath(isExchange, computerName, dirName, true), additionDirName, historyDate);
    }

    static public string BuildPathOrFallback(bool isExchange, string computerName, string dirName, string name, string additionDirName)
    {
        // With no dirName the item path is used: name becomes the item directory and
        // additionDirName becomes its extra subdirectories. Otherwise name goes in the revision
        // path's additionDirName slot and additionDirName goes in its historyDate slot.
        if (String.IsNullOrEmpty(dirName))
        {
            return BuildItemPath(isExchange, computerName, name, true, additionDirName);
        }
        return BuildRevisionPath(isExchange, computerName, dirName, name, additionDirName);
    }

    static public string BuildPathOrDefault(bool isExchange, string computerName, string dirName, string name)
    {
        // Both branches build the non-file variant: an empty dirName gives the item path under
        // name, and any other value gives the data path under dirName.
        if (String.IsNullOrEmpty(dirName))
        {
            return BuildItemPath(isExchange, computerName, name, false, null);
        }
        return BuildDataPath(isExchange, computerName, dirName, false);
    }

    static public string BuildNamedPath(bool isExchange, string computerName, string name)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        if (isExchange)
        {
            builder.Append(HistoryPathHelper.ExchangeFolderName);
            builder.Append(UIResources.path_slash);
        }
        // Unlike BuildFolderPath, the name is appended here with a literal slash in one format
        // call.
        builder.AppendFormat(@"{0}/{1}", computerName, name);
        return builder.ToString();
    }

    static public string BuildPathWithDefaults(bool isExchange, string computerName, string dirName, string name)
    {
        // Passes the metadata folder name as the last argument, so with a dirName it fills the
        // revision path's date slot.
        return BuildPathOrFallback(isExchange, computerName, dirName, name, GetMetadataFolderName());
    }

    /// <summary>The console's name for BuildNamedPath.</summary>
    static public string GetNtPathFromStripByInstanceType(bool isExchange, string computerName, string name)
    {
        return BuildNamedPath(isExchange, computerName, name);
    }
    // The worker's names (ExchangeHistoryPaths) for the paths above.
    static public string CreateDataFilePath(bool isExchange, string computerName, string dirName, string name, string additionDirName) { return BuildPathOrFallback(isExchange, computerName, dirName, name, additionDirName); }
    /// <summary>
    /// Forwards unchanged to BuildItemPath.
    /// </summary>
    static public string CreateLogsDirectory(bool isExchange, string computerName, string dirName, bool isFile, string additionDirs) { return BuildItemPath(isExchange, computerName, dirName, isFile, additionDirs); }
    /// <summary>
    /// Forwards unchanged to BuildDataPath.
    /// </summary>
    static public string CreateStorageGroupLogsDirectory(bool isExchange, string computerName, string dirName, bool isFile) { return BuildDataPath(isExchange, computerName, dirName, isFile); }
    /// <summary>
    /// Forwards unchanged to BuildPathWithDefaults.
    /// </summary>
    static public string CreateMetadataFilePath(bool isExchange, string computerName, string dirName, string name) { return BuildPathWithDefaults(isExchange, computerName, dirName, name); }
}
