using System;
using TorbeRo.Backup.Engine.Plan;
using M = Localization.Messages;

/// <summary>
/// Lists the backup plans, or asks the scheduler to start or stop one.
/// </summary>
public class PlanCommand : CommandBase
{
    public static CommandOption CreateOption()
    {
        return new CommandOption(M.PlanCommandName(), M.PlanCommandDescription());
    }

    public static void Run(string[] args)
    {
        var help = new CommandSet();
        help.SetUsage(M.PlanUsage());
        var list = new CommandOption(M.ListOptionName(), M.PlanListDescription(), true);
        help.Add(list);
        var start = new CommandOption(M.StartOptionName(), M.PlanStartDescription(), true);
        help.Add(start);
        var stop = new CommandOption(M.StopOptionName(), M.PlanStopDescription(), true);
        help.Add(stop);
        var forceFull = new CommandOption(M.ForceFullOptionName(), M.ForceFullOptionDescription(), true);
        help.Add(forceFull);
        var planName = new CommandOption(M.PlanOptionName(), M.PlanOptionDescription());
        help.Add(planName);
        var showHelp = CreateHelpOption(M.PlanHelpDescription());
        help.Add(showHelp);

        help.Parse(args);
        if (args.Length == 0 || showHelp.IsFound() || help.ErrorCount() > 0)
        {
            Console.Write(help.GetHelp());
            return;
        }

        // Listing takes precedence: the other options are ignored and no plan name is needed.
        if (list.IsFound())
        {
            foreach (BasePlan each in PlanRepository.GetPlans())
            {
                // Columns are plan name, ID and plan type name.
                Print("{0}\t{1}\t{2}", each.Name, each.ID, each.GetType().Name);
            }
            return;
        }

        // Start and stop both need a plan. An unknown name is reported together with the name
        // given.
        if (!planName.IsFound())
        {
            ConsoleLog.Error(M.PlanNotSpecified(), new string[0]);
            return;
        }
        BasePlan plan = PlanRepository.FindPlanByName(planName.Value());
        if (plan == null)
        {
            ConsoleLog.Error(M.PlanNotFound(), new string[] { planName.Value() });
            return;
        }

        // Start wins when both start and stop are given. With neither, the found plan is left as
        // is and nothing is printed.
        if (start.IsFound())
        {
            // Force-full only has an effect together with start.
            plan.Start(forceFull.IsFound(), false);
            Print(M.PlanStartRequested(), plan.Name);
        }
        else if (stop.IsFound())
        {
            plan.Stop();
            Print(M.PlanStopRequested(), plan.Name);
        }
    }
}
