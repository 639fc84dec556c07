/*
 * Abstract data-contract base for system-state subjects; it adds no members.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace TorbeRo.Backup.Engine.WindowsServer.BackupSubjects
{
    [Obfuscation]
    [DataContract]
    public abstract class BackupSubjectSystemState : BackupSubjectBase
    {
    }
}
