using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Status;

/// <summary>
/// Downloads stored versions of plan and settings files into a folder (RestoreBackupPlan): a console view over
/// the engine's RestoreTask that overwrites files already there and collects the files that failed.
/// </summary>
public class RestoreDownloader : IDisposable
{
    private readonly RestoreTask task = new RestoreTask();
    private readonly List<FailedItem> failedFiles = new List<FailedItem>();
    private bool isSilentRestore;
    private EventHandler<StatusEventArgs<PlanStatus>> updated;

    public RestoreDownloader()
    {
        task.SkipExisting = false;
        task.RenameExisting = false;
        task.UseOriginalPaths = false;
        task.FileError += delegate(object sender, FailureEventArgs e)
        {
            lock (failedFiles)
            {
                failedFiles.Add(new FailedItem(e.Message, e.Error));
            }
        };
        task.StatusChanged += delegate(object sender, PayloadEventArgs<PlanStatus> e)
        {
            // A silent restore reports no progress.
            if (!isSilentRestore && updated != null)
            {
                updated(this, new StatusEventArgs<PlanStatus>(e.Value));
            }
        };
    }

    public void AddBackupPlanVersions(IEnumerable<StoredVersion> versions)
    {
        task.AddEntries(versions);
    }

    public void SetEncryptionPassword(string password)
    {
        task.DecryptionPassword = password;
    }

    public void SetDownloadFolder(string folder)
    {
        task.DestinationPath = folder;
    }

    public void SetIsSilentRestore(bool silent)
    {
        isSilentRestore = silent;
    }

    public void AddUpdatedHandler(EventHandler<StatusEventArgs<PlanStatus>> handler)
    {
        updated += handler;
    }

    public void Run()
    {
        lock (failedFiles)
        {
            failedFiles.Clear();
        }
        task.Run();
    }

    public List<FailedItem> GetFailedFiles()
    {
        lock (failedFiles)
        {
            return new List<FailedItem>(failedFiles);
        }
    }

    public void Cancel()
    {
        task.Cancel();
    }

    public void Dispose()
    {
        task.Dispose();
    }
}
