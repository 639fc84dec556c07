// Stand-in: the scheduler's session on a VMware host or vCenter, which this machine cannot reach.
// It connects to nothing: a host with no virtual machines, datastores or sockets, and not a
// vCenter. Hosts, machines and datastores travel as the engine's LabelHolder, TagHolder and
// TextHolder (the contract's names for them).
using System;
using System.Collections.Generic;

internal class VmInstance : IDisposable
{
    private readonly string _host;

    private VmInstance(string host)
    {
        _host = host;
    }

    public static VmInstance Create(string host, string login, string password)
    {
        return new VmInstance(host);
    }

    public List<LabelHolder> GetHosts()
    {
        return new List<LabelHolder>();
    }

    public List<TagHolder> GetVirtualMachines(string host)
    {
        return new List<TagHolder>();
    }

    public int GetSocketCount(string host)
    {
        return 0;
    }

    public List<TextHolder> GetDatastores(string host)
    {
        return new List<TextHolder>();
    }

    public bool IsVcenter()
    {
        return false;
    }

    public void Dispose()
    {
    }
}
