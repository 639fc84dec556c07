using System;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status;
using M = Localization.Messages;

/// <summary>
/// Shows the state of the backup plans: all of them, or the one named.
/// </summary>
public class StatusCommand : CommandBase
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.StatusCommandName(), M.StatusCommandDescription());
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.StatusUsage());
        var planName = new CommandOption(M.PlanOptionName(), M.PlanOptionDescription());
        help.Add(planName);
        var showHelp = CreateHelpOption(M.StatusHelpDescription());
        help.Add(showHelp);

        help.Parse(args);
        // Unlike setup, running with no arguments is valid here: without the plan option every
        // plan is listed.
        if (showHelp.IsFound() || help.ErrorCount() > 0)
        {
            Console.Write(help.GetHelp());
            return;
        }

        bool shown = false;
        foreach (BasePlan plan in PlanRepository.GetPlans())
        {
            // Names match ignoring case, so every plan whose name differs only in case from the
            // given value is shown.
            if (planName.IsFound() && String.Compare(plan.Name, planName.Value(), true) != 0)
            {
                continue;
            }
            shown = true;
            // Status is refreshed before it is read. A null status after that prints as NeverRan,
            // with no further columns.
            plan.RefreshStatus();
            XmlStatus status = plan.Status;
            if (status == null)
            {
                Print("{0}\t{1}", plan.Name, ExecutionStatus.NeverRan);
            }
            else
            {
                // Tab-separated columns are name, mode, progress with a percent sign, last run
                // time and last file.
                Print("{0}\t{1}\t{2}%\t{3}\t{4}", plan.Name, status.Mode, status.Progress, status.LastRunTime, status.LastFile);
            }
        }

        // An unmatched name is reported only after every plan was checked; nothing else was
        // printed for it.
        if (planName.IsFound() && !shown)
        {
            ConsoleLog.Error(M.PlanNotFound(), new string[] { planName.Value() });
        }
    }
}
