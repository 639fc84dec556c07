/*
 * A serializable description of one virtual machine backup: its machine name, flags, size totals
 * and file list. AddFile keeps the two totals in step with the files it adds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Reflection;

namespace TorbeRo.Backup.Engine.BackupBrowser.VM
{
    [Serializable]
    [DebuggerDisplay("{MachineName} - {CreateDateUTC}")]
    [Obfuscation]
    public class VMBackupData : BaseBackupData
    {
        #region Public properties
        /// <summary>
        /// XmlIgnore keeps DBID and HostName out of XML serialization, so they are lost on an XML
        /// round trip.
        /// </summary>
        [XmlIgnore]
        public int DBID { get; set; }
        [XmlIgnore]
        public string HostName{ get; set; }
        public string MachineName { get; set; }
        public bool Compressed { get; set; }
        public bool Encrypted { get; set; }
        public long OriginalSize { get; set; }
        public long CompressedSize { get; set; }
        public List<VMFile> Files { get; set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Adds the file and its sizes to the totals: OriginalSize grows by the file's OriginalSize
        /// and CompressedSize by its Size. Example: files of 100/40 and 50/20 added from zero give
        /// 150 and 60. Changing Files directly leaves the totals unchanged.
        /// </summary>
        public void AddFile(VMFile file)
        {
            this.Files.Add(file);
            this.OriginalSize += file.OriginalSize;
            this.CompressedSize += file.Size;
        }
        #endregion

        #region Constructors
        public VMBackupData()
        {
            // Every constructor chains here, so Files starts as an empty list.
            this.Files = new List<VMFile>();
        }

        public VMBackupData(string machineName)
            : this()
        {
            this.MachineName = machineName;
        }

        public VMBackupData(string machineName, DateTime createDateUTC)
            : this(machineName)
        {
            this.CreateDateUTC = createDateUTC;
        }
        #endregion
    }
}
