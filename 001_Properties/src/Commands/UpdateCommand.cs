using System;
using System.IO;
using TorbeRo.Backup.Engine.Utils.AutoUpdate;
using M = Localization.Messages;

/// <summary>
/// The update request: shows the pending one, places one for an installer file, or withdraws it.
/// The console watches the request file and offers the update.
/// </summary>
public class UpdateCommand : CommandBase
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.UpdateCommandName(), M.UpdateCommandDescription());
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.UpdateUsage());
        var file = new CommandOption(M.FileOptionName(), M.UpdateFileDescription());
        help.Add(file);
        var cancel = new CommandOption(M.CancelOptionName(), M.UpdateCancelDescription(), true);
        help.Add(cancel);
        var showHelp = CreateHelpOption(M.UpdateHelpDescription());
        help.Add(showHelp);

        help.Parse(args);
        // With neither cancel nor file given, the pending request is shown instead.
        if (showHelp.IsFound() || help.ErrorCount() > 0)
        {
            Console.Write(help.GetHelp());
            return;
        }

        // Cancel wins over the file option when both are given.
        if (cancel.IsFound())
        {
            UpdateFlagStore.Delete();
            Console.WriteLine(M.UpdateCancelled());
        }
        else if (file.IsFound())
        {
            // Only the installer file name is set; every other field of the flag keeps the value
            // UpdateFlag starts with.
            var flag = new UpdateFlag();
            flag.CurrentConsoleFileName = file.Value();
            UpdateFlagStore.Save(flag);
            Console.WriteLine(M.UpdateRequested());
        }
        else
        {
            // Load runs only when the flag file exists, so no request reads as none pending. A
            // null result from Load is shown the same way.
            UpdateFlag pending = File.Exists(UpdateFlagStore.GetFlagPath()) ? UpdateFlagStore.Load() : null;
            if (pending == null)
            {
                Console.WriteLine(M.NoUpdatePending());
            }
            else
            {
                // The pending request prints as file name and message text, tab-separated.
                Print("{0}\t{1}", pending.CurrentConsoleFileName, pending.MessageText);
            }
        }
    }
}
