/*
 * Copies selected files and folders out of a cloud account's stored history into a destination
 * folder, driven by command-line options. Run builds the option set, parses the arguments, finds
 * the account by display name and opens a CloudHistoryDatabase on it. It then turns the given
 * paths into FileItem and FolderItem entries, configures a CopyTask from the remaining options,
 * and runs it only if no argument or logged errors were counted. Progress comes back through two
 * static handlers, and OrderStatus uses the static outputFileName to avoid printing the same file
 * twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Status;
using M = Localization.Messages;
using FileItem = BackupVersionList;
using FolderItem = FolderNode;
using CopyTask = RestoreTask;
using SizeFormatter = BackupConvert;

public class BackupCommand : CommandBase {
    /// <summary>
    /// Builds the top-level command entry that Program adds to its command set and later tests with
    /// IsParameter to send the remaining arguments to Run; either alias matches as well as the
    /// name.
    /// </summary>
    public static CommandOption CreateBackupOptions() {
        var result = new CommandOption(M.BackupCommandName(), M.BackupCommandDescription());

        result.Aliases().Add(M.BackupCommandAlias());
        result.Aliases().Add(M.BackupCommandShortAlias());

        return result;
    }

    /// <summary>
    /// args holds only what follows the command word. Each option object is created here, filled by
    /// help.Parse and then read with IsFound and Value.
    /// </summary>
    public static void Run(string[] args) {
        var help = new CommandSet();
        help.SetUsage(M.BackupUsage());

        var accountName = new CommandOption(M.AccountOptionName(), M.AccountOptionDescription());
        accountName.Aliases().Add(M.AccountOptionAlias());
        help.Add(accountName);

        var files = new CommandOption(M.FilesOptionName(), M.FilesOptionDescription());
        files.Aliases().Add(M.FilesOptionAlias());
        help.Add(files);

        var folders = new CommandOption(M.FoldersOptionName(), M.FoldersOptionDescription());
        folders.Aliases().Add(M.FoldersOptionAlias());
        help.Add(folders);

        var destinationPath = new CommandOption(M.DestinationOptionName(), M.DestinationOptionDescription(), M.DestinationDefault());
        destinationPath.Aliases().Add(M.DestinationOptionAlias());
        help.Add(destinationPath);

        // The current time is formatted into the option's default here. The task timestamp does
        // not come from this default: it is set separately below, and stays at DateTime.MaxValue
        // unless the option is actually given.
        var startDateTime = new CommandOption(M.TimestampOptionName(), M.TimestampOptionDescription(), String.Format(M.TimestampDefaultFormat(), DateTime.Now));
        startDateTime.Aliases().Add(M.TimestampOptionAlias());
        help.Add(startDateTime);

        var sourcePath = new CommandOption(M.SourcePathOptionName(), M.SourcePathOptionDescription());
        help.Add(sourcePath);

        // fullCopy and forceCopy take true where other options take a default string; both are
        // only ever tested with IsFound, and their value is never read.
        var fullCopy = new CommandOption(M.FullCopyOptionName(), M.FullCopyOptionDescription(), true);
        fullCopy.Aliases().Add(M.FullCopyOptionAlias());
        help.Add(fullCopy);

        var forceCopy = new CommandOption(M.ForceCopyOptionName(), M.ForceCopyOptionDescription(), true);
        forceCopy.Aliases().Add(M.ForceCopyOptionAlias());
        help.Add(forceCopy);

        var fileMask = new CommandOption(M.FileMaskOptionName(), M.FileMaskOptionDescription());
        help.Add(fileMask);

        help.Add(CreateParametersFileOption());

        var showHelp = new CommandOption(M.HelpOptionName(), M.BackupHelpDescription());
        showHelp.Aliases().Add(M.HelpAliasShort());
        showHelp.Aliases().Add(M.HelpAliasLong());
        showHelp.Aliases().Add(M.HelpAliasSlash());
        showHelp.Aliases().Add(M.HelpAliasQuestion());
        help.Add(showHelp);

        string example = M.BackupExample();
        help.Notes().Add(new HelpNote(example, M.BackupExampleDescription()));
        example = M.BackupFolderExample();
        help.Notes().Add(new HelpNote(example, M.BackupFolderExampleDescription()));

        // Parsing does not stop on bad arguments; its errors are counted in help.ErrorCount and
        // only checked just before the task executes.
        help.Parse(args);

        // With no arguments or a help alias, the help text is printed before any proxy setup or
        // account lookup.
        if (args.Length == 0 || showHelp.IsFound()) {
            Console.Write(help.GetHelp());
            return;
        }

        EngineSettings.Instance.Proxer.Run();

        BaseConnection connection = null;

        if (!accountName.IsFound()) {
            ConsoleLog.Error(M.AccountNotSpecified(), new string[0]);
            return;
        }

        // Matching ignores case and stops at the first hit, so if two accounts share a display
        // name only the earlier one in the list is used.
        foreach (BaseConnection account in EngineSettings.Instance.Accounts) {
            if (String.Compare(account.DisplayName, accountName.Value(), true) == 0) {
                connection = account;
                break;
            }
        }

        if (connection == null) {
            ConsoleLog.Error(M.AccountNotFound(), new string[] { accountName.Value() });
            return;
        }

        Print(M.UsingAccount(), new object[] { accountName.Value() });

        // The source path override is applied to a clone, and the clone is what the session opens,
        // not the entry from EngineSettings.Instance.Accounts.
        if (sourcePath.IsFound()) {
            var connectionToUse = connection.Clone();
            connectionToUse.BackupPath = sourcePath.Value();
            connection = connectionToUse;
        }

        var session = new CloudHistoryDatabase(connection, true, false);

        // Only an exception aborts here; if IsValid returns false, the message is skipped and the
        // run continues.
        try {
            if (session.Storage().IsValid()) {
                Print(M.StorageIsValid());
            }
        } catch (Exception ex) {
            ConsoleLog.Error(M.ErrorWithMessage(), new string[] { ex.Message });
            return;
        }

        var includeFiles = new List<FileItem>();

        // A path that FindFile cannot resolve is only logged as a warning, whereas an unresolved
        // folder is logged through ConsoleLog.Error. The pre-execution check reads
        // ConsoleLog.ErrorCount.
        if (files.IsFound()) {
            foreach (string path in files.Values()) {
                FileItem file = session.FindFile(path);
                if (file != null) {
                    includeFiles.Add(file);
                    Print(M.FileAdded(), new object[] { path });
                } else {
                    ConsoleLog.Warning(M.FileNotFound(), new string[] { path });
                }
            }
        }

        var includeFolders = new List<FolderItem>();

        if (folders.IsFound()) {
            foreach (string path in folders.Values()) {
                FolderItem folder = session.FindFolder(path);
                if (folder != null) {
                    includeFolders.Add(folder);
                    Print(M.FolderAdded(), new object[] { path });
                } else {
                    ConsoleLog.Error(M.FolderNotFound(), new string[] { path });
                }
            }
        }

        // If neither option was given, both lists are empty when they are handed to the task.
        var task = new CopyTask();
        task.AddFolders(includeFolders);
        task.AddFiles(includeFiles);

        // The using block disposes the task on every exit below, including the early returns on
        // bad destination, bad timestamp or counted errors.
        using (task) {
            task.AddErrorHandler(new EventHandler<ExceptionEventArgs>(OnCopyError));
            task.SetSkipUnchanged(true);

            // Both fullCopy and forceCopy turn off skipping of unchanged files, and forceCopy also
            // sets force copy. The value printed with FullCopyEnabled is !SkipUnchanged(), which
            // is true right after the call above.
            if (fullCopy.IsFound()) {
                task.SetSkipUnchanged(false);
                Print(M.FullCopyEnabled(), new object[] { !task.SkipUnchanged() });
            }

            if (forceCopy.IsFound()) {
                task.SetSkipUnchanged(false);
                task.SetForceCopy(true);
                Print(M.ForceCopyEnabled());
            }

            if (fileMask.IsFound()) {
                task.SetFileMask(fileMask.Value());
                Print(M.FileMaskApplied());
            }

            // The default destination stays in use when the option is absent or holds one of the
            // default keywords; only another value switches to an explicit path.
            task.SetUseDefaultDestination(true);

            if (destinationPath.IsFound()) {
                if (destinationPath.ValueIsOneOf(new string[] { M.DestinationDefaultKeyword(), M.DefaultKeyword() })) {
                    Print(M.UsingDefaultDestination());
                } else {
                    // The folder is created at this point, so it can exist even if the run is
                    // later aborted by a bad timestamp or the error-count check.
                    if (!DirectoryHelper.Exists(destinationPath.Value())) {
                        try {
                            Directory.CreateDirectory(destinationPath.Value());
                        } catch (Exception ex) {
                            ConsoleLog.Error(M.CannotCreateDestination(), new string[] { destinationPath.Value(), ex.Message });
                            return;
                        }
                    }

                    task.SetUseDefaultDestination(false);
                    task.SetDestination(destinationPath.Value());
                    Print(M.UsingDestination(), new object[] { destinationPath.Value() });
                }
            }

            // DateTime.MaxValue is the value used for both the absent option and the
            // latest/default keywords. Any other text goes through DateTime.TryParse with the
            // current culture's rules.
            task.SetTimestamp(DateTime.MaxValue);

            if (startDateTime.IsFound()) {
                DateTime timeStampStart;
                if (startDateTime.ValueIsOneOf(new string[] { M.LatestKeyword(), M.DefaultKeyword() })) {
                    task.SetTimestamp(DateTime.MaxValue);
                } else if (DateTime.TryParse(startDateTime.Value(), out timeStampStart)) {
                    task.SetTimestamp(timeStampStart);
                } else {
                    ConsoleLog.Error(M.InvalidTimestamp() + startDateTime.Name(), new string[0]);
                    return;
                }
            }

            // Parse errors and logged errors are added together, so one parse error plus two
            // logged errors prints 3 and stops before Execute.
            if (help.ErrorCount() > 0 || ConsoleLog.ErrorCount > 0) {
                Print(M.ArgumentErrorsFound(), new object[] { help.ErrorCount() + ConsoleLog.ErrorCount });
                return;
            }

            // The status handler is attached only after validation passes, just before Execute.
            task.StatusChanged += new EventHandler<PayloadEventArgs<PlanStatus>>(OrderStatus);
            task.Execute();

            // The summary reads task.Status() after Execute returns.
            Console.WriteLine(M.BackupCompleted());
            Print(M.BackupSize(), new object[] { SizeFormatter.Format(task.Status().DataSize) });
            Print(M.BackupSpeed(), new object[] { SizeFormatter.Format(task.Status().Speed) });
            Print(M.UploadedFiles(), new object[] { task.Status().UploadedFileCount });

            // The skipped count is printed only when it is above zero, while the failed count is
            // always printed.
            if (task.Status().ExistingFilesSkipCount > 0) {
                Print(M.SkippedFiles(), new object[] { task.Status().ExistingFilesSkipCount });
            }

            Print(M.FailedFiles(), new object[] { task.Status().FailedFileCount });
        }
    }

    /// <summary>
    /// Logs each per-item copy failure with the item name and the exception message; it is attached
    /// to the task with AddErrorHandler.
    /// </summary>
    private static void OnCopyError(object sender, ExceptionEventArgs e) {
        ConsoleLog.Error(M.CopyFailed(), new string[] { e.Item().Name(), e.Exception().Message });
    }

    /// <summary>
    /// Prints a file only while the mode is Restoring and LastFile is non-empty and differs,
    /// ignoring case, from the last one printed, so repeated status events for the same file print
    /// once.
    /// </summary>
    private static void OrderStatus(object s, PayloadEventArgs<PlanStatus> e) {
        if (e.Value.Mode == ExecutionStatus.Restoring && !String.IsNullOrEmpty(e.Value.LastFile) &&
            String.Compare(outputFileName, e.Value.LastFile, true) != 0) {
            outputFileName = e.Value.LastFile;
            Print(M.ProcessingFile(), new object[] { e.Value.LastFile });
        }
    }

    /// <summary>
    /// Static and shared by all runs in the process; it starts empty, so the first non-empty file
    /// name always differs from it and is printed.
    /// </summary>
    private static string outputFileName = String.Empty;
}
