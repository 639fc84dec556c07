/*
 * Abstract volume subject; MountPath has no DataMember attribute, so data-contract serialization
 * leaves it out.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace TorbeRo.Backup.Engine.WindowsServer.BackupSubjects
{
    [Obfuscation]
    [DataContract]
    public abstract class BackupSubjectVolume : BackupSubjectBase
    {
        public string MountPath { get; set; }
    }
}
