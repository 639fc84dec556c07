using System;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using M = Localization.Messages;

/// <summary>
/// Brings the local history of an account up to date from its storage, printing the progress.
/// </summary>
public class SyncCommand : StorageCommand
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.SyncCommandName(), M.SyncCommandDescription());
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.SyncUsage());
        var accountName = CreateAccountOption();
        help.Add(accountName);
        var showHelp = CreateHelpOption(M.SyncHelpDescription());
        help.Add(showHelp);

        // A null account ends the command with nothing more printed here.
        BaseConnection account = ParseAccount(help, args, accountName, showHelp);
        if (account == null)
        {
            return;
        }

        // Only the total and the message are printed; the percent and level arguments are ignored.
        Action<int, int, LogLevel, string> progress = (percent, total, level, message) => Print("{0}%\t{1}", total, message);
        // Progress is a static event, so the handler is removed in finally. Otherwise it stays
        // attached after the command ends, even when DownloadDB throws.
        DatabaseSync.Progress += progress;
        try
        {
            new DatabaseSync(account, String.Empty).DownloadDB();
        }
        finally
        {
            DatabaseSync.Progress -= progress;
        }
        // Reached only when DownloadDB returns without throwing.
        Console.WriteLine(M.SyncCompleted());
    }
}
