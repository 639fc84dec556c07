/*
 * Wraps one stored file version as a backup-tree node and refreshes the version's size and flags
 * from the remote copy. The constructor hands the version's path, date and compressed size to the
 * StoredVersion base and keeps the version record, which Id(), A(), GetVersion() and FileVersion
 * all return. Verify, also reached through UpdateData, locates the remote data through the
 * database connection. When the version has a FileNameIV it tries each password from
 * PasswordProvider. It then reads the compression and encryption flags and the original size,
 * writes them to the node and to a version record, and saves that record with AddOrUpdate.
 * Failures are logged with the history path and rethrown.
 */
using System;
using Obfuscated.Strings;
using PlanHistory = TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Client;

/// <summary>
///   Represents backup version node
/// </summary>
public class FileVersionNode : StoredVersion
{
    /// <summary>
    /// The version record this node stands for; only the constructor sets it, through SetVersion.
    /// </summary>
    private PlanHistory.FileVersion fileVersion;

    public PlanHistory.FileVersion Id()
    {
        return fileVersion;
    }

    private void SetVersion(PlanHistory.FileVersion version)
    {
        fileVersion = version;
    }

    public FileVersionNode(BackupVersionList historyFile, PlanHistory.FileVersion version, CloudHistoryDatabase progress)
        : base(historyFile, version.HistoryPath, version.ModifyDateUTC, version.CompressedSize, progress)
    {
        SetVersion(version);
    }

    public override CloudFile GetRootNode()
    {
        return ((BackupItem) this).Database.GetConnection().FindFile(Id(), true);
    }

    public virtual void Verify()
    {
        if (Id().IsDifferential)
        {
            try
            {
                Log2.InfoFormat4(StringTable.cx(), HistoryPath);
                string remotePath = string.Empty;

                if (Id().FileNameIV == null)
                {
                    remotePath =
                        ((BackupItem) this).Database
                                 .GetConnection()
                                 .GetCloudPath(HistoryPath, Id().DifferentialParent.ModifyDateUTC,
                                               ModifyDateUTC, false, string.Empty, null)
                                 .Path;
                }
                else
                {
                    // Each password gives a different path, and the loop stops at the first one
                    // whose file reports DataExists. If none does, remotePath keeps the path built
                    // with the last password tried, or stays empty when no password is enumerated.
                    foreach (var filePass in PasswordProvider.EnumeratePasswords(true))
                    {
                        remotePath =
                            ((BackupItem) this).Database
                                     .GetConnection()
                                     .GetCloudPath(HistoryPath, Id().DifferentialParent.ModifyDateUTC,
                                                   ModifyDateUTC, true, filePass, Id().FileNameIV)
                                     .Path;

                        if (((CloudFile)((BackupItem) this).Database.GetConnection().GetFile(remotePath)).DataExists())
                        {
                            break;
                        }
                    }
                }

                // The info read for remotePath supplies both flags. Each flag is written to the
                // node and to the version record, so the record saved below matches what the node
                // shows.
                var differentialInfo = ((BackupItem) this).Database.GetConnection().GetDifferentialFileInfo(remotePath);
                IsCompressed = Id().IsCompressed = differentialInfo.IsCompressed;
                IsEncrypted = Id().IsEncrypted = differentialInfo.IsEncrypted;

                // Data that is neither compressed nor encrypted is stored as is, so its original
                // size equals CompressedSize. For example, a plain 1000-byte version records
                // OriginalSize 1000 without consulting the remote info.
                if (IsCompressed == false && IsEncrypted == false)
                {
                    OriginalSize = Id().OriginalSize = CompressedSize;
                }
                else
                {
                    OriginalSize = Id().OriginalSize = differentialInfo.OriginalSize;
                }

                ((BackupItem) this).Database.GetDatabase().AddOrUpdate(Id().Parent, Id());
            }
            catch (Exception ex)
            {
                // The error is logged with the history path and then rethrown unchanged, so
                // callers still see the failure.
                Log2.Error2(String.Format(StringTable.cY(), HistoryPath), ex);
                throw;
            }
        }
        else
        {
            try
            {
                Log2.InfoFormat4(StringTable.cy(), HistoryPath);
                CloudFile2 remoteFile = null;

                // find the remote file
                if (Id().FileNameIV == null)
                {
                    remoteFile = ((BackupItem) this).Database.GetConnection().GetFile(Id(), false, null);
                }
                else
                {
                    // if fileNameIV exists than file was encrypted with any password
                    foreach (var filePass in PasswordProvider.EnumeratePasswords(true))
                    {
                        remoteFile = ((BackupItem) this).Database.GetConnection().GetFile(Id(), true, filePass);
                        if (((CloudFile) remoteFile).DataExists())
                        {
                            break;
                        }
                        // Clearing the result means that a file found with a wrong password is not
                        // kept when the loop ends without a match.
                        remoteFile = null;
                    }
                }


                // When no remote file is found, the method returns without changing any size or
                // flag and without raising an error.
                if (remoteFile != null)
                {
                    // Unlike the differential path, the record updated here is looked up again
                    // from the database by path, date, isSimple and IsDifferential, rather than
                    // taken from Id().
                    var fileHistory = ((BackupItem) this).Database.GetDatabase().GetFile(HistoryPath);
                    if (fileHistory != null)
                    {
                        var version = fileHistory.GetFileVersion(ModifyDateUTC, isSimple,
                                                                 IsDifferential);
                        if (version != null)
                        {
                            // The recorded compressed size is handed to the remote file before its
                            // compression and encryption flags and its original size are read from
                            // it.
                            remoteFile.SetCompressedSize(version.CompressedSize);
                            IsCompressed = version.IsCompressed = remoteFile.isCompressed();
                            IsEncrypted = version.IsEncrypted = remoteFile.isEncrypted();

                            if (IsCompressed == false && IsEncrypted == false)
                            {
                                OriginalSize = version.OriginalSize = CompressedSize;
                            }
                            else
                            {
                                OriginalSize = version.OriginalSize = remoteFile.GetOriginalSize();
                            }

                            ((BackupItem) this).Database.GetDatabase().AddOrUpdate(fileHistory, version);
                        }
                        else
                        {
                            throw new Exception(
                                string.Format(StringTable.cZ(), ModifyDateUTC,
                                              isSimple ? StringTable.DA() : StringTable.cz(), fileHistory.HistoryPath));
                        }
                    }
                    else
                    {
                        throw new Exception(string.Format(StringTable.Da(), HistoryPath));
                    }
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(String.Format(StringTable.cY(), HistoryPath), ex);
                throw;
            }
        }
    }

    /// <summary>
    /// UpdateData refreshes a node only by verifying it, so every call goes through the remote
    /// lookup in Verify.
    /// </summary>
    public override void UpdateData() => Verify();
    /// <summary>
    /// These three accessors return the same record as Id().
    /// </summary>
    public PlanHistory.FileVersion A() { return Id(); }
    public PlanHistory.FileVersion GetVersion() { return Id(); }
    public PlanHistory.FileVersion FileVersion { get { return Id(); } }
}
