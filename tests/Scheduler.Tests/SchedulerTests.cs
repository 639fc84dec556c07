using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Runtime.Remoting.Channels;
using System.Threading;
using TorbeRo.Backup.Engine;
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
    readonly SchedulerService scheduler = new SchedulerService();

    public RunningScheduler()
    {
        Environment.SetEnvironmentVariable("TORBERO_SCHEDULER_ADDRESS", "net.tcp://127.0.0.1:8738/");
        Directory.CreateDirectory(Folder);
        EngineSettings.DefaultSettingsFolder = Folder;
        // A restore plan on a once-only schedule: the one kind the licence gate lets run unlicensed.
        var plan = new RestorePlan { ID = PlanId, Name = "once" };
        plan.Schedule = new ScheduleSettings { RecurType = RecurType.Once, OnceDate = DateTime.Now.AddSeconds(4) };
        plan.ToXml(Path.Combine(Folder, PlanId + ".plan"));
        scheduler = new SchedulerService();
        // Mono has no secured IPC remoting channel: the remoting setting picks TCP, as the README says.
        TorbeRo.Backup.Engine.Remote.RemotingSettings.GetCurrent().Channel = "tcp";
        scheduler.StartService();
        // The boot thread opens the WCF host.
        for (int i = 0; i < 100 && PlanStatusHost.GetMonitor() == null; i++)
            Thread.Sleep(100);
    }

    public void Dispose()
    {
        scheduler.StopService();
        foreach (var channel in ChannelServices.RegisteredChannels)
            ChannelServices.UnregisterChannel(channel);
    }
}

public class SchedulerTests : IClassFixture<RunningScheduler>
{
    readonly RunningScheduler service;

    public SchedulerTests(RunningScheduler service)
    {
        this.service = service;
    }

    [Fact]
    public void PlanIsStartedWhenItsScheduleComes()
    {
        // A start pushes the plan's status for its folder to the monitor, then starts the worker.
        XmlStatus status = null;
        for (int i = 0; i < 150 && status == null; i++)
        {
            Thread.Sleep(100);
            status = PlanStatusHost.GetMonitor().GetPlanStatus(service.PlanId, service.Folder);
        }
        Assert.NotNull(status);
        Assert.Equal(service.PlanId, status.PlanID);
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

            // Mono's duplex client does not hand a fault back to its call (the call times out), so the
            // refusal is asked of the service object itself.
            Assert.Contains("incorrect user name or password", Assert.Throws<FaultException<ErrorInfo>>(() => PlanStatusHost.GetMonitor().CreateVMInstance(server, "root", "wrong")).Detail.Message);
        }
        finally
        {
            factory.Abort();
            host.Kill();
            host.Dispose();
        }
    }

    static int FreePort()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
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
            monitor.Unsubscribe();
        }
        finally
        {
            factory.Close();
        }
    }
}
