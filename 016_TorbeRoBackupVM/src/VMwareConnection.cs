using System;
using System.Collections.Generic;
using System.Linq;
using TorbeRo.Backup.VM.ESXi.Config;
using TorbeRo.Base.StreamImpl;

// The VMware side of the worker's VMware backup (002 VmBackupJob): a connection factory and its
// settings, the connection to a host (ESXi or vCenter), the host's machines, their snapshots and
// the files of a snapshot; for the scheduler's VMware session (005 VmInstance) also the hosts, their
// datastores and sockets. Every call is a request to the host (HostClient).
namespace TorbeRo.Backup.VM
{
    /// <summary>Creates connections to VMware hosts.</summary>
    public interface IVMwareConnectionFactory
    {
        /// <summary>New, empty connection settings.</summary>
        IVMwareConnectionSettings CreateSettings();

        /// <summary>Opens a connection with the settings (the host answers the login).</summary>
        VMwareConnection Connect(IVMwareConnectionSettings settings);
    }

    /// <summary>Settings of a connection to a VMware host.</summary>
    public interface IVMwareConnectionSettings
    {
    }

    /// <summary>A VMware host of a connection.</summary>
    public interface IEsxiHost
    {
        /// <summary>The virtual machines of the host.</summary>
        List<IVMwareVirtualMachine> GetVirtualMachines(ICancelable cancelable);

        /// <summary>The names of the host's datastores.</summary>
        List<string> GetDatastores();

        /// <summary>The number of processor sockets of the host.</summary>
        int GetSocketCount();
    }

    /// <summary>A virtual machine.</summary>
    public interface IVMwareVirtualMachine
    {
        /// <summary>The machine's name.</summary>
        string GetName();

        VMPowerStates GetPowerState();

        /// <summary>The machine's snapshot of that name, or null.</summary>
        IVMwareSnapshot FindSnapshot(string name);

        /// <summary>Takes a snapshot of the machine under that name and returns it.</summary>
        IVMwareSnapshot CreateSnapshot(string name, ICancelable cancelable);

        /// <summary>Removes the snapshot (with its children when removeChildren is set).</summary>
        void RemoveSnapshot(IVMwareSnapshot snapshot, bool removeChildren, ICancelable cancelable);
    }

    /// <summary>A snapshot of a virtual machine.</summary>
    public interface IVMwareSnapshot
    {
    }

    /// <summary>A file of a snapshot.</summary>
    public interface ISnapshotDiskFile
    {
    }

    /// <summary>The connection factory.</summary>
    public class VMwareConnectionFactory : IVMwareConnectionFactory
    {
        public IVMwareConnectionSettings CreateSettings()
        {
            return new VMwareConnectionSettings();
        }

        public VMwareConnection Connect(IVMwareConnectionSettings settings)
        {
            var s = (VMwareConnectionSettings)settings;
            var connection = new VMwareConnection(new HostClient(s.Host, s.Login, s.Password), s.Host);
            // The login is checked at once, so a wrong host or password fails here.
            connection.GetHostInfo();
            return connection;
        }
    }

    /// <summary>Host, login and password of a connection.</summary>
    public class VMwareConnectionSettings : IVMwareConnectionSettings
    {
        internal string Host { get; private set; }
        internal string Login { get; private set; }
        internal string Password { get; private set; }

        public void SetHost(string host)
        {
            Host = host;
        }

        public void SetLogin(string login)
        {
            Login = login;
        }

        public void SetPassword(string password)
        {
            Password = password;
        }
    }

    /// <summary>What a host says about itself: its name and its VMware version.</summary>
    public class VMwareHostInfo
    {
        private readonly string name;
        private readonly string version;

        internal VMwareHostInfo(string name, string version)
        {
            this.name = name;
            this.version = version;
        }

