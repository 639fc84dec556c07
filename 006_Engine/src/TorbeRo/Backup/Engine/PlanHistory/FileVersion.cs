/*
 * Holds one stored version of a backed-up File: database ids, UTC modify date, sizes, encryption
 * and compression data, and the link to its differential parent. AscComparision defines the sort
 * order that File uses for its Versions list, so the last entry is the newest. UpdateVersion fills
 * the record from a BackupFile2 operation, and SetProperties copies a subset of fields from
 * another IFileVersion.
 */
using System;
using System.IO;
using System.Text;

namespace TorbeRo.Backup.Engine.PlanHistory
{    
    public class FileVersion : IComparable<FileVersion>, IComparable, IFileVersion
    {
        #region Database
        public int DBId { get; set; }
        public int DBFileID { get; set; }
        #endregion
        
        public DateTime ModifyDateUTC { get; set; }
        public long CompressedSize { get; set; }
        public bool? IsEncrypted { get; set; }
        public bool? IsCompressed { get; set; }
        public bool IsBroken { get; set; }
        public bool IsBrokenAndCannotBeRestored { get; set; }
        public string CloudPath { get; set; }
        public string UploadID { get; set; }

        public bool IsDifferential { get; set; }
        public IFileVersion DifferentialParent { get; set; }
        public int DBDifferentialParentID { get; set; }
        public int DifferentialPageSize { get; set; }
        public byte[] FileNameIV { get; set; }
        /// <summary>
        /// True whenever FileNameIV is non-null.
        /// </summary>
        public bool IsFileNameEncryptionIsUsed { get { return FileNameIV != null; } }
        public byte[] EncrpyptionIV { get; set; }
        public byte[] KDFSalt { get; set; }
        public bool IsMd5Calculated { get; set; }

        public File Parent { get; set; }
        public System.IO.FileAttributes? Attributes { get; set; }

        public bool isSimple { get; set; }
        public long? OriginalSize { get; set; }
        public string HistoryPath { get; set; }
        public int DBJobID { get; set; }

        /// <summary>
        /// A new version starts unbroken, with zeroed database ids and page size; DBId keeps its
        /// default of 0.
        /// </summary>
        public FileVersion(File parentFile, DateTime modified, long size)
        {
            ModifyDateUTC = modified;
            CompressedSize = size;
            IsBroken = false;
            Parent = parentFile;

            DBFileID = 0;
            DBJobID = 0;
            DBDifferentialParentID = 0;
            DifferentialPageSize = 0;
        }

        #region implementation of IComparable
        /// <summary>
        /// Orders by UTC modify date, then a simple version before an advanced one, then a
        /// differential before a full one. Example: at equal dates, v1 simple and v2 advanced gives
        /// -1, so the advanced full version sorts last.
        /// </summary>
        public static int AscComparision(IFileVersion v1, IFileVersion v2)
        {
            int rs = v1.ModifyDateUTC.CompareTo(v2.ModifyDateUTC);
            if (rs != 0)
                return rs;

            if (v1.isSimple != v2.isSimple)
            {
                if (!v1.isSimple)
                    return 1;
                else
                    return -1;
            }

            if (v1.IsDifferential != v2.IsDifferential)
            {
                if (!v1.IsDifferential)
                    return 1;
                else
                    return -1;
            }
            return 0;
        }

        /// <summary>
        /// Negates the ascending result, giving newest first.
        /// </summary>
        public static int DescComparision(IFileVersion v1, IFileVersion v2)
        {
            return AscComparision(v1, v2) * -1;
        }

        public int CompareTo(FileVersion other)
        {
            return AscComparision(this, other);
        }

        /// <summary>
        /// null and non-FileVersion objects make this instance sort first (-1) rather than
        /// throwing.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is FileVersion))
                return -1;

            return CompareTo(obj as FileVersion);
        }
        #endregion

        /// <summary>
        /// Database ids, differential fields, IVs, salt, UploadID, DBJobID and Parent are left
        /// unchanged.
        /// </summary>
        virtual public void SetProperties(IFileVersion fv)
        {
            this.Attributes = fv.Attributes;
            this.IsBroken = fv.IsBroken;
            this.HistoryPath = fv.HistoryPath;
            this.IsCompressed = fv.IsCompressed;
            this.IsEncrypted = fv.IsEncrypted;
            this.ModifyDateUTC = fv.ModifyDateUTC;
            this.OriginalSize = fv.OriginalSize;
            this.isSimple = fv.isSimple;
            this.CompressedSize = fv.CompressedSize;
        }

        public void UpdateVersion(BackupFile2 op, bool isBroken)
        {
            // The fields are mapped crosswise: this CompressedSize takes op.Size, and OriginalSize
            // takes op.CompressedSize.
            this.CompressedSize = op.Size;
            this.IsBroken = isBroken;
            this.OriginalSize = op.CompressedSize;
            this.isSimple = op.IsSimple;

            this.IsCompressed = op.IsCompressed;
            this.IsEncrypted = op.HasEncryption;
            this.Attributes = op.Attributes;

            this.HistoryPath = op.HistoryPath;
            this.ModifyDateUTC = op.ModifyDate;

            // Only a ChunkedBackupFile that is not full counts as differential. A non-null parent
            // must be a FileVersion for the cast to succeed, and when the parent is null,
            // DBDifferentialParentID keeps its previous value.
            IsDifferential = op is ChunkedBackupFile && !((ChunkedBackupFile)op).IsFull;
            if (IsDifferential)
            {
                DifferentialParent = ((ChunkedBackupFile)op).DifferentialParent;
                if (DifferentialParent != null)
                    DBDifferentialParentID = ((FileVersion)DifferentialParent).DBId;
            }

            // Full chunked versions also store their page size, which
            // GetDifferentialFileInfoData.PageSize later reports for the chain's parent.
            if (op is ChunkedBackupFile)
                this.DifferentialPageSize = ((ChunkedBackupFile)op).DifferentialPageSize;

            // Non-imported operations leave DBJobID unchanged, which is 0 for a newly constructed
            // version.
            if (op.IsImported)
                DBJobID = SqliteDatabaseAccessor.BaseDatabaseUtil.GetDBJobId(op.ImportOptions);

            UploadID = op.UploadId;
            EncrpyptionIV = op.EncryptionIV;
            KDFSalt = op.KdfSalt;
        }        

        /// <summary>
        /// Sizes appear only when positive (a null OriginalSize is omitted), and parent details
        /// appear only for differential versions.
        /// </summary>
        public string GetLoggingDetails()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("Path: {0}. Modified date: {1}. Simple: {2}. Differential: {3}. Broken: {4}.", HistoryPath, ModifyDateUTC, isSimple, IsDifferential, IsBroken);
            if(CompressedSize > 0)
                sb.AppendFormat(" Cloud size: {0}", CompressedSize);
            if(OriginalSize > 0)
                sb.AppendFormat(" Disk size: {0}", OriginalSize);

            sb.AppendFormat(" Encrypted: {0}. Filename encrypted: {1}. Compressed: {2}.", IsEncrypted, FileNameIV != null, IsCompressed);
            sb.AppendFormat(" DB id: {0}", DBId);
            if (IsDifferential)
            {
                sb.AppendFormat(" Parent id: {0}.", DBDifferentialParentID);
                sb.AppendFormat(" MD5 calculated: {0}.", IsMd5Calculated);
                if (DifferentialParent != null)
                    sb.AppendFormat(" Parent modify date: {0}", DifferentialParent.ModifyDateUTC);
                else
                    sb.AppendFormat(" Parent is null");
            }

            return sb.ToString();
        }
    }

    
}
