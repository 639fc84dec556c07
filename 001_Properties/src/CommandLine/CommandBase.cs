using System;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using M = Localization.Messages;

/// <summary>
/// Shared parts of the commands: console output and the options every command lists.
/// </summary>
public class CommandBase
{
    public static void Print(string format, params object[] args)
    {
        Console.WriteLine(format, args);
    }

    /// <summary>
    /// The parameters-file option: a file whose lines are read as further arguments in its place
    /// (ArgumentReader expands it before a command runs, so commands only list it in their help).
    /// </summary>
    public static CommandOption CreateParametersFileOption()
    {
        return new CommandOption(M.ParametersFileOptionName(), M.ParametersFileOptionDescription());
    }

    /// <summary>The help option of a command, with the same aliases as the program's help.</summary>
    public static CommandOption CreateHelpOption(string description)
    {
        var showHelp = new CommandOption(M.HelpOptionName(), description, true);
        showHelp.Aliases().Add(M.HelpAliasShort());
        showHelp.Aliases().Add(M.HelpAliasLong());
        showHelp.Aliases().Add(M.HelpAliasSlash());
        showHelp.Aliases().Add(M.HelpAliasQuestion());
        return showHelp;
    }

    /// <summary>The stored account of that display name (ignoring case), or null after printing why.</summary>
    public static BaseConnection FindAccount(CommandOption accountName)
    {
        if (!accountName.IsFound())
        {
            ConsoleLog.Error(M.AccountNotSpecified(), new string[0]);
            return null;
        }
        BaseConnection account = EngineSettings.Instance.GetAccountByDisplayName(accountName.Value());
        if (account == null)
        {
            ConsoleLog.Error(M.AccountNotFound(), new string[] { accountName.Value() });
        }
        return account;
    }
}
