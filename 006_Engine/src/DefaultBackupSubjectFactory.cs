/*
 * Factory that returns a new concrete subject from this project on every call, one method per
 * kind. ProcessBackupProvider installs it in its constructor.
 */
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;

internal class DefaultBackupSubjectFactory : BackupSubjectFactory
{
    #region Overrides

    public override BackupSubjectBareMetal CreateBareMetalSubject()
    {
        return new BareMetalBackupSubject();
    }

    public override BackupSubjectSystemState CreateSystemStateSubject()
    {
        return new SystemStateBackupSubject();
    }

    public override BackupSubjectVolume CreateVolumeSubject()
    {
        return new VolumeBackupSubject();
    }

    #endregion
}
