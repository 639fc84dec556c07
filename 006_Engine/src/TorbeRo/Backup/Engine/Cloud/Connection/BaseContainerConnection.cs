/*
 * Extends the base connection with a bucket (container) name. Folder paths are rooted at the
 * bucket. Equality and validity also require the bucket to match and to be non-empty. The hash
 * mixes the account, the bucket and the backup prefix.
 */
using System;
using System.Security.Cryptography;
using TorbeRo.Backup.Product;
using TorbeRo.Backup.Engine.PlanHistory;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [System.Reflection.Obfuscation]
    public abstract class BaseContainerConnection : BaseConnection
    {
        /// <summary>
        /// XORs the three hash codes, so AccountID, Bucket and BackupPrefix must all be non-null
        /// here.
        /// </summary>
        public override int GetHashCode(BaseConnection obj)
        {
            return AccountID.GetHashCode() ^ Bucket.GetHashCode() ^ BackupPrefix.GetHashCode();
        }

        public override string GetBaseFolderPath()
        {            
            // For example, bucket "data" gives "data/".
            return String.Format("{0}/", Bucket);
        }

        public override string GetRootFolderPath(bool encrypted = false)
        {            
            // The bucket, a slash, then the prefix chosen by the encrypted flag.
            return String.Format("{0}/{1}", Bucket, GetBackupPrefix(encrypted));
        }

        public override bool IsEqual(BaseConnection con)
        {
            if (!(con is BaseContainerConnection))
                return false;
            // Culture-aware and case-sensitive, so buckets that differ only in case make the
            // connections unequal.
            if (String.Compare(((BaseContainerConnection)con).Bucket, Bucket, false) != 0)
                return false;
            return base.IsEqual(con);
        }

        public override bool IsValid()
        {
            // An empty bucket fails before the base checks run.
            if (String.IsNullOrEmpty(Bucket))
                return false;
            return base.IsValid();
        }
    }
}
