/*
 * Concrete bare-metal subject, created by DefaultBackupSubjectFactory and ProcessBackupProvider.
 */
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;

public class BareMetalBackupSubject : BackupSubjectBareMetal
{
}
