using System;
using TorbeRo.Backup.Engine;
using TorbeRo.Base;
using M = Localization.Messages;

/// <summary>
/// Engine settings from the command line: the defaults (retention of new plans, transfers, log
/// level) and the SMTP settings of the e-mail reports.
/// </summary>
public class SettingsCommand : CommandBase
{
    public static CommandOption CreateDefaultOption()
    {
        return new CommandOption(M.DefaultConfigCommandName(), M.DefaultConfigCommandDescription());
    }

    public static CommandOption CreateCommonOption()
    {
        return new CommandOption(M.NotificationCommandName(), M.NotificationCommandDescription());
    }

    /// <summary>
    /// Sets the defaults given and, with save, writes the settings. Returns the exit code: 0 when
    /// applied (or help shown), 1 when an argument was refused.
    /// </summary>
    public static int ApplyConfiguration(bool save, string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.DefaultConfigUsage());
        var versions = new CommandOption(M.VersionsOptionName(), M.VersionsOptionDescription());
        help.Add(versions);
        var days = new CommandOption(M.DaysOptionName(), M.DaysOptionDescription());
        help.Add(days);
        var deleteLast = new CommandOption(M.DeleteLastVersionOptionName(), M.DeleteLastVersionOptionDescription(), true);
        help.Add(deleteLast);
        var threads = new CommandOption(M.ThreadsOptionName(), M.ThreadsOptionDescription());
        help.Add(threads);
        var logLevel = new CommandOption(M.LogLevelOptionName(), M.LogLevelOptionDescription());
        help.Add(logLevel);
        var showHelp = CreateHelpOption(M.DefaultConfigHelpDescription());
        help.Add(showHelp);

        help.Parse(args);
        // No arguments or the help option print help and count as success.
        if (args.Length == 0 || showHelp.IsFound())
        {
            Console.Write(help.GetHelp());
            return 0;
        }
        // A parse error returns 1 without printing help.
        if (help.ErrorCount() > 0)
        {
            return 1;
        }

        EngineSettings settings = EngineSettings.Instance;
        int number;
        LoggingLevel level;
        // Each value is checked as it is applied. A refused value returns 1 before saving, but
        // values applied before it stay changed in memory.
        if (versions.IsFound())
        {
            // At least one version must be kept.
            if (!Int32.TryParse(versions.Value(), out number) || number < 1)
            {
                return Refuse(versions);
            }
            settings.DefaultRetentionNumberOfVersions = number;
        }
        if (days.IsFound())
        {
            // Negative days are refused and 0 is allowed. For example, 30 gives
            // TimeSpan.FromDays(30).
            if (!Int32.TryParse(days.Value(), out number) || number < 0)
            {
                return Refuse(days);
            }
            // 0 days keeps versions for any time.
            settings.DefaultRetentionTime = number == 0 ? TimeSpan.MaxValue : TimeSpan.FromDays(number);
        }
        // This flag can only turn deletion of the last version on.
        if (deleteLast.IsFound())
        {
            settings.DefaultRetentionDeleteLastVersion = true;
        }
        if (threads.IsFound())
        {
            // At least one transfer is required; there is no upper bound here.
            if (!Int32.TryParse(threads.Value(), out number) || number < 1)
            {
                return Refuse(threads);
            }
            settings.MaximumSimultaneousTransfers = number;
        }
        if (logLevel.IsFound())
        {
            // Names match without case. Enum.TryParse also accepts numeric strings, including
            // numbers that name no level.
            if (!Enum.TryParse(logLevel.Value(), true, out level))
            {
                return Refuse(logLevel);
            }
            settings.LoggingLevel = level;
        }

        // Without save the values change only in memory, yet the saved message is still printed.
        if (save)
        {
            EngineSettings.Save();
        }
        Console.WriteLine(M.SettingsSaved());
        return 0;
    }

    /// <summary>
    /// Returns 1 so callers can pass it on as the exit code.
    /// </summary>
    private static int Refuse(CommandOption option)
    {
        ConsoleLog.Error(M.InvalidArgument(), new string[] { option.Name(), option.Value() });
        return 1;
    }

    /// <summary>
    /// Sets the SMTP server, sender, recipient and login of the e-mail reports and saves them.
    /// </summary>
    public static void ConfigureNotifications(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.NotificationUsage());
        var server = new CommandOption(M.ServerOptionName(), M.ServerOptionDescription());
        help.Add(server);
        var port = new CommandOption(M.PortOptionName(), M.PortOptionDescription());
        help.Add(port);
        var from = new CommandOption(M.FromOptionName(), M.FromOptionDescription());
        help.Add(from);
        var to = new CommandOption(M.EmailOptionName(), M.EmailOptionDescription());
        help.Add(to);
        var user = new CommandOption(M.UserOptionName(), M.SmtpUserOptionDescription());
        help.Add(user);
        var password = new CommandOption(M.PasswordOptionName(), M.PasswordOptionDescription());
        help.Add(password);
        var ssl = new CommandOption(M.SslOptionName(), M.SslOptionDescription(), true);
        help.Add(ssl);
        var showHelp = CreateHelpOption(M.NotificationHelpDescription());
        help.Add(showHelp);

        help.Parse(args);
        if (args.Length == 0 || showHelp.IsFound() || help.ErrorCount() > 0)
        {
            Console.Write(help.GetHelp());
            return;
        }

        GlobalNotificationSettings notification = EngineSettings.Instance.NotificationSettings;
        // The port is parsed first, so a bad port leaves every notification setting unchanged.
        if (port.IsFound())
        {
            int number;
            if (!Int32.TryParse(port.Value(), out number))
            {
                Refuse(port);
                return;
            }
            notification.Port = number;
        }
        if (server.IsFound())
        {
            // Giving a server also turns on use of the SMTP server.
            notification.Server = server.Value();
            notification.UseSMTPServer = true;
        }
        if (from.IsFound())
        {
            notification.EmailFrom = from.Value();
        }
        if (to.IsFound())
        {
            notification.Email = to.Value();
        }
        if (user.IsFound())
        {
            // Giving a user turns authentication on; nothing here turns it off.
            notification.SMTPRequiresAuthentication = true;
            notification.SMTPUser = user.Value();
        }
        if (password.IsFound())
        {
            notification.SMTPPassword = password.Value();
        }
        if (ssl.IsFound())
        {
            // SSL can only be turned on from here.
            notification.UseSSL = true;
        }
        // Always saved once the arguments are accepted, unlike ApplyConfiguration, which saves
        // only when asked.
        EngineSettings.Save();
        Console.WriteLine(M.SettingsSaved());
    }
}
