using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;

/// <summary>
/// The console's handle on one Windows Server Backup session of the scheduler service: it checks
/// and installs the backup feature, lists the volumes a system image can be written to and
/// estimates the size of a backup. The service answers the long operations through the
/// ServiceEventHub callbacks; the methods here wait for them.
/// </summary>
public class FeatureInstaller : IDisposable
{
    /// <summary>Form of ListLocalDisks, run in the background by the target step.</summary>
    public delegate List<VolumeInfo> InstallerCallback(List<BackupSubjectBase> subjects, CancelToken cancel);

    /// <summary>How often a wait looks at its cancel token.</summary>
    private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(200);

    private readonly int m_instanceId;
    private readonly object m_sync = new object();
    private bool m_disposed;

    /// <summary>Raised once the service has finished installing the feature (Start).</summary>
    public event EventHandler<InstallResult> Finished;

    /// <summary>Opens a Windows Server Backup session in the service.</summary>
    public FeatureInstaller()
    {
        m_instanceId = ServiceEventHub.CreateWindowsServerInstance();
    }

    /// <summary>
    /// Throws WindowsServerBackupFeatureNotInstalledException when the backup feature is missing.
    /// </summary>
    public void EnsureFeatureInstalled()
    {
        ServiceEventHub.CheckForBackupFeature(m_instanceId);
    }

    /// <summary>Starts the installation of the feature; Finished reports its end.</summary>
    public void Start()
    {
        ServiceEventHub.BackupFeatureInstallationFinished += OnInstallationFinished;
        try
        {
            ServiceEventHub.RunBackupFeatureInstallation(m_instanceId);
        }
        catch
        {
            ServiceEventHub.BackupFeatureInstallationFinished -= OnInstallationFinished;
            throw;
        }
    }

    private void OnInstallationFinished(object sender, MessageEventArgs e)
    {
        ServiceEventHub.BackupFeatureInstallationFinished -= OnInstallationFinished;
        EventHandler<InstallResult> handler = Finished;
        if (handler != null)
        {
            handler(this, new InstallResult(e.IsMessageEmpty(), e.GetMessage()));
        }
    }

    /// <summary>The volumes the service accepts as the target of a backup of the subjects.</summary>
    public List<VolumeInfo> ListLocalDisks(List<BackupSubjectBase> subjects, CancelToken cancel)
    {
        ItemListEventArgs answer = null;
        using (var done = new ManualResetEvent(false))
        {
            EventHandler<ItemListEventArgs> handler = (s, e) => { answer = e; done.Set(); };
            ServiceEventHub.GetVolumesValidForBackupSubjectsFinished += handler;
            try
            {
                ServiceEventHub.GetVolumesValidForBackupSubjects(m_instanceId, subjects.ToArray());
                Wait(done, cancel);
            }
            finally
            {
                ServiceEventHub.GetVolumesValidForBackupSubjectsFinished -= handler;
            }
        }
        // The service sends the error text in the message and an empty list.
        if (!string.IsNullOrEmpty(answer.Message))
        {
            throw new InvalidOperationException(answer.Message);
        }
        var volumes = new List<VolumeInfo>();
        foreach (BackupSubjectItem item in answer.Items)
        {
            volumes.Add(new VolumeInfo(item.DisplayName, item.FallbackName));
        }
        return volumes;
    }

    /// <summary>The size in bytes a backup of the subjects needs, as the service estimates it.</summary>
    public long GetRequiredSpace(List<BackupSubjectBase> subjects, CancelToken cancel)
    {
        ErrorEventArgs2 answer = null;
        using (var done = new ManualResetEvent(false))
        {
            EventHandler<ErrorEventArgs2> handler = (s, e) => { answer = e; done.Set(); };
            ServiceEventHub.GetEstimatedBackupSizeFinished += handler;
            try
            {
                ServiceEventHub.GetEstimatedBackupSize(m_instanceId, subjects.ToArray());
                Wait(done, cancel);
            }
            finally
            {
                ServiceEventHub.GetEstimatedBackupSizeFinished -= handler;
            }
        }
        // The estimate travels in the PlanId of the answer, the error in its message.
        if (!string.IsNullOrEmpty(answer.Message))
        {
            throw new InvalidOperationException(answer.Message);
        }
        return answer.PlanId;
    }

    /// <summary>
    /// The space a backup may take on a target volume: its free space. The volume is found by its
    /// name, or by its label when the name is no drive.
    /// </summary>
    public static long GetBackupTargetUsedSpace(string name, string label)
    {
        foreach (DriveInfo drive in DriveInfo.GetDrives())
        {
            if (!drive.IsReady)
                continue;
            if (string.Equals(drive.Name, name, StringComparison.InvariantCultureIgnoreCase) ||
                string.Equals(drive.RootDirectory.FullName, name, StringComparison.InvariantCultureIgnoreCase))
                return drive.AvailableFreeSpace;
        }
        foreach (DriveInfo drive in DriveInfo.GetDrives())
        {
            if (drive.IsReady && !string.IsNullOrEmpty(label) && string.Equals(drive.VolumeLabel, label, StringComparison.InvariantCultureIgnoreCase))
                return drive.AvailableFreeSpace;
        }
        return 0;
    }

    private static void Wait(WaitHandle done, CancelToken cancel)
    {
        while (!done.WaitOne(PollInterval))
        {
            if (cancel != null && cancel.Cancelled)
                throw new OperationCanceledException();
        }
    }

    /// <summary>Closes the session in the service.</summary>
    public void Dispose()
    {
        lock (m_sync)
        {
            if (m_disposed)
                return;
            m_disposed = true;
        }
        ServiceEventHub.DestroyWindowsServerInstance(m_instanceId);
    }
}

/// <summary>End of the feature installation: whether it worked and the service's error text.</summary>
public class InstallResult : EventArgs
{
    public InstallResult(bool succeeded, string message)
    {
        Succeeded = succeeded;
        Message = message;
    }

    public bool Succeeded { get; private set; }

    public string Message { get; private set; }
}

/// <summary>A volume a system image can be written to.</summary>
public class VolumeInfo
{
    public VolumeInfo(string name, string label)
    {
        Name = name;
        Label = label;
    }

    public string Name { get; private set; }

    public string Label { get; private set; }

    public override string ToString()
    {
        return Name;
    }
}
