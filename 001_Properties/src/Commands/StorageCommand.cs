using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using M = Localization.Messages;

/// <summary>
/// Shared part of the commands that read what an account holds (list, verify, delete, restore):
/// the account and path options, and the stored files under a path. These commands read the
/// storage's own listing, not the local history database.
/// </summary>
public class StorageCommand : CommandBase
{
    protected static CommandOption CreateAccountOption()
    {
        var accountName = new CommandOption(M.AccountOptionName(), M.AccountOptionDescription());
        accountName.Aliases().Add(M.AccountOptionAlias());
        return accountName;
    }

    protected static CommandOption CreatePathOption()
    {
        return new CommandOption(M.PathOptionName(), M.StoragePathOptionDescription());
    }

    /// <summary>
    /// Parses args into help; the account the account option names, or null after printing the
    /// help (no arguments, help asked for, or an error in them) or why there is no account.
    /// </summary>
    protected static BaseConnection ParseAccount(CommandSet help, string[] args, CommandOption accountName, CommandOption showHelp)
    {
        help.Parse(args);
        if (args.Length == 0 || showHelp.IsFound() || help.ErrorCount() > 0)
        {
            Console.Write(help.GetHelp());
            return null;
        }
        return FindAccount(accountName);
    }

    protected static CloudHistoryDatabase OpenStorage(BaseConnection account)
    {
        return new CloudHistoryDatabase(account, false, false);
    }

    /// <summary>
    /// The stored item of a local path (a file or a folder as it was backed up), or null after an
    /// error is printed.
    /// </summary>
    protected static BackupItem FindItem(CloudHistoryDatabase storage, string localPath)
    {
        BackupItem item = storage.FindItemByPath(HistoryPathHelper.GetHistoryPathFromLocal(localPath, null, null));
        if (item == null)
        {
            ConsoleLog.Error(M.FileNotFound(), new string[] { localPath });
        }
        return item;
    }

    /// <summary>Every stored file under the paths given, or under the account's root when none is.</summary>
    protected static List<BackupVersionList> CollectFiles(CloudHistoryDatabase storage, CommandOption paths)
    {
        var files = new List<BackupVersionList>();
        if (!paths.IsFound())
        {
            files.AddRange(storage.RootFolder().GetAllFiles());
            return files;
        }
        foreach (string path in paths.Values())
        {
            BackupItem item = FindItem(storage, path);
            if (item is FolderNode)
            {
                files.AddRange(((FolderNode)item).GetAllFiles());
            }
            else if (item is BackupVersionList)
            {
                files.Add((BackupVersionList)item);
            }
        }
        return files;
    }
}
