/*
 * Builds the history paths used to find backup folders, files and versions, and extracts a folder
 * name from a VM history path. The format strings and separators come from StringTable.
 * BuildFilePath wraps BuildFolderPath, and the Default and Alternate variants call it with the
 * storage-root or backup-root name as the suffix.
 */
using System;

using TorbeRo.Backup.Engine.PlanHistory;
using Obfuscated.Strings;

public static class BackupPaths2
{
    static public string GetBackupRoot()
    {
        return StringTable.BackupRootName();
    }

    static public string GetStorageRoot()
    {
        return StringTable.StorageRootName();
    }

    static public string ExtractFolderName(string historyPath)
    {
        // Only paths under the VM folder are parsed; the +1 skips the separator after the folder
        // name. The name is the text up to the next separator, and idx > 0 requires it to be
        // non-empty. In every other case an error is logged and an empty string is returned.
        if (historyPath.StartsWith(HistoryPathHelper.VMFolderName))
        {
            historyPath = historyPath.Substring(HistoryPathHelper.VMFolderName.Length + 1);
            var idx = historyPath.IndexOf(StringTable.PathSeparator(), StringComparison.Ordinal);
            if (idx > 0)
                return historyPath.Substring(0, idx);
        }

        Log2.ErrorFormat5(StringTable.FolderNameNotFound(), historyPath);
        return string.Empty;
    }

    static public string BuildVersionPath(BackupFileNode file, DateTime date)
    {
        // Combines the folder label, the file label and the formatted date through the version
        // path format.
        var history_path = string.Format(StringTable.VersionPathFormat(), file.Folder.Label, file.Label, BackupConvert.FormatDateTime(date));
        return history_path;
    }

    static public string BuildFolderPath(bool searchInDTFolder, string descBackupPath)
    {
        var path = new System.Text.StringBuilder();

        // When searchInDTFolder is set, the VM folder name and a separator go in front of the
        // formatted folder path.
        if (searchInDTFolder)
        {
            path.Append(HistoryPathHelper.VMFolderName);
            path.Append(StringTable.PathSeparator());
        }

        path.AppendFormat(StringTable.FolderPathFormat(), descBackupPath);
        
        return path.ToString();
    }

    static public string BuildFilePath(bool searchInDTFolder, string descBackupPath, string fileName, string suffix=null)
    {
        var path = new System.Text.StringBuilder();

        path.AppendFormat(StringTable.FilePathFormat(), BackupPaths2.BuildFolderPath(searchInDTFolder, descBackupPath), fileName); 
        
        // The suffix is appended as is after the formatted file path. A null or empty suffix adds
        // nothing.
        if(!string.IsNullOrEmpty(suffix))
        {
            path.Append(suffix);
        }

        return path.ToString();
    }

    static public string BuildDefaultFilePath(bool searchInDTFolder, string descBackupPath, string fileName)
    {
        return BuildFilePath(searchInDTFolder, descBackupPath, fileName, GetStorageRoot());
    }

    static public string BuildAlternateFilePath(bool searchInDTFolder, string descBackupPath, string fileName)
    {
        return BuildFilePath(searchInDTFolder, descBackupPath, fileName, GetBackupRoot());
    }

    // The VMware runner's names for the paths above.
    static public string A(bool searchInDTFolder, string descBackupPath, string fileName, string suffix) { return BuildFilePath(searchInDTFolder, descBackupPath, fileName, suffix); }
    /// <summary>
    /// This overload takes three arguments and gives the default (storage-root) path. The
    /// four-argument A passes its suffix straight through.
    /// </summary>
    static public string A(bool searchInDTFolder, string descBackupPath, string fileName) { return BuildDefaultFilePath(searchInDTFolder, descBackupPath, fileName); }
    /// <summary>
    /// Lowercase a gives the alternate path, whose suffix is the backup-root name.
    /// </summary>
    static public string a(bool searchInDTFolder, string descBackupPath, string fileName) { return BuildAlternateFilePath(searchInDTFolder, descBackupPath, fileName); }
}