        /// <summary>The VMware version of the host.</summary>
        public string GetVersion()
        {
            return version;
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>An open connection to a VMware host (ESXi, or vCenter with its ESXi hosts).</summary>
    public class VMwareConnection : IDisposable
    {
        private readonly HostClient client;
        private readonly string server;

        internal VMwareConnection(HostClient client, string server)
        {
            this.client = client;
            this.server = server;
        }

        /// <summary>About the host: its name and version.</summary>
        public VMwareHostInfo GetHostInfo()
        {
            string[] fields = client.Read("GET", "about")[0];
            return new VMwareHostInfo(fields[0], fields.Length > 1 ? fields[1] : string.Empty);
        }

        /// <summary>True when the server is a vCenter (its about names the API type VirtualCenter).</summary>
        public bool IsVCenter()
        {
            string[] fields = client.Read("GET", "about")[0];
            return fields.Length > 2 && fields[2] == "VirtualCenter";
        }

        /// <summary>The names of the ESXi hosts behind this connection (an ESXi host names itself).</summary>
        public List<string> GetHosts()
        {
            return client.Read("GET", "hosts").Select(f => f[0]).ToList();
        }

        /// <summary>The server this connection talks to.</summary>
        public string GetServer()
        {
            return server;
        }

        /// <summary>The ESXi host of that name behind this connection.</summary>
        public IEsxiHost GetHost(string host, ICancelable cancelable)
        {
            HostClient.ThrowIfCancelled(cancelable);
            return new EsxiHost(client, host);
        }

        /// <summary>
        /// The snapshot name the host sets for backups, when it sets one: true and the name in
        /// snapshotName; false when the host leaves the name to the caller.
        /// </summary>
        public bool TryGetSnapshotName(ref string snapshotName)
        {
            List<string[]> lines = client.Read("GET", "settings/snapshotname", true);
            if (lines == null || lines.Count == 0)
                return false;
            snapshotName = lines[0][0];
            return true;
        }

        /// <summary>Keeps the session of this connection alive before a long transfer.</summary>
        public void KeepSessionAlive()
        {
            client.Read("POST", "session");
        }

        public void Dispose()
        {
        }
    }

    /// <summary>An ESXi host.</summary>
    public class EsxiHost : IEsxiHost
    {
        private readonly HostClient client;
        private readonly string host;

        internal EsxiHost(HostClient client, string host)
        {
            this.client = client;
            this.host = host;
        }

        public List<IVMwareVirtualMachine> GetVirtualMachines(ICancelable cancelable)
        {
            HostClient.ThrowIfCancelled(cancelable);
            return client.Read("GET", "vms" + HostClient.Query("host", host))
                .Select(f => (IVMwareVirtualMachine)new VMwareVirtualMachine(client, f[0], f[1], (VMPowerStates)Enum.Parse(typeof(VMPowerStates), f[2], true)))
                .ToList();
        }

        public List<string> GetDatastores()
        {
            return client.Read("GET", "datastores" + HostClient.Query("host", host)).Select(f => f[0]).ToList();
        }

        public int GetSocketCount()
        {
            return int.Parse(client.Read("GET", "sockets" + HostClient.Query("host", host))[0][0]);
        }
    }

    /// <summary>A virtual machine of a host.</summary>
    public class VMwareVirtualMachine : IVMwareVirtualMachine
    {
        private readonly HostClient client;
        private readonly string id;
        private readonly string name;
        private readonly VMPowerStates powerState;

        internal VMwareVirtualMachine(HostClient client, string id, string name, VMPowerStates powerState)
        {
            this.client = client;
            this.id = id;
            this.name = name;
            this.powerState = powerState;
        }

        public string GetName()
        {
            return name;
        }

        public VMPowerStates GetPowerState()
        {
            return powerState;
        }

        /// <summary>The machine's id on the host, by which its snapshot disks are read.</summary>
        public string GetId()
        {
            return id;
        }

        public IVMwareSnapshot FindSnapshot(string snapshotName)
        {
            List<string[]> names = client.Read("GET", "vm/snapshots" + HostClient.Query("vm", id));
            return names.Any(f => f[0] == snapshotName) ? new VMwareSnapshot(client, id, snapshotName) : null;
        }

        public IVMwareSnapshot CreateSnapshot(string snapshotName, ICancelable cancelable)
        {
            HostClient.ThrowIfCancelled(cancelable);
            client.Read("POST", "vm/snapshot/create" + HostClient.Query("vm", id, "name", snapshotName));
            HostClient.ReportDone(cancelable);
            return new VMwareSnapshot(client, id, snapshotName);
        }

        public void RemoveSnapshot(IVMwareSnapshot snapshot, bool removeChildren, ICancelable cancelable)
        {
            HostClient.ThrowIfCancelled(cancelable);
            RemoveSnapshotEvenIfCancelled(snapshot, removeChildren, cancelable);
        }

        /// <summary>
        /// Removes the snapshot whatever the state of cancelable (the removal after a cancelled run).
        /// </summary>
        public void RemoveSnapshotEvenIfCancelled(IVMwareSnapshot snapshot, bool removeChildren, ICancelable cancelable)
        {
            client.Read("POST", "vm/snapshot/remove" + HostClient.Query("vm", id, "name", ((VMwareSnapshot)snapshot).Name, "children", removeChildren ? "1" : "0"));
            HostClient.ReportDone(cancelable);
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>A snapshot of a virtual machine.</summary>
    public class VMwareSnapshot : IVMwareSnapshot
    {
        private readonly HostClient client;
        private readonly string vmId;

        internal VMwareSnapshot(HostClient client, string vmId, string name)
        {
            this.client = client;
            this.vmId = vmId;
            Name = name;
        }

        internal string Name { get; private set; }

        /// <summary>The machine's configuration as it stands in the snapshot.</summary>
        public VMConfigESXi GetConfig()
        {
            var config = new VMConfigESXi();
            foreach (string[] f in client.Read("GET", "vm/snapshot/config" + HostClient.Query("vm", vmId, "name", Name)))
            {
                switch (f[0])
                {
                    case "name": config.Name = f[1]; break;
                    case "guest": config.GuestId = f[1]; break;
                    case "memory": config.MemoryMB = int.Parse(f[1]); break;
                    case "cpu": config.NumCpu = int.Parse(f[1]); break;
                    case "datastore": config.Datastore = f[1]; break;
                    case "disk": config.Disks.Add(f[1]); break;
                }
            }
            return config;
        }

        /// <summary>The disk files of the snapshot.</summary>
        public IEnumerable<ISnapshotDiskFile> GetDiskFiles()
        {
            return client.Read("GET", "vm/snapshot/files" + HostClient.Query("vm", vmId, "name", Name))
                .Select(f => (ISnapshotDiskFile)new SnapshotDiskFile(f[0], f[1]))
                .ToList();
        }
    }

    /// <summary>A disk file of a snapshot: its file name and its path on the datastore.</summary>
    public class SnapshotDiskFile : ISnapshotDiskFile
    {
        private readonly string fileName;
        private readonly string datastorePath;

        internal SnapshotDiskFile(string fileName, string datastorePath)
        {
            this.fileName = fileName;
            this.datastorePath = datastorePath;
        }

        /// <summary>The file name.</summary>
        public string GetFileName()
        {
            return fileName;
        }

        /// <summary>The path on the datastore ("[datastore] folder/file").</summary>
        public string GetDatastorePath()
        {
            return datastorePath;
        }
    }

    /// <summary>A disk to back up: the name it is stored under and its path on the datastore.</summary>
    public class DiskToBackup
    {
        private readonly string localPath;
        private readonly string remotePath;

        public DiskToBackup(string localPath, string remotePath)
        {
            this.localPath = localPath;
            this.remotePath = remotePath;
        }

        /// <summary>The name the disk is stored under.</summary>
        public string GetStoredName()
        {
            return localPath;
        }

        /// <summary>The disk's path on the datastore.</summary>
        public string GetDatastorePath()
        {
            return remotePath;
        }
    }
}
