using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Runtime.Remoting.Channels;
using System.Threading;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Monitoring;
using TorbeRo.Backup.Engine.Utils.Schedule;
using Xunit;

/// <summary>
/// The scheduler's own start (SchedulerService, as SchedulerServiceHost.OnStart runs it) on a
/// settings folder with one plan, its WCF service on the NetTcp binding chosen by the setting.
/// </summary>
public class RunningScheduler : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "schedtest-" + Guid.NewGuid().ToString("n")) + "/";
    public readonly Guid PlanId = Guid.NewGuid();
    public readonly Guid ContinuousPlanId = Guid.NewGuid();
    readonly SchedulerService scheduler = new SchedulerService();

    public RunningScheduler()
    {
        int port = SchedulerTests.FreePort();
        // Inherited by the clients the tests start (the command line, the API's domain).
        Environment.SetEnvironmentVariable("TORBERO_SCHEDULER_ADDRESS", "net.tcp://127.0.0.1:" + port + "/");
        Directory.CreateDirectory(Folder);
        EngineSettings.DefaultSettingsFolder = Folder;
        // A restore plan on a once-only schedule: the one kind the licence gate lets run unlicensed.
        var plan = new RestorePlan { ID = PlanId, Name = "once" };
        plan.Schedule = new ScheduleSettings { RecurType = RecurType.Once, OnceDate = DateTime.Now.AddSeconds(4) };
        plan.ToXml(Path.Combine(Folder, PlanId + ".plan"));
        // A continuous backup plan as the console's wizard saves it.
        var continuous = new Plan { ID = ContinuousPlanId, Name = "continuous", Schedule = new ScheduleSettings { RecurType = RecurType.RealTime } };
        continuous.ToXml(Path.Combine(Folder, ContinuousPlanId + ".plan"));
        scheduler = new SchedulerService();
        // No remoting setting left from an earlier run: the scheduler takes its own default channel.
        if (File.Exists(TorbeRo.Backup.Engine.Remote.RemotingSettings.FileName))
            File.Delete(TorbeRo.Backup.Engine.Remote.RemotingSettings.FileName);
        scheduler.StartService();
        // The boot thread opens the WCF host; its monitor is set before the host listens.
        for (int i = 0; i < 100 && !Listens(port); i++)
            Thread.Sleep(100);
    }

    static bool Listens(int port)
    {
        try { using (new TcpClient("127.0.0.1", port)) return true; }
        catch (SocketException) { return false; }
    }

    public void Dispose()
    {
        scheduler.StopService();
        foreach (var channel in ChannelServices.RegisteredChannels)
            ChannelServices.UnregisterChannel(channel);
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}

public class SchedulerTests : IClassFixture<RunningScheduler>
{
    readonly RunningScheduler service;

    public SchedulerTests(RunningScheduler service)
    {
        this.service = service;
    }

    XmlStatus WaitForStatus(Guid planId)
    {
        // A start pushes the plan's status for its folder to the monitor, then starts the worker.
        XmlStatus status = null;
        for (int i = 0; i < 150 && status == null; i++)
        {
            Thread.Sleep(100);
            status = PlanStatusHost.GetMonitor().GetPlanStatus(planId, service.Folder);
        }
        return status;
    }

    [Fact]
    public void PlanIsStartedWhenItsScheduleComes()
    {
        XmlStatus status = WaitForStatus(service.PlanId);
        Assert.NotNull(status);
        Assert.Equal(service.PlanId, status.PlanID);
    }

    [Fact]
    public void SavedContinuousPlanIsStartedByTheSchedulersStart()
    {
        Assert.NotNull(WaitForStatus(service.ContinuousPlanId));
    }

