extern alias Engine;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;

/// <summary>
/// Runs a cloud backup plan (CloudBackupPlan, Cloud2CloudBackupPlan): the plan's items are paths
/// on the plan's source account, not on this machine. The scan walks the source storage with the
/// engine's BackupWalker, which queues each new or changed object with the source account attached,
/// so the upload queue reads it from the source and writes it to the plan's own account under the
/// cloud folder of the history. Scan, upload, purge, reports and actions are those of a file backup
/// plan (BackupJob).
/// </summary>
internal class CloudBackupRunner : BackupJob
{
    private readonly BaseCloudBackupPlan plan;
    private BaseConnection source;

    public CloudBackupRunner(BaseCloudBackupPlan plan)
        : base(plan)
    {
        this.plan = plan;
    }

    /// <summary>
    /// The source account must exist among the accounts of the settings; without it the run ends
    /// as a run without an account, as it does when the plan's own account is missing.
    /// </summary>
    protected override void SetupEnvironment()
    {
        base.SetupEnvironment();
        source = EngineSettings.Instance.GetAccountByID(plan.SourceConnectionID);
        if (source == null)
        {
            throw new BackupException();
        }
        source.SetCloudOptions();
    }

    /// <summary>The scan of the source account.</summary>
    protected override Engine::BackupJob CreateTransferRunner()
    {
        return new BackupWalker(source, plan, BackupJob2, CancelToken, ((BackupPlanRunner2)this).GetMutex(), planStatus);
    }

    /// <summary>
    /// A storage account raises no change events, so a real-time schedule watches nothing; each
    /// run scans the source again.
    /// </summary>
    protected override void StartWatchingChanges()
    {
    }

    /// <summary>No instant backup loop follows the run (see StartWatchingChanges).</summary>
    protected override void RunInstantBackupLoop()
    {
    }
}
