/*
 * Lists the file versions that a plan's retention settings mark for removal, as iterators that run
 * only when enumerated. GetVersions() walks retention-candidate file IDs from the history database
 * and applies the count and age limits to each file. It checks Cancelable before each file and
 * before each yielded version. It then walks broken file IDs and yields the versions of files
 * deleted locally once the plan's waiting period has passed. Along the way it lowers Limit to the
 * fewest days left for any file still waiting, which DaysLeftToDelete reports.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using Obfuscated.Strings;
using PlanHistory = TorbeRo.Backup.Engine.PlanHistory;

/// <summary>
///   Cleanup old backup versions according to plan options
/// </summary>
public class HistoryScanner : VersionProviderBase
{
    /// <summary>
    /// The plan settings decide which paths belong to the plan and how locally deleted files are
    /// handled.
    /// </summary>
    protected readonly IPlanPathSettings settings;

    public HistoryScanner(IPlanPathSettings plan, CloudHistoryDatabase progress, Mutex backupMutex)
        : base(plan, progress, backupMutex)
    {
        settings = plan;
    }

    /// <summary>history is the run's history, the one that progress reads.</summary>
    public HistoryScanner(IPlanPathSettings plan, DatabaseUtil history, CloudHistoryDatabase progress, Mutex backupMutex)
        : this(plan, progress, backupMutex)
    {
    }

    /// <summary>
    /// The token replaces Cancelable, which GetVersions() reads during the retention-candidate
    /// pass.
    /// </summary>
    public void SetCancelToken(TorbeRo.Base.StreamImpl.ICancelable cancelToken)
    {
        Cancelable = cancelToken;
    }

    /// <summary>The versions that the plan's retention removes (GetVersions).</summary>
    public IEnumerable<FileVersionItem> GetFilesToRemove()
    {
        return GetVersions();
    }

    /// <summary>
    /// Returns the same sequence as GetFilesToRemove.
    /// </summary>
    public IEnumerable<FileVersionItem> GetLocalFiles()
    {
        return GetVersions();
    }

    public IEnumerable<FileVersionItem> GetFileVersions(PlanHistory.File currentFile, bool includeAll)
    {
        return GetVersions(currentFile, includeAll);
    }

    /// <summary>
    /// The days left before the first versions of files deleted locally are due (Limit), read
    /// once GetVersions was enumerated.
    /// </summary>
    public int DaysLeftToDelete()
    {
        return Limit;
    }

    /// <summary>
    /// As an iterator, none of this runs until enumeration starts, and that includes the mutex
    /// wait. The mutex is waited on and released before any check is made.
    /// </summary>
    private IEnumerable<FileVersionItem> GetDeletedVersions(PlanHistory.File currentFile)
    {
        FileLockHelper.WaitMutex(mutex);

        FileLockHelper.ReleaseMutex(mutex);

        // Delete extra cloud versions
        if (settings.IsPathBelongsToPlan(currentFile.HistoryPath, true))
        {
            // A file with disabled versions only gets a warning through WarnOnce and yields
            // nothing.
            if (currentFile.IsContainDisabledVersions())
            {
                WarnOnce(currentFile.HistoryPath);
            }
            else
            {
                if (currentFile.DoNotDelete)
                {
                    // Skip if we have option not to delete
                    Log2.InfoFormat4(StringTable.Db(), currentFile.HistoryPath);
                }
                else
                {
                    // Plan has deleted versions option
                    if (currentFile.Versions.Count == 0)
                    {
                        // An empty Versions list is logged, but processing continues and yields
                        // nothing, since no version can be added.
                        Log2.WarnFormat5(StringTable.DC(), currentFile.HistoryPath);
                    }

                    // Delete versions which were deleted locally
                    if (settings.DeleteCloudVersionIfDeletedLocally)
                    {
                        // Try to delete version
                        var deletedVersions = new List<PlanHistory.FileVersion>();
                        // Versions are taken only when the file's drive ID is 0, or when
                        // String.Compare finds that its DriveID equals the volume serial now found
                        // for its path.
                        if ((currentFile.DriveDbID != 0 &&
                             String.Compare(currentFile.DriveID, DrivePathResolver.GetVolumeSerial(currentFile.HistoryPath)) == 0) ||
                            currentFile.DriveDbID == 0)
                        {
                            // A waiting period of 0 selects all versions at once. Otherwise all
                            // versions are selected once more days than the waiting period have
                            // passed since DeletedDateUTC.
                            if (settings.DeleteIfDeletedLocallyAfter == 0)
                            {
                                deletedVersions.AddRange(currentFile.Versions);
                            }
                            else
                            {
                                if ((DateTime.UtcNow.Subtract(currentFile.DeletedDateUTC)).TotalDays > settings.DeleteIfDeletedLocallyAfter
                                    )
                                {
                                    deletedVersions.AddRange(currentFile.Versions);
                                }
                                else
                                {
                                    // Elapsed days are floored. With a 30-day period and a
                                    // deletion 12.7 days ago, 12 whole days have elapsed and
                                    // remainDays is 18; checked raises on overflow.
                                    int remainDays = checked(settings.DeleteIfDeletedLocallyAfter
                                                             -
                                                             (int)
                                                             Math.Floor(
                                                                 DateTime.UtcNow.Subtract(currentFile.DeletedDateUTC)
                                                                         .TotalDays));
                                    // Limit only moves down here, to the smallest remaining days
                                    // seen, and never below 0. With Limit 25 and remainDays 18, it
                                    // becomes 18.
                                    if (Limit > remainDays)
                                    {
                                        if (remainDays <= 0)
                                        {
                                            Limit = 0;
                                        }
                                        else
                                        {
                                            Limit = remainDays;
                                        }
                                    }
                                }
                            }
                        }

                        if (deletedVersions.Count > 0)
                        {
                            foreach (var result in WrapVersions(deletedVersions))
                            {
                                yield return result;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            Log2.DebugFormat5(StringTable.DB(), currentFile.HistoryPath);
        }
    }

    /// <summary>
    /// The versions of a file beyond the plan's limits: all but the newest GetMaxVersions, and
    /// those older than GetRetentionTime. The newest version stays unless ShouldDeleteLastVersion,
    /// and a version that a kept differential version is based on stays.
    /// </summary>
    private IEnumerable<FileVersionItem> GetFileVersions(PlanHistory.File currentFile)
    {
        // The loop treats the last entry as the newest, which the index arithmetic below relies
        // on.
        List<PlanHistory.FileVersion> versions = currentFile.Versions;
        var toDelete = new List<PlanHistory.FileVersion>();
        for (int i = 0; i < versions.Count; i++)
        {
            if (i == versions.Count - 1 && !ShouldDeleteLastVersion)
                continue;
            // versions.Count - i counts this version and every later one. With 5 versions and
            // GetMaxVersions 3, indices 0 and 1 are over the limit and index 2 is not.
            // int.MaxValue, or any value of 0 or less, turns the count limit off.
            bool overCount = GetMaxVersions != int.MaxValue && GetMaxVersions > 0 && versions.Count - i > GetMaxVersions;
            // TimeSpan.MaxValue or Zero turns the age limit off. Otherwise a version whose
            // ModifyDateUTC is further back than GetRetentionTime is selected.
            bool overAge = GetRetentionTime != TimeSpan.MaxValue && GetRetentionTime != TimeSpan.Zero
                           && DateTime.UtcNow - versions[i].ModifyDateUTC > GetRetentionTime;
            if (overCount || overAge)
                toDelete.Add(versions[i]);
        }
        // A kept differential version needs its base, so its DifferentialParent is taken back out
        // of toDelete in this single pass.
        foreach (PlanHistory.FileVersion version in versions)
        {
            if (!toDelete.Contains(version) && version.IsDifferential && version.DifferentialParent is PlanHistory.FileVersion)
                toDelete.Remove((PlanHistory.FileVersion)version.DifferentialParent);
        }
        return WrapVersions(toDelete);
    }

    /// <summary>
    /// includeAll bypasses the check that the file's path belongs to the plan.
    /// </summary>
    public IEnumerable<FileVersionItem> GetVersions(PlanHistory.File currentFile, bool includeAll)
    {
        if (includeAll || settings.IsPathBelongsToPlan(currentFile.HistoryPath, true))
        {
            foreach (var result in GetFileVersions(currentFile))
                yield return result;
        }
    }

    public override IEnumerable<FileVersionItem> GetVersions()
    {
        Log2.InfoFormat3(StringTable.Dc(),
                         GetMaxVersions != int.MaxValue ? GetMaxVersions.ToString() : StringTable.DD(),
                         GetRetentionTime != TimeSpan.MaxValue ? GetRetentionTime.ToString() : StringTable.Dd());

        // Candidates are selected by GetRetentionTime only when the last version may be deleted;
        // otherwise TimeSpan.MaxValue is passed.
        int[] selectedHistories = ((DatabaseBase) context).GetDatabase().GetRetentionCandidates(ShouldDeleteLastVersion ? GetRetentionTime : TimeSpan.MaxValue);

        for (int j = 0; j < selectedHistories.Length; j++)
        {
            int fileHistoryId = selectedHistories[j];
            // Cancellation ends the whole sequence at once. Files whose record is no longer found
            // are skipped.
            if (Cancelable.Cancelled)
            {
                yield break;
            }

            PlanHistory.File historyFile = ((DatabaseBase) context).GetDatabase().GetFileById(fileHistoryId);
            if (historyFile == null)
            {
                continue;
            }

            foreach (var result in GetVersions(historyFile, false))
            {
                if (Cancelable.Cancelled)
                {
                    yield break;
                }
                yield return result;
            }
        }

        // Broken files are handled after all candidates, without cancellation checks. They go
        // through the locally-deleted rules rather than the count and age limits.
        int[] selectedBrokenHistories = ((DatabaseBase) context).GetDatabase().GetBrokenFileIds();

        for (int j = 0; j < selectedBrokenHistories.Length; j++)
        {
            int fileHistoryId = selectedBrokenHistories[j];

            PlanHistory.File historyFile = ((DatabaseBase) context).GetDatabase().GetFileById(fileHistoryId);
            if (historyFile == null)
            {
                continue;
            }

            // Clean up broken histories
            foreach (var result in GetDeletedVersions(historyFile))
                yield return result;


        }
    }
}
