using System;
using M = Localization.Messages;

/// <summary>
/// Moves the settings, logs and history between the folder shared by all users and the current
/// user's own folder.
/// </summary>
public class SetupCommand : CommandBase
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.SetupCommandName(), M.SetupCommandDescription());
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.SetupUsage());
        var common = new CommandOption(M.CommonOptionName(), M.SetupCommonDescription(), true);
        help.Add(common);
        var user = new CommandOption(M.UserOptionName(), M.SetupUserDescription(), true);
        help.Add(user);
        var showHelp = CreateHelpOption(M.SetupHelpDescription());
        help.Add(showHelp);

        help.Parse(args);
        // Exactly one of the two flags must be given. Both or neither shows help, because the mode
        // passed to SwitchUserMode is only whether the common flag was found. Empty args show help
        // too.
        if (args.Length == 0 || showHelp.IsFound() || help.ErrorCount() > 0 || common.IsFound() == user.IsFound())
        {
            Console.Write(help.GetHelp());
            return;
        }

        // The two outcomes of SwitchUserMode get different messages; nothing else happens here on
        // either.
        if (new SettingsMigrator().SwitchUserMode(common.IsFound()))
        {
            Console.WriteLine(M.SetupSwitched());
        }
        else
        {
            Console.WriteLine(M.SetupUnchanged());
        }
    }
}
