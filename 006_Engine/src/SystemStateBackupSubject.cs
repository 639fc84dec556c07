/*
 * Concrete system-state subject, created by the default factory and by ConvertSubjects.
 */
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;

public class SystemStateBackupSubject : BackupSubjectSystemState
{
}
