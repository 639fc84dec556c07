using System;
using L = TorbeRo.Backup.CommandLine.Properties.Resources;
using M = Localization.Messages;

/// <summary>
/// Sends the diagnostic log (the log files zipped, with the contact details given) to support.
/// </summary>
public class LogCommand : CommandBase
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.LogCommandName(), M.LogCommandDescription());
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.LogUsage());
        var email = new CommandOption(M.EmailOptionName(), M.EmailOptionDescription());
        help.Add(email);
        var name = new CommandOption(M.NameOptionName(), M.NameOptionDescription());
        help.Add(name);
        var company = new CommandOption(M.CompanyOptionName(), M.CompanyOptionDescription());
        help.Add(company);
        var showHelp = CreateHelpOption(M.LogHelpDescription());
        help.Add(showHelp);

        help.Parse(args);
        // Unlike most commands, no arguments does not print help. It falls through to the e-mail
        // check below.
        if (showHelp.IsFound() || help.ErrorCount() > 0)
        {
            Console.Write(help.GetHelp());
            return;
        }
        // The e-mail is the only required option; name and company may be left out.
        if (!email.IsFound())
        {
            Console.WriteLine(L.strUser_email_is_not_specified);
            return;
        }

        var submitter = new ReportSubmitter();
        submitter.Email = email.Value();
        submitter.Name = name.Value();
        submitter.Company = company.Value();
        // The log files are always attached.
        submitter.IncludeLogFile = true;
        submitter.Submit();
        // Success is printed once Submit returns.
        Console.WriteLine(L.strDiagnostic_log_is_successfully_sent);
    }
}
