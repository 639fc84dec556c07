using System;
using TorbeRo.Backup.Engine.PlanHistory;
using L = TorbeRo.Backup.CommandLine.Properties.Resources;
using M = Localization.Messages;

/// <summary>
/// Shrinks the local history database: data of accounts no longer configured is removed and the
/// file compacted; each step is printed.
/// </summary>
public class ShrinkCommand : CommandBase
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.ShrinkCommandName(), L.ShrinkParameterDescription);
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(L.ShrinkParameterDescription);
        var showHelp = CreateHelpOption(M.ShrinkHelpDescription());
        help.Add(showHelp);

        help.Parse(args);
        if (showHelp.IsFound() || help.ErrorCount() > 0)
        {
            Console.Write(help.GetHelp());
            return;
        }

        SqliteDatabaseAccessor.BaseDatabaseUtil.ShrinkDatabase((sender, e) => Console.WriteLine(e.GetMessage()));
    }
}
