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
        // Blocks until the host writes its first line, so no test connects before the host is
        // running. If the host exits first, ReadLine returns null and the test then fails on
        // connect.
        host.StandardOutput.ReadLine();
    }

    public void Dispose()
    {
        // xUnit builds a new instance for every test, so each test starts and kills its own host
        // on its own pair of ports.
        host.Kill();
        host.Dispose();
    }

    private static int FreePort()
    {
        // Port 0 lets the OS pick an unused loopback port. The listener is stopped at once so the
        // host process can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private VMwareConnection Connect(string password)
    {
        IVMwareConnectionFactory factory = new VMwareConnectionFactory();
        var settings = (VMwareConnectionSettings)factory.CreateSettings();
        settings.SetHost("127.0.0.1:" + webPort);
        settings.SetLogin("root");
        settings.SetPassword(password);
        return factory.Connect(settings);
    }

    [Fact]
    public void SnapshotDisksAreReadWholeAndTheSnapshotIsRemoved()
    {
        using (VMwareConnection connection = Connect("vmware"))
        {
            Assert.Equal("6.7.0", connection.GetHostInfo().GetVersion());
            var vm = (VMwareVirtualMachine)((IEsxiHost)connection.GetHost("127.0.0.1", null)).GetVirtualMachines(null).Single(m => m.GetName() == "web01");
            Assert.Equal(VMPowerStates.PoweredOn, ((IVMwareVirtualMachine)vm).GetPowerState());

            var snapshot = (VMwareSnapshot)((IVMwareVirtualMachine)vm).CreateSnapshot("backup", new CancellationController());
            VMConfigESXi config = snapshot.GetConfig();
            Assert.Equal(2, config.Disks.Count);

            foreach (SnapshotDiskFile file in snapshot.GetDiskFiles())
            {
                using (var disk = new SnapshotDiskStream("127.0.0.1:" + webPort, "root", "vmware", diskPort, vm.GetId(), file.GetDatastorePath(), 65536, null))
                {
                    var copy = new MemoryStream();
                    disk.CopyTo(copy);
                    // A non-empty disk is required so the equal lengths below cannot pass on two
                    // empty streams. Equal lengths show the whole disk was read.
                    Assert.True(disk.Length > 0);
                    Assert.Equal(disk.Length, copy.Length);
                }
            }

            ((IVMwareVirtualMachine)vm).RemoveSnapshot(snapshot, false, null);
            // Removing the snapshot must leave no snapshot of that name behind.
            Assert.Null(((IVMwareVirtualMachine)vm).FindSnapshot("backup"));
        }
    }

    [Fact]
    public void ACancelledReadStops()
    {
        using (VMwareConnection connection = Connect("vmware"))
        {
            var vm = (VMwareVirtualMachine)((IEsxiHost)connection.GetHost("127.0.0.1", null)).GetVirtualMachines(null).First();
            var snapshot = (VMwareSnapshot)((IVMwareVirtualMachine)vm).CreateSnapshot("backup", null);
            SnapshotDiskFile file = snapshot.GetDiskFiles().Cast<SnapshotDiskFile>().First();
            var cancel = new CancellationController();
            using (var disk = new SnapshotDiskStream("127.0.0.1:" + webPort, "root", "vmware", diskPort, vm.GetId(), file.GetDatastorePath(), 65536, cancel))
            {
                // Cancelling before the first read means the read must throw rather than return
                // any data.
                cancel.Cancel();
                Assert.Throws<OperationCanceledException>(() => disk.Read(new byte[10], 0, 10));
            }
        }
    }
}
