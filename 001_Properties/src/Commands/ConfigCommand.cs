using System;
using M = Localization.Messages;

/// <summary>
/// Exports the plans and settings to an archive, or restores them from one.
/// </summary>
public class ConfigCommand : CommandBase
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.ConfigCommandName(), M.ConfigCommandDescription());
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.ConfigUsage());
        var export = new CommandOption(M.ExportOptionName(), M.ConfigExportDescription());
        help.Add(export);
        var import = new CommandOption(M.ImportOptionName(), M.ConfigImportDescription());
        help.Add(import);
        var showHelp = CreateHelpOption(M.ConfigHelpDescription());
        help.Add(showHelp);

        help.Parse(args);
        if (args.Length == 0 || showHelp.IsFound() || help.ErrorCount() > 0)
        {
            Console.Write(help.GetHelp());
            return;
        }

        // Only one action runs per call. When both export and import are given, export wins.
        if (export.IsFound())
        {
            var exporter = new SettingsExporter();
            // Every plan in the repository goes into the archive.
            exporter.Plans.AddRange(PlanRepository.GetPlans());
            exporter.Export(export.Value());
            Console.WriteLine(M.ConfigExported());
        }
        else if (import.IsFound())
        {
            // The archive named by the option's value is restored.
            SettingsImporter.RestoreFromArchive(import.Value());
            Console.WriteLine(M.ConfigImported());
        }
    }
}
