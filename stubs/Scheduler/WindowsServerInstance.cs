// Stand-in: the scheduler's session on Windows Server Backup (wbadmin over PowerShell), which this
// machine does not have. It answers as a machine without the backup feature until it is installed:
// the feature check fails with WindowsServerBackupFeatureNotInstalledException, and the installation
// marks it installed for as long as the scheduler runs; volumes are the machine's fixed drives.
// Declared in the namespace every caller imports (its subjects are the engine's BackupSubjectBase, so
// it cannot sit in TorbeRo.Base).
using System;
using System.Collections.Generic;
using System.IO;

namespace TorbeRo.Backup.Engine.WindowsServer.BackupSubjects
{
    /// <summary>A volume as the server side reports it; ToPVolume gives the contract's item.</summary>
    public interface IVolume
    {
        BackupSubjectItem ToPVolume();
    }

    public class WindowsServerInstance : IDisposable
    {
        private class DriveVolume : IVolume
        {
            private readonly DriveInfo _drive;

            public DriveVolume(DriveInfo drive)
            {
                _drive = drive;
            }

            public long UsedSize
            {
                get { return _drive.TotalSize - _drive.TotalFreeSpace; }
            }

            public BackupSubjectItem ToPVolume()
            {
                return new BackupSubjectItem
                {
                    DisplayName = _drive.Name,
                    FallbackName = _drive.Name,
                    IsIncluded = true,
                    UsedSize = UsedSize,
                    TotalSize = _drive.TotalSize
                };
            }
        }

        public static WindowsServerInstance Create()
        {
            return new WindowsServerInstance();
        }

        private static bool s_featureInstalled;

        public void CheckForBackupFeature()
        {
            if (!s_featureInstalled)
                throw new TorbeRo.Backup.Engine.WindowsServer.PowerShell.WindowsServerBackupFeatureNotInstalledException("Windows Server Backup is not installed");
        }

        public void StartInstall(object state)
        {
            s_featureInstalled = true;
        }

        public IEnumerable<IVolume> GetVolumesValidForBackupSubjects(List<BackupSubjectBase> subjects)
        {
            var volumes = new List<IVolume>();
            foreach (var drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType == DriveType.Fixed && drive.IsReady)
                    volumes.Add(new DriveVolume(drive));
            }
            return volumes;
        }

        public long GetEstimatedBackupSize(List<BackupSubjectBase> subjects)
        {
            long size = 0;
            foreach (DriveVolume volume in GetVolumesValidForBackupSubjects(subjects))
                size += volume.UsedSize;
            return size;
        }

        public void Dispose()
        {
        }
    }
}
