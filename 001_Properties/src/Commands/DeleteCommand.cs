using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Client;
using M = Localization.Messages;

/// <summary>
/// Deletes from an account's storage every stored version of the files and folders given.
/// </summary>
public class DeleteCommand : StorageCommand
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.DeleteCommandName(), M.DeleteCommandDescription());
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.DeleteUsage());
        var accountName = CreateAccountOption();
        help.Add(accountName);
        var paths = CreatePathOption();
        help.Add(paths);
        var showHelp = CreateHelpOption(M.DeleteHelpDescription());
        help.Add(showHelp);

        BaseConnection account = ParseAccount(help, args, accountName, showHelp);
        if (account == null)
        {
            return;
        }
        // Without a path the whole account would go, so a path is required here.
        if (!paths.IsFound())
        {
            ConsoleLog.Error(M.PathNotSpecified(), new string[0]);
            return;
        }

        int deleted = 0;
        foreach (BackupVersionList file in CollectFiles(OpenStorage(account), paths))
        {
            foreach (StoredVersion version in file.GetVersions())
            {
                CloudFile stored = version.GetRootNode();
                if (stored != null)
                {
                    stored.Deleted();
                    deleted++;
                }
            }
        }
        Print("{0}\t{1}", M.DeletedVersions(), deleted);
    }
}
