/*
 * One file in a VM backup. Only HistoryPath and DateModifiedUTC go through XML serialization; the
 * ID and both sizes are lost on a round trip.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;

namespace TorbeRo.Backup.Engine.BackupBrowser.VM
{
    [Serializable]
    [Obfuscation]
    public class VMFile
    {
        public string HistoryPath { get; set; }
        public DateTime DateModifiedUTC { get; set; }
        [XmlIgnore]
        public int FileVersionID { get; set; }
        [XmlIgnore]
        public long Size { get; set; }
        [XmlIgnore]
        public long OriginalSize { get; set; }
    }
}
