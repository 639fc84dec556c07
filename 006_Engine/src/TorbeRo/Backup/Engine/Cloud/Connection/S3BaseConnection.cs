/*
 * Shared base for S3-style connections. Uploads, folder uploads and diff uploads are addressed to
 * S3 folders by bucket and cloud path. Before each file or diff upload, EnableRRS sets the
 * bucket's storage class in the settings' container list. Deleting a broken multipart upload
 * becomes an abort of that upload instead of a normal delete.
 */
using System;
using System.Xml.Serialization;

using TorbeRo.Base.StreamImpl;
using TorbeRo.Client;
using TorbeRo.Client.S3;
using TorbeRo.Client.Options;
using TorbeRo.Backup.Product;
using TorbeRo.Client.Command;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public abstract class S3BaseConnection : BaseContainerConnection
    {
        internal override FolderNode GetFolder(string path)
        {
            var fullPath = GetServer().GetFullPath(path, true);
            return new CloudFolderNode(this, fullPath, string.Empty, null);
        }

        public override bool IsSupportMD5
        {
            get
            {
                return true;
            }
        }

        public override CloudClient CreateCloudInstance()
        {
            return new S3Server(GetSettings());
        }
        protected override CommandFactory GetCommandFactory()
        {
            return S3CommandFactory.Create();
        }
        
        #region Operations
        /// <summary>
        /// The folder is addressed by bucket and history directory path, and the directory Name is
        /// passed on as the backup prefix.
        /// </summary>
        public override CommandEventArgs GetUploadFolderCommandEventArgs(BackupFolder2 operation)
        {
            S3Folder folder = new S3Folder((S3Server)GetServer(), Bucket, operation.HistoryDirectory.Path);
            return new CommandEventArgs(null, TorbeRo.Client.Command.CommandType.UploadDirectory, folder, BackupPrefix: operation.HistoryDirectory.Name);
        }

        public override CloudFolder GetCloudDestinationFolder(BackupFile2 source)
        {
            var result = new S3Folder((S3Server) GetServer(), Bucket, source.ResolveCloudPath.Name);
            return result;
        }

        public override CommandEventArgs GetUploadCommandEventArgs(BackupFile2 source)
        {
            // The storage class must be set before the base builds the command from the settings.
            EnableRRS(source.UsesReducedRedundancy);
            CommandEventArgs result = base.GetUploadCommandEventArgs(source);
            // When source.Error is set, the upload ID and the simple flag are passed to the S3
            // upload options as meta tags.
            if (source.Error != null)
            {
                S3UploadOptions impl = (S3UploadOptions) ((UploadCommand) result.FileOperation).GetUploadImpl();
                impl.SetMetaTags(source.UploadId);
                impl.SetMetaTags(source.IsSimple);
            }
            return result;
        }

        /// <summary>
        /// Reduced redundancy applies when the connection supports it and the file asks for it, or
        /// when the connection does not support it but the resource default is on. For example,
        /// with IsSupportRRS false and DefaultUseRRS true, it is used whatever useRRS says.
        /// </summary>
        private void EnableRRS(bool useRRS)
        {
            Settings settings = GetSettings();
            if ((IsSupportRRS && useRRS) || (!IsSupportRRS && Resources.DefaultUseRRS))
            {
                // Only the first entry matching the bucket is updated; if there is none, a new
                // entry is added.
                foreach (ContainerSettings cs in settings.ContainerSettingsCollection)
                {
                    S3ContainerSettings ss = cs as S3ContainerSettings;
                    if (ss != null && String.CompareOrdinal(cs.Name, Bucket) == 0)
                    {
                        ss.StorageClass = StorageClassType.ReducedRedundancyStorage;
                        return;
                    }
                }
                S3ContainerSettings css = new S3ContainerSettings();
                css.Name = Bucket;
                css.StorageClass = StorageClassType.ReducedRedundancyStorage;
                settings.AddContainerSettings(css);
            }
            else
            {
                // An existing entry for this bucket goes back to the storage class of a new entry.
                foreach (ContainerSettings cs in settings.ContainerSettingsCollection)
                {
                    S3ContainerSettings ss = cs as S3ContainerSettings;
                    if (ss != null && String.CompareOrdinal(cs.Name, Bucket) == 0)
                        ss.StorageClass = new S3ContainerSettings().StorageClass;
                }
            }
        }

        public override CommandEventArgs GetUploadDiffCommandEventArgs(ChunkedBackupFile source)
        {            
            EnableRRS(source.UsesReducedRedundancy);
            // Built by the shared diff helper like FTP, but the destination is an S3 folder in
            // this bucket.
            CommandEventArgs result = getUploadDiffCommandEventArgs(source);
            result.SetDestinationFolder(new S3Folder((S3Server) GetServer(), Bucket, source.ResolveCloudPath.Name));
            return result;
        }

        public override CommandEventArgs GetDeleteCommandEventArgs(FileVersionItem delete)
        {
            // Applies only to a broken connection that still has an upload ID.
            if (delete.Connection != null && delete.Connection.IsBroken && !String.IsNullOrEmpty(delete.Connection.UploadID))
            {
                string path = GetCloudPath(delete.Connection, false, null);
                // Drops everything up to the first '/', so "bucket/dir/file" becomes "dir/file". A
                // leading '/' at index 0 is left in place.
                if (path.IndexOf('/') > 0)
                    path = path.Substring(path.IndexOf('/') + 1);
                CommandEventArgs deleteMultipart = new CommandEventArgs(null, TorbeRo.Client.Command.CommandType.DeleteMultipartUpload, new S3MultipartDelete((S3Server)GetServer(), Bucket, path, delete.Connection.UploadID));
                return deleteMultipart;
            }
            return base.GetDeleteCommandEventArgs(delete);
        }
        #endregion
    }
}
