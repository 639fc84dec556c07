/*
 * Serializable records for one system image backup. SystemImageFile holds a file's history path,
 * its modification time and a database ID kept out of XML. SystemImageBackupData holds the image's
 * kind, sizes, compression and encryption flags, folder name and file list. GetFileIDs lazily
 * yields the positive database IDs of the files and passes the history path of each other file to
 * Log2.WarnFormat5.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

using Obfuscated.Strings;
using TorbeRo.Backup.Engine.BackupBrowser;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.WindowsServer
{
    [Serializable]
    [Obfuscation]
    public class SystemImageFile
    {
        public string HistoryPath { get; set; }
        public DateTime DateModifiedUTC { get; set; }

        /// <summary>
        /// Not XML-serialized, so after deserialization it is 0 and GetFileIDs skips the file.
        /// </summary>
        [XmlIgnore]
        public int DatabaseID { get; set; }
    }

    [Serializable]
    [Obfuscation]
    [DebuggerDisplay("{Kind} - {CreateDateUTC}")]
    public class SystemImageBackupData : BaseBackupData
    {
        #region Public properties

        public SystemImageBackupKinds Kind { get; set; }

        public long OriginalSize { get; set; }

        public long CompressedSize { get; set; }

        public bool Compressed { get; set; }

        public bool Encrypted { get; set; }

        public string BackupFolderName { get; set; }

        public List<SystemImageFile> Files { get; set; }

        public int DBID { get; set; }

        #endregion

        public SystemImageBackupData()
        {
            // Starts as an empty list, so GetFileIDs can enumerate it unless a caller sets it to
            // null.
            Files = new List<SystemImageFile>();
        }

        public SystemImageBackupData(DateTime createDateUTC)
            : this()
        {
            // Chains to the parameterless constructor first, so Files is set before CreateDateUTC.
            CreateDateUTC = createDateUTC;
        }

        public IEnumerable<int> GetFileIDs()
        {
            foreach (var file in this.Files)
            {
                // IDs of 0 or below count as not stored. Because this is an iterator, the warnings
                // are raised on each enumeration of the sequence, not when the method is called.
                if (file.DatabaseID > 0)
                {
                    yield return file.DatabaseID;
                }
                else
                {
                    Log2.WarnFormat5(StringTable.CI(), file.HistoryPath);
                }
            }
        }
    }
}
