using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Client;
using M = Localization.Messages;

/// <summary>
/// Checks that every stored version of an account's files is still on the storage; each missing
/// one is reported, then the counts.
/// </summary>
public class VerifyCommand : StorageCommand
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.VerifyCommandName(), M.VerifyCommandDescription());
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.VerifyUsage());
        var accountName = CreateAccountOption();
        help.Add(accountName);
        var paths = CreatePathOption();
        help.Add(paths);
        var showHelp = CreateHelpOption(M.VerifyHelpDescription());
        help.Add(showHelp);

        BaseConnection account = ParseAccount(help, args, accountName, showHelp);
        if (account == null)
        {
            return;
        }

        int verified = 0;
        int missing = 0;
        // Every version of every collected file is checked on its own, so one file can add to both
        // counts.
        foreach (BackupVersionList file in CollectFiles(OpenStorage(account), paths))
        {
            foreach (StoredVersion version in file.GetVersions())
            {
                CloudFile stored = version.GetRootNode();
                // A version with no root node counts as missing, the same as one whose node no
                // longer exists.
                if (stored != null && stored.Exists())
                {
                    verified++;
                }
                else
                {
                    missing++;
                    // The warning names the file id and the version's modify time, converted from
                    // UTC to local time and formatted in the current culture.
                    ConsoleLog.Warning(M.VersionMissing(), new string[] { file.Id, version.ModifyDateUTC.ToLocalTime().ToString() });
                }
            }
        }
        // Both counts are printed even when they are zero.
        Print("{0}\t{1}", M.VerifiedVersions(), verified);
        Print("{0}\t{1}", M.MissingVersions(), missing);
    }
}
