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

    private uO Connect(string password)
    {
        uN factory = new un();
        var settings = (ui)factory.ha();
        settings.A("127.0.0.1:" + webPort);
        settings.a("root");
        settings.B(password);
        return factory.hA(settings);
    }

    [Fact]
    public void SnapshotDisksAreReadWholeAndTheSnapshotIsRemoved()
    {
        using (uO connection = Connect("vmware"))
        {
            Assert.Equal("6.7.0", connection.a().A());
            var vm = (ur)((uL)connection.A("127.0.0.1", null)).HY(null).Single(m => m.hD() == "web01");
            Assert.Equal(VMPowerStates.PoweredOn, ((uR)vm).he());

            var snapshot = (um)((uR)vm).hF("backup", new CancellationController());
            VMConfigESXi config = snapshot.C();
            Assert.Equal(2, config.Disks.Count);

            foreach (uj file in snapshot.b())
            {
                using (var disk = new uq("127.0.0.1:" + webPort, "root", "vmware", diskPort, vm.b(), file.Hx(), 65536, null))
                {
                    var copy = new MemoryStream();
                    disk.CopyTo(copy);
                    Assert.True(disk.Length > 0);
                    Assert.Equal(disk.Length, copy.Length);
                }
            }

            ((uR)vm).hG(snapshot, false, null);
            Assert.Null(((uR)vm).hg("backup"));
        }
    }

    [Fact]
    public void ACancelledReadStops()
    {
        using (uO connection = Connect("vmware"))
        {
            var vm = (ur)((uL)connection.A("127.0.0.1", null)).HY(null).First();
            var snapshot = (um)((uR)vm).hF("backup", null);
            uj file = snapshot.b().Cast<uj>().First();
            var cancel = new CancellationController();
            using (var disk = new uq("127.0.0.1:" + webPort, "root", "vmware", diskPort, vm.b(), file.Hx(), 65536, cancel))
            {
                cancel.Cancel();
                Assert.Throws<OperationCanceledException>(() => disk.Read(new byte[10], 0, 10));
            }
        }
    }
}
