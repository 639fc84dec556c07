/*
 * Decides which backup set dates of a database to prune under the plan's retention settings, or
 * under the engine defaults when the plan uses them. For each date it prunes, it raises
 * VersionPruned with a BackupVersion. ApplyRetention keeps the last full-in-cloud date in the list
 * and the dates after it, and marks any earlier date that does not start with a full backup in the
 * cloud. It then marks the oldest remaining dates by version count or age. It deletes nothing
 * itself; the event is its only output.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Utils;
using Obfuscated.Strings;

public class RetentionManager
{
    private readonly BaseConnection _connection;
    private readonly IRetentionSettings _settings;

    public event EventHandler<PayloadEventArgs<BackupVersion>> VersionPruned;

    public RetentionManager(IRetentionSettings settings, BaseConnection connection)
    {
        _connection = connection;
        _settings = settings;
    }

    public void ApplyRetention(DatabaseNode database)
    {
        // Returns early unless a version limit is set and there is more than one date, or an age
        // limit is set and the first date is already older than that limit.
        if (VersionsToKeep <= 0 || database.Label.Count <= 1)
        {
            if (RetentionTime == TimeSpan.Zero || RetentionTime == TimeSpan.MaxValue || database.Label.Count <= 1)
                return;

            if (!(DateTime.UtcNow.Subtract(database.Label[0].Label) > RetentionTime))
                return;
        }

        if (Log2.IsDebugEnabled)
            Log2.DebugFormat5(AppStrings.StringTable.BR(), database.DisplayName);

        var toDelete = new List<DateNode>();
        var candidates = new List<DateNode>(database.Label);
        // Counts the dates kept at the end of the list: the first full-in-cloud date found walking
        // backward, plus each date after it.
        int keepCount = 1;
        bool fullFound = false;

        // Walks back from the last entry. Example with dates A full in cloud, B differential, C
        // full in cloud, D and E differential: E and D raise keepCount to 3, C sets fullFound, B
        // is marked and removed, and A stays a candidate.
        for (int i = candidates.Count - 1; i >= 0; i--)
        {
            var date = candidates[i];
            // A date counts as a full backup in the cloud only by its first file.
            bool isFullInCloud = date.DisplayName.Count > 0
                && date.DisplayName[0].Label == BackupType.Full
                && date.DisplayName[0].Database == MSSQLBackupFileStatus.InCloud;

            if (!fullFound)
            {
                if (isFullInCloud)
                    fullFound = true;
                else
                    keepCount++;
            }
            else if (!isFullInCloud)
            {
                toDelete.Add(date);
                // Removing at index i while walking backward leaves the indexes still to visit
                // unchanged.
                candidates.Remove(date);
                Log2.InfoFormat3(AppStrings.StringTable.Br(), ((BackupItem)date).DisplayName, date.Label);
            }
        }

        // Continuing the example, candidates A, C, D and E with keepCount 3 allow one pass. With
        // VersionsToKeep 2, the test 2 < 4 marks A; with no version limit, A is marked only if it
        // is older than RetentionTime.
        for (int j = 0; j < candidates.Count - keepCount; j++)
        {
            // int.MaxValue and 0 both mean no version limit, and the age test runs only when there
            // is none.
            if (VersionsToKeep != int.MaxValue && VersionsToKeep != 0 && VersionsToKeep < candidates.Count - j)
            {
                toDelete.Add(candidates[j]);
            }
            else if (RetentionTime != TimeSpan.Zero && RetentionTime != TimeSpan.MaxValue)
            {
                if (DateTime.UtcNow.Subtract(candidates[j].Label) > RetentionTime)
                    toDelete.Add(candidates[j]);
            }
        }

        PruneVersions(toDelete);
    }

    private void PruneVersions(IEnumerable<DateNode> dates)
    {
        foreach (var date in dates)
        {
            var version = CreateBackupVersion(date);
            if (version != null)
            {
                Log2.InfoFormat3(AppStrings.StringTable.BS(), date.Id.DisplayName, date.Label);
                VersionPruned(this, new PayloadEventArgs<BackupVersion>(version));
            }
        }
    }

    public BackupVersion CreateBackupVersion(DateNode date)
    {
        return new BackupVersion(date, _connection);
    }

    /// <summary>
    /// Uses the per-plan value unless the plan uses defaults, in which case the engine-wide default
    /// applies; RetentionTime follows the same rule.
    /// </summary>
    private int VersionsToKeep
    {
        get
        {
            if (!_settings.RetentionUseDefaultSettings)
                return _settings.RetentionNumberOfVersions;
            return EngineSettings.Instance.DefaultRetentionNumberOfVersions;
        }
    }

    private TimeSpan RetentionTime
    {
        get
        {
            if (!_settings.RetentionUseDefaultSettings)
                return _settings.RetentionAge;
            return EngineSettings.Instance.DefaultRetentionTime;
        }
    }

    // The worker's names (RetentionCleaner) for the members above.
    public void AddFileHandler(EventHandler<ItemEventArgs<BackupVersion>> handler) { VersionPruned += (s, e) => handler(s, new ItemEventArgs<BackupVersion>(e.Value)); }
    public void Process(DatabaseNode database) { ApplyRetention(database); }
}
