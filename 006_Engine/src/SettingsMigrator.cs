/*
 * Moves the program's settings files between the per-user folder and the common folder when the
 * license's common-user mode changes. SwitchUserMode takes the current folder as the source and
 * the other one as the destination, closes database connections, and copies files through
 * CopyFilesToFolder: the top-level files, the current database file and any Databases subfolder.
 * CopyFilesToFolder records each copied pair in two instance lists that SwitchUserMode reads
 * afterwards. On failure the copies are deleted; on success the sources are deleted. The new mode,
 * settings folder and log file name are saved only after every copy has succeeded, and
 * EnsureDirectory prepares the destination folder, with common-folder permissions when needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Base;
using Obfuscated.Strings;

public class SettingsMigrator
{
    /// <summary>
    /// Target paths of the files copied during the current switch. If the switch fails they are
    /// deleted again. Cleared at the start of each SwitchUserMode call.
    /// </summary>
    private readonly List<string> backupFilePaths = new List<string>();
    /// <summary>
    /// Source paths of the files copied so far. They are deleted once the switch succeeds, which
    /// turns the copy into a move.
    /// </summary>
    private readonly List<string> faultedPaths = new List<string>();
    /// <summary>
    /// Returns false without touching anything when the requested mode is already active. Otherwise
    /// it returns true after the move, or rethrows the failure after removing the copies it made.
    /// </summary>
    public bool SwitchUserMode(bool commonUserMode)
    {
        backupFilePaths.Clear();
        if (commonUserMode == LicenseData.Instance.CommonUserMode)
            return false;
        string newFolderPath;
        string oldFolderPath;
        // Go by the code, not the names: newFolderPath is the current folder the files come from,
        // and oldFolderPath is where they are copied. Leaving common mode copies from the common
        // folder into the per-user folder under local application data. Entering common mode
        // copies from the default settings folder into the common folder.
        if (LicenseData.Instance.CommonUserMode)
        {
            newFolderPath = EngineSettings.CommonSettingsFolder;
            oldFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                            EngineSettings.TordaFenFolder;
        }
        else
        {
            newFolderPath = EngineSettings.DefaultSettingsFolder;
            oldFolderPath = EngineSettings.CommonSettingsFolder;
        }
        // The destination gets common-folder permissions only when the target mode is common.
        EnsureDirectory(oldFolderPath, commonUserMode);
        // Connections are closed before any database file is copied; those files are among the
        // sources deleted once the switch succeeds.
        BackupDatabase.CloseAllConnections();
        try
        {
            // Only the top-level files are copied. Of the subfolders, only Databases is handled,
            // below.
            string[] sourcePaths = Directory.GetFiles(newFolderPath);
                
                CopyFilesToFolder(sourcePaths, oldFolderPath);
                // The current database file is copied into its own subfolder of the destination,
                // wherever that file lives.
                if (FileHelper.Exists(EngineSettings.CurrentDatabaseFilePath))
                {
                    string databaseFolderPath = Path.Combine(oldFolderPath, StringTable.Bd());
                    EnsureDirectory(databaseFolderPath, false);
                    CopyFilesToFolder(new[] {EngineSettings.CurrentDatabaseFilePath}, databaseFolderPath);
                }
                string databaseFolder = Path.Combine(newFolderPath, "Databases");
                if (FileSystemHelper2.Exists(databaseFolder))
                {
                    string databaseFolderPath = Path.Combine(oldFolderPath, "Databases");
                    EnsureDirectory(databaseFolderPath, false);
                    string[] databaseFiles = Directory.GetFiles(databaseFolder);
                    CopyFilesToFolder(databaseFiles, databaseFolderPath);
                }
            
            // Mode and paths are saved only after every copy has succeeded, so a failed copy
            // leaves the old configuration in force.
            LicenseData.Instance.CommonUserMode = commonUserMode;
            LicenseData.Save();
            
            EngineSettings.DefaultSettingsFolder = oldFolderPath;
            if (FileHelper.Exists(EngineSettings.FileName))
            {
                // The log file is pointed into the destination folder, but only when a settings
                // file exists to save the change to.
                EngineSettings.Instance.LogFileName = oldFolderPath + "\\" + EngineSettings.CommonLogFileName;
                EngineSettings.Save();
            }

            TordaFenLogger.LogFileName = string.Empty;
            TordaFenLogger.LogFileName = EngineSettings.Instance.LogFileName;
        }
        catch
        {
            // Rollback: every copy made in this call is deleted, files that cannot be removed are
            // ignored, and the original exception is rethrown. The source files are left
            // untouched.
            foreach (string path in backupFilePaths)
            {
                try
                {
                    File.Delete(path);
                }
                catch
                {
                }
            }
            throw;
        }
        // Source files are deleted only after the whole switch has succeeded. A file that cannot
        // be deleted is silently left in place.
        foreach (var faultedPath in faultedPaths)
        {
            try
            {
                File.Delete(faultedPath);
            }
            catch
            {
            }
        }
            
        return true;
    }

    /// <summary>
    /// Copies each file into destinationFolderPath under the same name, overwriting any existing
    /// target. The first failure stops the loop and propagates; the files copied before it are
    /// already recorded, so the caller can roll them back.
    /// </summary>
    private void CopyFilesToFolder(string[] sourcePaths, string destinationFolderPath)
    {
        // These names are never copied. Only the file name is compared, ignoring case: the license
        // file, the task scheduler log and its .bak, the service settings file, and two fixed XML
        // names. Because they are not recorded, they stay in the source folder and are not deleted
        // either.
        List<string> blockedFilePaths = new List<string>();
        blockedFilePaths.Add(PathHelper.GetFileName(LicenseData.FileName));
        blockedFilePaths.Add(PathHelper.GetFileName(EngineSettings.TaskSchedulerLogFileName));
        blockedFilePaths.Add(PathHelper.GetFileName(EngineSettings.TaskSchedulerLogFileName) + ".bak");
        blockedFilePaths.Add(PathHelper.GetFileName(SettingsManager.GetServiceSettingsPath()));
        blockedFilePaths.Add("tiapp.xml");
        blockedFilePaths.Add("suapp.xml");

        foreach (var sourcePath in sourcePaths)
        {
            string fileName = PathHelper.GetFileName(sourcePath);
            bool blockedFileDetected = false;

            foreach (var blockedFilePath in blockedFilePaths)
            {
                if (string.Compare(fileName, blockedFilePath, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    blockedFileDetected = true;
                    break;
                }
            }

            if (blockedFileDetected)
                continue;

            string targetFilePath = Path.Combine(destinationFolderPath, fileName);
            // A file already in the destination folder stays as it is: copying it onto itself
            // would empty it, and the switch would then delete it as a moved source.
            if (PathHelper.ToFileSystemCase(Path.GetFullPath(targetFilePath)) == PathHelper.ToFileSystemCase(Path.GetFullPath(sourcePath)))
                continue;
            try
            {
                // Read-only flags are lifted on both the source and the target so the target can
                // be overwritten. The finally block puts them back whether or not the copy worked.
                FileLockHelper.RemoveReadOnly(sourcePath);
                FileLockHelper.RemoveReadOnly(targetFilePath);
                // FileMode.Create truncates an existing target before the byte-by-byte copy.
                using (FileStream sourceFile = FileHelper.OpenRead(sourcePath))
                using (FileStream targetFile = new FileStream(targetFilePath, FileMode.Create, FileAccess.Write))
                {
                    int dataByte;
                    while ((dataByte = sourceFile.ReadByte()) != -1)
                    {
                        targetFile.WriteByte((byte) dataByte);
                    }
                }
            }
            finally
            {
                FileLockHelper.RestoreReadOnly(sourcePath);
                FileLockHelper.RestoreReadOnly(targetFilePath);
            }
            
            // A file is recorded only after its copy completes without an exception.
            faultedPaths.Add(sourcePath);
            backupFilePaths.Add(targetFilePath);
        }
    }

    
    /// <summary>
    /// Creates path when it is missing. With commonUserMode set, a new folder gets the security
    /// from FileSystemHelper.CreateDirectorySecurity; an existing folder on Windows is checked for
    /// a full-control rule for the built-in Users group and gets one if it is missing. Without
    /// commonUserMode, an existing folder is left as it is.
    /// </summary>
    public static void EnsureDirectory(string path, bool commonUserMode = false)
    {
        if (!FileSystemHelper2.Exists(path))
        {
            if(commonUserMode)
                Directory.CreateDirectory(path, FileSystemHelper.CreateDirectorySecurity());
            else
                Directory.CreateDirectory(path);
        }
        // force common dir permissions (Windows only: Mono has no access control lists)
        else if (commonUserMode && Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            SecurityIdentifier usersSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            DirectorySecurity ds = new DirectoryInfo(path).GetAccessControl();

            // Both explicit and inherited rules are read. The first file-system rule for the Users
            // group decides: if it already carries every FullControl bit, nothing changes;
            // otherwise the loop stops and a new rule is added.
            var rs = ds.GetAccessRules(true, true, typeof(SecurityIdentifier));

            foreach (AuthorizationRule rule in rs)
                if (rule.IdentityReference.Value == usersSid.Value &&
                    rule is FileSystemAccessRule)
                {
                    if ((((FileSystemAccessRule) rule).FileSystemRights & FileSystemRights.FullControl) ==
                        FileSystemRights.FullControl)
                        return;
                    else
                        break;
                }
            try
            {
                // Grants the Users group full control, inherited by subfolders and files.
                ds.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid,
                                                                                 null),
                                                          FileSystemRights.FullControl,
                                                          InheritanceFlags.ContainerInherit |
                                                          InheritanceFlags.ObjectInherit,
                                                          PropagationFlags.None,
                                                          AccessControlType.Allow));
                new DirectoryInfo(path).SetAccessControl(ds);
            }
            catch (UnauthorizedAccessException)
            {
                // A refused permission change is rethrown as a plain Exception whose message
                // contains the path. The original exception is not attached.
                throw new Exception(String.Format(Resources.errorCannoChangeDirectoryPermissions,
                                                  path));
            }
        }
    }
}
