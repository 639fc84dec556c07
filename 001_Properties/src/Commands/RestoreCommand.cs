using System;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using M = Localization.Messages;

/// <summary>
/// Restores files and folders of an account by the local paths they were backed up from: to
/// their original place, or into a destination folder; the versions of a point in time, or the
/// latest ones. Existing files are kept unless overwriting is asked for.
/// </summary>
public class RestoreCommand : StorageCommand
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.RestoreCommandName(), M.RestoreCommandDescription());
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.RestoreUsage());
        var accountName = CreateAccountOption();
        help.Add(accountName);
        var paths = CreatePathOption();
        help.Add(paths);
        var destination = new CommandOption(M.DestinationOptionName(), M.DestinationOptionDescription());
        destination.Aliases().Add(M.DestinationOptionAlias());
        help.Add(destination);
        var timestamp = new CommandOption(M.TimestampOptionName(), M.TimestampOptionDescription());
        timestamp.Aliases().Add(M.TimestampOptionAlias());
        help.Add(timestamp);
        var overwrite = new CommandOption(M.OverwriteOptionName(), M.OverwriteOptionDescription(), true);
        help.Add(overwrite);
        var password = new CommandOption(M.PasswordOptionName(), M.PasswordOptionDescription());
        help.Add(password);
        var showHelp = CreateHelpOption(M.RestoreHelpDescription());
        help.Add(showHelp);

        BaseConnection account = ParseAccount(help, args, accountName, showHelp);
        if (account == null)
        {
            return;
        }
        // Paths are required. The account check runs first, so its errors come before this one.
        if (!paths.IsFound())
        {
            ConsoleLog.Error(M.PathNotSpecified(), new string[0]);
            return;
        }

        // Proxer.Run is called before the storage is opened for the scan.
        EngineSettings.Instance.Proxer.Run();

        // The task is disposed after the counts are printed, and also when a bad timestamp returns
        // early.
        using (var task = new RestoreTask())
        {
            var request = new ScanRequest(OpenStorage(account));
            request.Paths().AddRange(paths.Values());
            task.RestorePlan(request);

            // Without a destination, files return to the paths they were backed up from.
            task.UseOriginalPaths = !destination.IsFound();
            if (destination.IsFound())
            {
                task.DestinationPath = destination.Value();
            }
            // Existing files are skipped unless overwrite is given, and skips are counted
            // separately below.
            task.SkipExisting = !overwrite.IsFound();
            if (password.IsFound())
            {
                task.DecryptionPassword = password.Value();
            }
            // The latest and default keywords leave PointInTime unset, which means the newest
            // versions. Other values are parsed with the current culture, and a bad one stops the
            // command before anything is restored.
            if (timestamp.IsFound() && !timestamp.ValueIsOneOf(new string[] { M.LatestKeyword(), M.DefaultKeyword() }))
            {
                DateTime pointInTime;
                if (!DateTime.TryParse(timestamp.Value(), out pointInTime))
                {
                    ConsoleLog.Error(M.InvalidTimestamp(), new string[] { timestamp.Value() });
                    return;
                }
                task.PointInTime = pointInTime;
            }

            // Each failed file is reported with its message and error.
            task.FileError += (sender, e) => ConsoleLog.Error(M.CopyFailed(), new string[] { e.Message, e.Error.Message });
            task.Run();

            // Restored files are read from the upload counter of the plan status.
            Print("{0}\t{1}", M.RestoredFiles(), task.PlanStatus.UploadedFileCount);
            Print("{0}\t{1}", M.SkippedFiles(), task.PlanStatus.ExistingFilesSkipCount);
            Print("{0}\t{1}", M.FailedFiles(), task.PlanStatus.FailedFileCount);
        }
    }
}
