using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TorbeRo.Backup.VM;
using TorbeRo.Backup.VM.ESXi.Config;
using Xunit;

/// <summary>
/// TorbeRo.Backup.VM against the VMware host stand-in (stubs/VM, its VmHost.xml): the calls the
/// worker's VMware backup makes for one machine.
/// </summary>
public class VMwareHostTests : IDisposable
{
    private readonly Process host;
    private readonly int webPort = FreePort();
    private readonly int diskPort = FreePort();

    public VMwareHostTests()
    {
        string bin = Path.Combine(Path.GetDirectoryName(typeof(VMwareHostTests).Assembly.Location), "..", "bin");
        host = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2} {3}",
            Path.Combine(bin, "VMware.StandIn.exe"), Path.Combine(bin, "VmHost.xml"), webPort, diskPort))
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        });
        host.StandardOutput.ReadLine();
    }

    public void Dispose()
    {
        host.Kill();
        host.Dispose();
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private VMwareConnection Connect(string password)
    {
        IVMwareConnectionFactory factory = new VMwareConnectionFactory();
        var settings = (VMwareConnectionSettings)factory.ha();
        settings.A("127.0.0.1:" + webPort);
        settings.a("root");
        settings.B(password);
        return factory.hA(settings);
    }

    [Fact]
    public void SnapshotDisksAreReadWholeAndTheSnapshotIsRemoved()
    {
        using (VMwareConnection connection = Connect("vmware"))
        {
            Assert.Equal("6.7.0", connection.a().A());
            var vm = (VMwareVirtualMachine)((IEsxiHost)connection.A("127.0.0.1", null)).HY(null).Single(m => m.hD() == "web01");
            Assert.Equal(VMPowerStates.PoweredOn, ((IVMwareVirtualMachine)vm).he());

            var snapshot = (VMwareSnapshot)((IVMwareVirtualMachine)vm).hF("backup", new CancellationController());
            VMConfigESXi config = snapshot.C();
            Assert.Equal(2, config.Disks.Count);

            foreach (SnapshotDiskFile file in snapshot.b())
            {
                using (var disk = new SnapshotDiskStream("127.0.0.1:" + webPort, "root", "vmware", diskPort, vm.b(), file.Hx(), 65536, null))
                {
                    var copy = new MemoryStream();
                    disk.CopyTo(copy);
                    Assert.True(disk.Length > 0);
                    Assert.Equal(disk.Length, copy.Length);
                }
            }

            ((IVMwareVirtualMachine)vm).hG(snapshot, false, null);
            Assert.Null(((IVMwareVirtualMachine)vm).hg("backup"));
        }
    }

    [Fact]
    public void ACancelledReadStops()
    {
        using (VMwareConnection connection = Connect("vmware"))
        {
            var vm = (VMwareVirtualMachine)((IEsxiHost)connection.A("127.0.0.1", null)).HY(null).First();
            var snapshot = (VMwareSnapshot)((IVMwareVirtualMachine)vm).hF("backup", null);
            SnapshotDiskFile file = snapshot.b().Cast<SnapshotDiskFile>().First();
            var cancel = new CancellationController();
            using (var disk = new SnapshotDiskStream("127.0.0.1:" + webPort, "root", "vmware", diskPort, vm.b(), file.Hx(), 65536, cancel))
            {
                cancel.Cancel();
                Assert.Throws<OperationCanceledException>(() => disk.Read(new byte[10], 0, 10));
            }
        }
    }
}
