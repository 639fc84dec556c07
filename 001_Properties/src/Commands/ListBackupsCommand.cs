using TorbeRo.Backup.Engine.Cloud.Connection;
using M = Localization.Messages;

/// <summary>
/// Lists the files an account holds, with the date and size of each stored version.
/// </summary>
public class ListBackupsCommand : StorageCommand
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.ListBackupsCommandName(), M.ListBackupsCommandDescription());
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.ListBackupsUsage());
        var accountName = CreateAccountOption();
        help.Add(accountName);
        var paths = CreatePathOption();
        help.Add(paths);
        var showHelp = CreateHelpOption(M.ListBackupsHelpDescription());
        help.Add(showHelp);

        // A null account means parsing stopped the command, and nothing is listed.
        BaseConnection account = ParseAccount(help, args, accountName, showHelp);
        if (account == null)
        {
            return;
        }

        foreach (BackupVersionList file in CollectFiles(OpenStorage(account), paths))
        {
            Print("{0}", file.Id);
            foreach (StoredVersion version in file.GetVersions())
            {
                // Each version line shows the stored UTC time converted to local time, and the
                // compressed size rather than the original one.
                Print("\t{0}\t{1}", version.ModifyDateUTC.ToLocalTime(), version.CompressedSize);
            }
        }
    }
}
