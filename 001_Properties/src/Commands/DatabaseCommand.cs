using System;
using TorbeRo.Backup.Engine.PlanHistory;
using L = TorbeRo.Backup.CommandLine.Properties.Resources;
using M = Localization.Messages;

/// <summary>
/// Upkeep of the local history database: the folder consistency check and the history retention.
/// </summary>
public class DatabaseCommand : CommandBase
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.DatabaseCommandName(), L.DatabaseSectionDescription);
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(L.DatabaseCommandsHelp);
        var check = new CommandOption(M.CheckOptionName(), M.DatabaseCheckDescription(), true);
        help.Add(check);
        var retention = new CommandOption(M.RetentionOptionName(), M.DatabaseRetentionDescription(), true);
        help.Add(retention);
        var showHelp = CreateHelpOption(M.DatabaseHelpDescription());
        help.Add(showHelp);

        help.Parse(args);
        // Without arguments only the help is printed, so neither upkeep task runs by default.
        if (args.Length == 0 || showHelp.IsFound() || help.ErrorCount() > 0)
        {
            Console.Write(help.GetHelp());
            return;
        }

        // Check and retention are independent. Both may be given, and the check then runs first.
        if (check.IsFound())
        {
            SqliteDatabaseAccessor.BaseDatabaseUtil.CheckFolderConsistency();
            Console.WriteLine(M.DatabaseChecked());
        }
        if (retention.IsFound())
        {
            SqliteDatabaseAccessor.BaseDatabaseUtil.ApplyRetentionPolicy();
            Console.WriteLine(M.DatabaseRetentionApplied());
        }
    }
}
