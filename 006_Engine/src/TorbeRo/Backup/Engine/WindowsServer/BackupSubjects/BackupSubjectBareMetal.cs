using System.Reflection;

namespace TorbeRo.Backup.Engine.WindowsServer.BackupSubjects
{
    /// <summary>
    /// Abstract marker for bare-metal subjects; adds nothing to the base.
    /// </summary>
    [Obfuscation]
    public abstract class BackupSubjectBareMetal : BackupSubjectBase
    {
    }
}
