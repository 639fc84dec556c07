/*
 * Abstract data-contract base for bare-metal subjects; it adds no members.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace TorbeRo.Backup.Engine.WindowsServer.BackupSubjects
{
    [Obfuscation]
    [DataContract]
    public abstract class BackupSubjectBareMetal : BackupSubjectBase
    {
    }
}
