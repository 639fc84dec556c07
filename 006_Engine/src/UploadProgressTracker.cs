/*
 * A BackupJob2 that records no history. When a BackupFileItem finishes uploading, it counts the
 * item in the plan status, queues it against the job's backup set and deletes the file at the
 * item's RemotePath. Other items pass straight to the base handler.
 */
using System;
using System.IO;
using TorbeRo.Backup.Engine.Status;
using Obfuscated.Strings;

public class UploadProgressTracker : BackupJob2
{
    public UploadProgressTracker(Guid planId, DatabaseUtil databaseUtil, PlanStatus status)
        : base(planId, databaseUtil, status)
    {
        IsWaiting = false;
        recordHistory = false;
    }

    protected override void OnFileUploaded(object sender, ItemEventArgs e)
    {
        if (e.Item is BackupFileItem)
        {
            var fileItem = (BackupFileItem)e.Item;
            planStatus.UploadedDatabaseCount++;
            planStatus.UploadedFileSize += fileItem.Size;
            fileItem.QueueUpload(backupSet, false);

            try
            {
                Log2.InfoFormat4(AppStrings.StringTable.Bs(), e.Item.RemotePath);
                // File.Delete does not throw when the file is absent; any other failure is logged
                // and swallowed, so the upload still counts.
                File.Delete(e.Item.RemotePath);
            }
            catch (Exception ex)
            {
                Log2.Error2(string.Format(AppStrings.StringTable.BT(), e.Item.RemotePath), ex);
            }

            // Marked handled before the base handler runs, and the base handler is still called
            // for every item.
            e.IsHandled = true;
        }

        base.OnFileUploaded(sender, e);
    }
}