    [Fact]
    public void VMwareSessionListsTheHostsMachinesAndRefusesAWrongPassword()
    {
        // The console's VMware host and machine steps, through the service: the stand-in VMware host
        // (stubs/VM) on free ports.
        int webPort = FreePort(), diskPort = FreePort();
        string bin = Path.Combine(Path.GetDirectoryName(typeof(SchedulerTests).Assembly.Location), "..", "bin");
        var host = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2} {3}",
            Path.Combine(bin, "VMware.StandIn.exe"), Path.Combine(bin, "VmHost.xml"), webPort, diskPort)) { UseShellExecute = false, RedirectStandardOutput = true });
        var factory = new DuplexChannelFactory<IPlanStatusMonitor>(new Subscriber(), NamedPipeConfig.GetServiceBinding(), new EndpointAddress(NamedPipeConfig.GetServiceAddress()));
        try
        {
            host.StandardOutput.ReadLine();
            IPlanStatusMonitor monitor = factory.CreateChannel();
            string server = "127.0.0.1:" + webPort;

            int id = monitor.CreateVMInstance(server, "root", "vmware");
            Assert.False(monitor.IsVCenter(id));
            string esxi = Assert.Single(monitor.GetHosts(id)).Label;
            Assert.Equal(new[] { "web01", "db01" }, monitor.GetVirtualMachines(id, esxi).Select(m => m.Tag));
            Assert.Equal("datastore1", Assert.Single(monitor.GetDatastores(id, esxi)).Text);
            monitor.DestroyVMInstance(id);

            var watch = System.Diagnostics.Stopwatch.StartNew();
            Assert.Contains("incorrect user name or password", Assert.Throws<FaultException<ErrorInfo>>(() => monitor.CreateVMInstance(server, "root", "wrong")).Detail.Message);
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "took " + watch.Elapsed);
        }
        finally
        {
            factory.Abort();
            host.Kill();
            host.Dispose();
        }
    }

    internal static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    class Subscriber : IPlanStatusMonitorCallback
    {
        public readonly ManualResetEvent FlagReceived = new ManualResetEvent(false);
        public PlanFlag Flag;
        public string GetSubscriberName() { return "tests"; }
        public void PlanStatusChanged(Guid planID, string planFolder) { }
        public void PlanFlagChanged(PlanFlag planFlag) { Flag = planFlag; FlagReceived.Set(); }
        public void BackupFeatureInstallationFinished(string error) { }
        public void GetVolumesValidForBackupSubjectsFinished(List<BackupSubjectItem> result, string error) { }
        public void GetEstimatedBackupSizeFinished(long result, string error) { }
    }

    [Fact]
    public void FlagSetByAClientIsStoredAndSentToSubscribers()
    {
        // A console pauses a plan; the worker, subscribed, is called back; the flag is kept.
        var worker = new Subscriber();
        var factory = new DuplexChannelFactory<IPlanStatusMonitor>(worker, NamedPipeConfig.GetServiceBinding(), new EndpointAddress(NamedPipeConfig.GetServiceAddress()));
        try
        {
            IPlanStatusMonitor monitor = factory.CreateChannel();
            Assert.True(monitor.Subscribe(worker.GetSubscriberName()));
            var id = Guid.NewGuid();
            monitor.UpdatePlanFlag(new PlanFlag(id) { PlanFolder = service.Folder, Paused = true });

            Assert.True(worker.FlagReceived.WaitOne(10000));
            Assert.True(worker.Flag.Paused);
            Assert.True(monitor.GetPlanFlag(id, service.Folder).Paused);
            Assert.Null(monitor.GetPlanFlag(id, service.Folder + "other"));

            // Unsubscribed, the client is called back no more.
            worker.FlagReceived.Reset();
            Assert.True(monitor.Unsubscribe());
            monitor.UpdatePlanFlag(new PlanFlag(id) { PlanFolder = service.Folder, Paused = false });
            Assert.False(worker.FlagReceived.WaitOne(2000));
        }
        finally
        {
            factory.Close();
        }
    }

    [Fact]
    public void CommandLineEndsPromptlyWithItsExitCode()
    {
        // The command line has no settings folder option: it works on the machine's common one,
        // where the test puts a plan of its own for the time of the run.
        string folder = EngineSettings.CommonSettingsFolder;
        bool created = !Directory.Exists(folder);
        Directory.CreateDirectory(folder);
        var plan = new Plan { ID = Guid.NewGuid(), Name = "cli-" + Guid.NewGuid().ToString("N") };
        string planFile = Path.Combine(folder, plan.ID + "." + EngineSettings.ProjectFileExtension);
        plan.ToXml(planFile);
        try
        {
            // Stopping the plan sends its flag to the scheduler, so the command line subscribes.
            string exe = Path.Combine(Path.GetDirectoryName(typeof(SchedulerTests).Assembly.Location), "TorbeRo.Backup.CommandLine.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" PlanCommandName StopOptionName PlanOptionName " + plan.Name)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            var watch = Stopwatch.StartNew();
            using (Process commandLine = Process.Start(start))
            {
                string output = commandLine.StandardOutput.ReadToEnd();
                Assert.True(commandLine.WaitForExit(60000));
                Assert.Contains("PlanStopRequested", output);
                Assert.Equal(0, commandLine.ExitCode);
            }
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "took " + watch.Elapsed);
        }
        finally
        {
            if (created)
                Directory.Delete(folder, true);
            else
                File.Delete(planFile);
        }
    }

    [Fact]
    public void ApiStartsAPlanThroughTheSchedulerAndSeesItsStatusChange()
    {
        AppDomain domain = AppDomain.CreateDomain("api", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(ApiProgram).Assembly.Location) });
        try
        {
            var api = (ApiProgram)domain.CreateInstanceAndUnwrap(typeof(ApiProgram).Assembly.FullName, typeof(ApiProgram).FullName);
            string[] seen = api.StartPlan(service.Folder);

            // No status before the start; the scheduler's status of the run after it.
            Assert.Equal("Unknown", seen[0]);
            Assert.Equal("True", seen[1]);
            Assert.NotEqual("Unknown", seen[2]);
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }
}

/// <summary>
/// A program that uses the API, in a domain of its own as in a process of its own: its plan
/// repository and its link to the scheduler are apart from the scheduler's.
/// </summary>
public class ApiProgram : MarshalByRefObject
{
    /// <summary>Starts the folder's backup plan; the status before, whether StatusChanged came,
    /// the status after.</summary>
    public string[] StartPlan(string folder)
    {
        EngineSettings.DefaultSettingsFolder = folder;
        var account = new FileSystemConnection { ID = Guid.NewGuid(), DisplayName = "local", Path = folder };
        EngineSettings.Instance.Accounts.Add(account);
        EngineSettings.Save();
        var plan = new Plan { ID = Guid.NewGuid(), Name = "files", ConnectionID = account.ID };
        plan.ToXml(Path.Combine(folder, plan.ID + "." + EngineSettings.ProjectFileExtension));

        TorbeRo.Backup.API.BackupPlan backupPlan = TorbeRo.Backup.API.BackupProvider.GetBackupPlans().First(p => p.Name == "files");
        string before = backupPlan.Status.LastRunResult.ToString();
        var changed = new ManualResetEvent(false);
        backupPlan.StatusChanged += delegate { changed.Set(); };
        backupPlan.Start();
        bool seen = changed.WaitOne(30000);
        return new[] { before, seen.ToString(), backupPlan.Status.LastRunResult.ToString() };
    }
}
