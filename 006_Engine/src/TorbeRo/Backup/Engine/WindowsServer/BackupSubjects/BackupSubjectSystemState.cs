using System.Reflection;

namespace TorbeRo.Backup.Engine.WindowsServer.BackupSubjects
{
    /// <summary>
    /// Abstract marker; BackupSystemImagePlan tests for it to report SystemState kind.
    /// </summary>
    [Obfuscation]
    public abstract class BackupSubjectSystemState : BackupSubjectBase
    {
    }
}
