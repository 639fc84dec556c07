/*
 * Abstract data-contract root of every subject. KnownType lists the three communication types, so
 * the serializer accepts them wherever this base type is declared.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace TorbeRo.Backup.Engine.WindowsServer.BackupSubjects
{
    [Obfuscation]
    [DataContract]
    [KnownType(typeof(BackupSubjectSystemStateCommunication))]
    [KnownType(typeof(BackupSubjectVolumeCommunication))]
    [KnownType(typeof(BackupSubjectBareMetalCommunication))]
    public abstract class BackupSubjectBase
    {
    }
}
