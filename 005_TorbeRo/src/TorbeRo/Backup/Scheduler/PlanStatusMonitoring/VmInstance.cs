using System;
using System.Collections.Generic;
using System.Linq;
using TorbeRo.Backup.VM;

namespace TorbeRo.Backup.Scheduler.PlanStatusMonitoring
{
    /// <summary>
    /// The scheduler's session on a VMware host or vCenter for the console's VMware steps: one
    /// connection of TorbeRo.Backup.VM, opened with the login (a wrong login fails in Create).
    /// Hosts, machines and datastores travel as the engine's LabelHolder, TagHolder and TextHolder
    /// (the contract's names for them).
    /// </summary>
    internal class VmInstance : IDisposable
    {
        private readonly VMwareConnection _connection;

        private VmInstance(VMwareConnection connection)
        {
            _connection = connection;
        }

        public static VmInstance Create(string host, string login, string password)
        {
            IVMwareConnectionFactory factory = new VMwareConnectionFactory();
            VMwareConnectionSettings settings = (VMwareConnectionSettings)factory.CreateSettings();
            settings.SetHost(host);
            settings.SetLogin(login);
            settings.SetPassword(password);
            return new VmInstance(factory.Connect(settings));
        }

        public List<LabelHolder> GetHosts()
        {
            return _connection.GetHosts().Select(h => new LabelHolder(h)).ToList();
        }

        public List<TagHolder> GetVirtualMachines(string host)
        {
            return _connection.GetHost(host, null).GetVirtualMachines(null).Select(m => new TagHolder(m.GetName())).ToList();
        }

        public int GetSocketCount(string host)
        {
            return _connection.GetHost(host, null).GetSocketCount();
        }

        public List<TextHolder> GetDatastores(string host)
        {
            return _connection.GetHost(host, null).GetDatastores().Select(d => new TextHolder(d)).ToList();
        }

        public bool IsVcenter()
        {
            return _connection.IsVCenter();
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
