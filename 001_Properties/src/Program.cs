/*
 * Entry point of the command-line tool. It initializes the engine, reads the real argument list
 * and copies logging settings from EngineSettings. It then registers an event sink, validates the
 * arguments and builds a CommandSet with one option per top-level command. The first argument
 * picks the command, and the remaining arguments are passed to that command's handler. The process
 * returns 1 on failed validation or any escaping exception, and otherwise 0, except for the
 * default-configuration command, whose own result is returned.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine;
using TorbeRo.Base;
using L = TorbeRo.Backup.CommandLine.Properties.Resources;
using M = Localization.Messages;
using EventHub = ServiceEventHub;
using EventSink = WindowsServerClient;

internal class Program {
    /// <summary>
    /// exitCode is never changed, so every dispatched command except default configuration ends in
    /// 0 unless it throws.
    /// </summary>
    private static int Main(string[] args) {
        var exitCode = 0;

        try {
            // Runs before anything here reads EngineSettings or writes through the logging
            // classes.
            Bootstrapper.Initialize();

            try {
                // ArgumentReader.Read replaces args. If it throws, two warnings are printed and
                // the args passed to Main are kept.
                args = ArgumentReader.Read();
            } catch (Exception ex) {
                ConsoleLog.Warning(M.InvalidArgument(), new string[] { ex.Message });
                ConsoleLog.Warning(M.CommandLineWas(), new string[] { System.Environment.CommandLine });
            }

            // Logging settings are copied before the first Diagnostics2 call so that the startup
            // trace uses them.
            TordaFenLogger.InMemoryEventListSize = EngineSettings.Instance.LogInMemoryEventListSize;
            TordaFenLogger.LogFileName = EngineSettings.Instance.LogFileName;
            TordaFenLogger.LoggingLevel = EngineSettings.Instance.LoggingLevel;

            EngineSettings.UIInitWaitNoMoreRequired();

            Diagnostics2.Info(M.StartupTrace(), new object[0]);
            Diagnostics2.Debug(M.StartupMessage());

            EventHub.Register(new EventSink(M.SupportContact()));

            // The arguments are joined with no separator, and the quiet marker found anywhere in
            // that text suppresses the start banner.
            var commandLineArgument = String.Concat(args);

            if (!commandLineArgument.Contains(M.QuietCommandMarker())) {
                Console.WriteLine(L.strCommandLineStarted, EngineSettings.ProductName);
            }

            string executionType;
            bool usePreviousVersion;
            
            // On failure the reporter is given executionType and the arguments, and the process
            // exits with 1 before any command is built.
            if (!ArgumentParser.Validate(out executionType, out usePreviousVersion)) {
                ArgumentErrorReporter.Report(executionType, args);
                return 1;
            }

            var commandsHelp = new CommandSet();
            commandsHelp.SetUsage(String.Format(L.strCommandsHelp, EngineSettings.ProductName));

            var statusCommandHelp = StatusCommand.CreateOption();
            commandsHelp.Add(statusCommandHelp);

            var restoreCommandHelp = RestoreCommand.CreateOption();
            commandsHelp.Add(restoreCommandHelp);

            var deleteCommandHelp = DeleteCommand.CreateOption();
            commandsHelp.Add(deleteCommandHelp);

            var listBackupsCommandHelp = ListBackupsCommand.CreateOption();
            commandsHelp.Add(listBackupsCommandHelp);

            var verifyCommandHelp = VerifyCommand.CreateOption();
            commandsHelp.Add(verifyCommandHelp);

            var backupCommandHelp = BackupCommand.CreateBackupOptions();
            commandsHelp.Add(backupCommandHelp);

            var shrinkCommandHelp = ShrinkCommand.CreateOption();
            commandsHelp.Add(shrinkCommandHelp);

            var databaseCommandHelp = DatabaseCommand.CreateOption();
            commandsHelp.Add(databaseCommandHelp);

            var planCommandHelp = PlanCommand.CreateOption();
            commandsHelp.Add(planCommandHelp);

            var defaultConfigurationHelp = SettingsCommand.CreateDefaultOption();
            commandsHelp.Add(defaultConfigurationHelp);

            var setupCommandHelp = SetupCommand.CreateOption();
            commandsHelp.Add(setupCommandHelp);

            var accountCommandHelp = AccountCommand.CreateOption();
            commandsHelp.Add(accountCommandHelp);

            var syncCommandHelp = SyncCommand.CreateOption();
            commandsHelp.Add(syncCommandHelp);

            var logCommandHelp = LogCommand.CreateOption();
            commandsHelp.Add(logCommandHelp);

            var serviceCommandHelp = ServiceCommand.CreateOption();
            commandsHelp.Add(serviceCommandHelp);

            // The proxy options are always created because the dispatch chain compares against
            // them. They are only added to the set when proxies are supported, so otherwise a
            // proxy command word fails the Contains check and is reported as unexpected.
            var proxySetHelp = ProxyCommand.CreateSetOption();
            var proxyCredentialsHelp = ProxyCommand.CreateCredentialsOption();
            var proxyResetHelp = ProxyCommand.CreateResetOption();

            if (RuntimeMode.IsProxySupported()) {
                commandsHelp.Add(proxySetHelp);
                commandsHelp.Add(proxyCredentialsHelp);
                commandsHelp.Add(proxyResetHelp);
            }

            var configCommandHelp = ConfigCommand.CreateOption();
            commandsHelp.Add(configCommandHelp);

            var updateCommandHelp = UpdateCommand.CreateOption();
            commandsHelp.Add(updateCommandHelp);

            var commonSettingsHelp = SettingsCommand.CreateCommonOption();

            if (RuntimeMode.IsSettingsSupported()) {
                commandsHelp.Add(commonSettingsHelp);
            }

            var helpParameter = CommonOptions.CreateDefaultOptions();
            commandsHelp.Add(helpParameter);

            commandsHelp.Add(false);

            // The help check compares the matched option by reference with helpParameter, so only
            // a help alias, or no arguments at all, prints the command list.
            if (args.Length == 0 ||
                (commandsHelp.Contains(args[0]) && commandsHelp.GetParameter(args[0]) == helpParameter)) {
                Console.WriteLine(commandsHelp.GetHelp());
                return 0;
            }

            // An unknown first argument prints a message yet still returns 0.
            if (!commandsHelp.Contains(args[0])) {
                Console.WriteLine(L.strUnexpectedArgument, args[0]);
                return 0;
            }

            // The command word is removed so each handler sees only its own options.
            var restOfArgs = new List<string>(args);
            restOfArgs.RemoveAt(0);

            // Default configuration is handled before the chain because it is the only command
            // whose return value becomes the exit code.
            if (defaultConfigurationHelp.IsParameter(args[0])) {
                return SettingsCommand.ApplyConfiguration(true, restOfArgs.ToArray());
            }

            if (statusCommandHelp.IsParameter(args[0])) {
                StatusCommand.Run(restOfArgs.ToArray());
            } else if (restoreCommandHelp.IsParameter(args[0])) {
                RestoreCommand.Run(restOfArgs.ToArray());
            } else if (deleteCommandHelp.IsParameter(args[0])) {
                DeleteCommand.Run(restOfArgs.ToArray());
            } else if (listBackupsCommandHelp.IsParameter(args[0])) {
                ListBackupsCommand.Run(restOfArgs.ToArray());
            } else if (verifyCommandHelp.IsParameter(args[0])) {
                VerifyCommand.Run(restOfArgs.ToArray());
            } else if (backupCommandHelp.IsParameter(args[0])) {
                BackupCommand.Run(restOfArgs.ToArray());
            } else if (accountCommandHelp.IsParameter(args[0])) {
                AccountCommand.Run(restOfArgs.ToArray());
            } else if (syncCommandHelp.IsParameter(args[0])) {
                SyncCommand.Run(restOfArgs.ToArray());
            } else if (logCommandHelp.IsParameter(args[0])) {
                LogCommand.Run(restOfArgs.ToArray());
            } else if (serviceCommandHelp.IsParameter(args[0])) {
                ServiceCommand.Run(restOfArgs.ToArray());
            } else if (databaseCommandHelp.IsParameter(args[0])) {
                DatabaseCommand.Run(restOfArgs.ToArray());
            } else if (planCommandHelp.IsParameter(args[0])) {
                PlanCommand.Run(restOfArgs.ToArray());
            } else if (shrinkCommandHelp.IsParameter(args[0])) {
                ShrinkCommand.Run(restOfArgs.ToArray());
            } else if (setupCommandHelp.IsParameter(args[0])) {
                SetupCommand.Run(restOfArgs.ToArray());
            } else if (RuntimeMode.IsProxySupported() && proxySetHelp.IsParameter(args[0])) {
                ProxyCommand.Set(restOfArgs.ToArray());
            } else if (RuntimeMode.IsProxySupported() && proxyCredentialsHelp.IsParameter(args[0])) {
                ProxyCommand.SetCredentials(restOfArgs.ToArray());
            } else if (RuntimeMode.IsProxySupported() && proxyResetHelp.IsParameter(args[0])) {
                // Proxy reset takes no further arguments and clears the address with an empty
                // string.
                ProxyCommand.SetAddress(String.Empty);
            } else if (updateCommandHelp.IsParameter(args[0])) {
                UpdateCommand.Run(restOfArgs.ToArray());
            } else if (configCommandHelp.IsParameter(args[0])) {
                ConfigCommand.Run(restOfArgs.ToArray());
            } else if (commonSettingsHelp.IsParameter(args[0])) {
                SettingsCommand.ConfigureNotifications(restOfArgs.ToArray());
            }
        } catch (Exception ex) {
            // Any exception from startup or a command is logged with its details, a short message
            // is printed, and the process exits with 1.
            Diagnostics2.Error(M.UnhandledError(), ex);
            Console.WriteLine(M.ErrorWithDetails(), ex.Message);
            return 1;
        }

        return exitCode;
    }
}
