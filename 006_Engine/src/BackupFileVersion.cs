using System;
using System.IO;

using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

public class BackupFileVersion : BackupItem
{
    public BackupFileNode FileNode { get; private set; }
    public DateTime CreateDateUTC { get; private set; }
    public bool? IsCompressed { get; set; }
    public bool? IsEncrypted { get; set; }
    public long Size { get; set; }

    internal BackupFileVersion(BackupFileNode fileNode, DateTime createDateUTC, BackupRoot2 root)
        : base(BackupPaths2.BuildVersionPath(fileNode, createDateUTC), root)
    {
        FileNode = fileNode;
        CreateDateUTC = createDateUTC;
        Label = BackupConvert.FormatShortDateTime(CreateDateUTC.ToLocalTime());
    }

    public string ReadContent()
    {
        return ReadContent(null);
    }

    /// <summary>
    /// A non-empty password overwrites the global decryption password setting, which affects later
    /// reads too.
    /// </summary>
    public string ReadContent(string password)
    {
        if (!string.IsNullOrEmpty(password))
        {
            AppConfiguration.Instance.Settings.AdvancedOptions.DecryptionPassword = password;
        }

        string filePath = BackupPaths2.BuildDefaultFilePath(true, FileNode.Folder.Label, FileNode.Label);
        var history = new CloudHistoryDatabase(Database.GetConnection(), true, false);
        history.IsVmFolderIncluded(true);
        BackupVersionList versions = history.FindFileByPath(filePath);
        if (versions == null)
        {
            return null;
        }

        // The version found for CreateDateUTC is cast to FileVersionNode.
        FileVersion fileVersion = ((FileVersionNode)versions.FindVersionAt(CreateDateUTC)).FileVersion;
        if (fileVersion == null)
        {
            return null;
        }

        string cloudPath = string.Empty;
        // With no file-name IV the name is not encrypted, so one path is built without a password.
        if (fileVersion.FileNameIV == null)
        {
            cloudPath = Database.GetConnection().GetCloudPath(filePath, CreateDateUTC, false, false, string.Empty, string.Empty, TransferDirection.Upload, null).Path;
        }
        else
        {
            // Tries each known password until the built path names an existing file. If none
            // matches, cloudPath is null.
            string matchedPath = null;
            foreach (string candidate in PasswordProvider.EnumeratePasswords(true))
            {
                cloudPath = Database.GetConnection().GetCloudPath(filePath, CreateDateUTC, false, true, candidate, string.Empty, TransferDirection.Upload, fileVersion.FileNameIV).Path;
                if (((CloudFile)Database.GetConnection().GetFile(cloudPath)).Exists())
                {
                    matchedPath = cloudPath;
                    break;
                }
            }
            cloudPath = matchedPath;
        }

        // A null returned by GetCloudPath, or left when no password matches, stops here; a
        // missing unencrypted file is not caught by this check.
        if (cloudPath == null)
        {
            return null;
        }

        using (var reader = new StreamReader(Database.GetConnection().GetFile(cloudPath).GetStream()))
        {
            return reader.ReadToEnd();
        }
    }

    // The console's names; the history keeps one size per version (its stored size), so the
    // original, compressed and stored sizes are that one.
    public DateTime GetDateModified() { return CreateDateUTC; }
    public string GetDisplayName() { return Label; }
    public long GetSize() { return Size; }
    public long GetCompressedSize() { return Size; }
    public long GetStoredSize() { return Size; }
    // The names the console's VMware panel calls.
    public DateTime GetDate() => CreateDateUTC;
    public BackupFileNode GetRestorePoint() => FileNode;
    public string GetEncryptedConfiguration(string password) => ReadContent(password);
    public string Configuration => ReadContent();
}
