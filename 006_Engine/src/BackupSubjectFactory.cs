/*
 * Abstract factory that creates one subject of each kind: bare metal, system state or volume.
 */
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;

public abstract class BackupSubjectFactory
{
    #region Public methods

    public abstract BackupSubjectBareMetal CreateBareMetalSubject();
    public abstract BackupSubjectSystemState CreateSystemStateSubject();
    public abstract BackupSubjectVolume CreateVolumeSubject();

    #endregion
}
