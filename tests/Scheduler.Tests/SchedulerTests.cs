using System;
using System.IO;
using System.Threading;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Utils.Schedule;
using Xunit;

// The scheduler's own start (SchedulerService, as SchedulerServiceHost.OnStart runs it) on a
// settings folder with one plan, its WCF service on the NetTcp binding chosen by the setting.
public class SchedulerTests
{
    static readonly string Folder = Path.Combine(Path.GetTempPath(), "schedtest-" + Guid.NewGuid().ToString("n")) + "/";
    static readonly Guid PlanId = Guid.NewGuid();
    static bool s_started;

    static void StartScheduler()
    {
        if (s_started) return;
        s_started = true;
        Environment.SetEnvironmentVariable("TORBERO_SCHEDULER_ADDRESS", "net.tcp://127.0.0.1:8738/");
        Directory.CreateDirectory(Folder);
        EngineSettings.DefaultSettingsFolder = Folder;
        // A restore plan on a once-only schedule: the one kind the licence gate lets run unlicensed.
        var plan = new RestorePlan { ID = PlanId, Name = "once" };
        plan.Schedule = new ScheduleSettings { RecurType = RecurType.Once, OnceDate = DateTime.Now.AddSeconds(4) };
        plan.ToXml(Path.Combine(Folder, PlanId + ".plan"));
        new SchedulerService().StartService();
    }

    [Fact]
    public void PlanIsStartedWhenItsScheduleComes()
    {
        StartScheduler();
        // A start pushes the plan's status for its folder to the monitor, then starts the worker.
        XmlStatus status = null;
        for (int i = 0; i < 150 && status == null; i++)
        {
            Thread.Sleep(100);
            status = PlanStatusHost.GetMonitor() == null ? null : PlanStatusHost.GetMonitor().GetPlanStatus(PlanId, Folder);
        }
        Assert.NotNull(status);
        Assert.Equal(PlanId, status.PlanID);
    }

    [Fact]
    public void FlagSetByAClientIsServedBack()
    {
        StartScheduler();
        var client = new WindowsServerClient("tests");
        var id = Guid.NewGuid();
        client.SaveFlag(new PlanFlag(id) { PlanFolder = Folder, Paused = true });
        PlanFlag flag = client.GetFlag(id, Folder);
        Assert.True(flag.Paused);
        Assert.Null(client.GetFlag(id, Folder + "other"));
    }
}
