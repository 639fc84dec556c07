/*
 * Concrete volume subject, created by the default factory; it adds nothing to MountPath.
 */
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;

public class VolumeBackupSubject : BackupSubjectVolume
{
}
