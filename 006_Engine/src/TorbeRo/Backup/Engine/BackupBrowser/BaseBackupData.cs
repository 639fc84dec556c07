/*
 * Base for backup entries that sort by their UTC creation time, oldest first.
 */
using System;
using System.Reflection;

namespace TorbeRo.Backup.Engine.BackupBrowser
{
    [Serializable]
    [Obfuscation]
    public class BaseBackupData : IComparable, IComparable<BaseBackupData>
    {
        public DateTime CreateDateUTC { get; set; }

        public BaseBackupData()
        {
        }

        public BaseBackupData(DateTime createDateUTC)
        {
            CreateDateUTC = createDateUTC;
        }

        public static int AscComparision(BaseBackupData v1, BaseBackupData v2)
        {
            // Compares by ticks. A null argument throws NullReferenceException.
            var result = v1.CreateDateUTC.CompareTo(v2.CreateDateUTC);
            return result;
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // Any object that is not a BaseBackupData, null included, returns -1, so it sorts
            // after this one.
            if (!(obj is BaseBackupData))
                return -1;
            return CompareTo(obj as BaseBackupData);
        }

        #endregion

        #region IComparable<BaseBackupData> Members

        public int CompareTo(BaseBackupData other)
        {
            return AscComparision(this, other);
        }

        #endregion
    }
}
