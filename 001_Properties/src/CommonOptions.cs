/*
 * Builds the top-level help option, with four aliases, that Program adds last to its command set
 * and compares against the first argument.
 */
using M = Localization.Messages;

public static class CommonOptions
{
    public static CommandOption CreateDefaultOptions() 
    {
        var p = new CommandOption(M.HelpOptionName(), M.GeneralHelpDescription());

        p.Aliases().Add(M.HelpAliasShort());
        p.Aliases().Add(M.HelpAliasLong());
        p.Aliases().Add(M.HelpAliasSlash());
        p.Aliases().Add(M.HelpAliasQuestion());

        return p;
    }
}
