using System;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Utils.Options;
using M = Localization.Messages;

/// <summary>
/// The proxy of the engine's connections: set its address and port, its login, or reset it (no
/// proxy). Each change is saved and applied at once.
/// </summary>
public class ProxyCommand : CommandBase
{
    public static CommandOption CreateSetOption()
    {
        return new CommandOption(M.ProxySetCommandName(), M.ProxySetCommandDescription());
    }

    public static CommandOption CreateCredentialsOption()
    {
        return new CommandOption(M.ProxyCredentialsCommandName(), M.ProxyCredentialsCommandDescription());
    }

    public static CommandOption CreateResetOption()
    {
        return new CommandOption(M.ProxyResetCommandName(), M.ProxyResetCommandDescription());
    }

    public static void Set(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.ProxySetUsage());
        var address = new CommandOption(M.AddressOptionName(), M.AddressOptionDescription());
        help.Add(address);
        var port = new CommandOption(M.PortOptionName(), M.PortOptionDescription());
        help.Add(port);
        var showHelp = CreateHelpOption(M.ProxyHelpDescription());
        help.Add(showHelp);

        help.Parse(args);
        // The address is required. Without it only help is shown, so the port alone cannot be
        // changed.
        if (args.Length == 0 || showHelp.IsFound() || help.ErrorCount() > 0 || !address.IsFound())
        {
            Console.Write(help.GetHelp());
            return;
        }

        Proxer proxy = EngineSettings.Instance.Proxer;
        if (port.IsFound())
        {
            int number;
            // Any Int32 is accepted. An unparsable port returns before anything is changed or
            // saved.
            if (!Int32.TryParse(port.Value(), out number))
            {
                ConsoleLog.Error(M.InvalidArgument(), new string[] { port.Name(), port.Value() });
                return;
            }
            // The port is set on the shared proxy settings and written by the save in SetAddress.
            proxy.Port = number;
        }
        SetAddress(address.Value());
    }

    public static void SetCredentials(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.ProxyCredentialsUsage());
        var user = new CommandOption(M.UserOptionName(), M.ProxyUserDescription());
        help.Add(user);
        var password = new CommandOption(M.PasswordOptionName(), M.PasswordOptionDescription());
        help.Add(password);
        var domain = new CommandOption(M.DomainOptionName(), M.DomainOptionDescription());
        help.Add(domain);
        var showHelp = CreateHelpOption(M.ProxyHelpDescription());
        help.Add(showHelp);

        help.Parse(args);
        if (args.Length == 0 || showHelp.IsFound() || help.ErrorCount() > 0 || !user.IsFound())
        {
            Console.Write(help.GetHelp());
            return;
        }

        Proxer proxy = EngineSettings.Instance.Proxer;
        // Setting a user always turns authentication on. A missing password or domain is stored as
        // an empty string, replacing any earlier one.
        proxy.UseAuthentication = true;
        proxy.User = user.Value();
        proxy.Password = password.IsFound() ? password.Value() : String.Empty;
        proxy.Domain = domain.IsFound() ? domain.Value() : String.Empty;
        // Saved at once; the address and port are not touched.
        proxy.Save();
        Console.WriteLine(M.SettingsSaved());
    }

    /// <summary>An empty address turns the proxy off.</summary>
    public static void SetAddress(string address)
    {
        Proxer proxy = EngineSettings.Instance.Proxer;
        proxy.Address = address;
        // Null and empty both turn the proxy off.
        proxy.UseProxy = !String.IsNullOrEmpty(address);
        // Any address given here clears the default-proxy choice, even one that turns the proxy
        // off.
        proxy.UseDefault = false;
        proxy.Save();
        Console.WriteLine(M.SettingsSaved());
    }
}
