using System;
using System.Collections.Generic;
using TorbeRo.Base.StreamImpl;

/// <summary>
/// The console's handle on one VMware connection (an ESXi host or a vCenter) that the scheduler
/// service opens and queries for the VMware steps: hosts, their virtual machines and datastores.
/// The queries are answered by the service in one call each; a cancel token is looked at before
/// each call and between the items.
/// </summary>
public class VMwareInstanceWrapper : IDisposable
{
    private readonly int m_instanceId;
    private readonly string m_server;
    private readonly object m_sync = new object();
    private bool m_disposed;

    /// <summary>Connects the service to the host with the given account.</summary>
    public VMwareInstanceWrapper(string host, string login, string password)
    {
        m_server = host;
        m_instanceId = ServiceEventHub.CreateVMInstance(host, login, password);
    }

    /// <summary>The ESXi host or vCenter the connection was opened to.</summary>
    public string GetName()
    {
        return m_server;
    }

    /// <summary>True when the connection is a vCenter rather than a single host.</summary>
    public bool IsVCenter()
    {
        return ServiceEventHub.IsVCenter(m_instanceId);
    }

    /// <summary>The hosts of the connection (the host itself for an ESXi connection).</summary>
    public List<VMwareHost> GetHosts(ICancelable cancel)
    {
        ThrowIfCancelled(cancel);
        var hosts = new List<VMwareHost>();
        foreach (LabelHolder label in ServiceEventHub.GetHosts(m_instanceId))
        {
            ThrowIfCancelled(cancel);
            hosts.Add(new VMwareHost(label.Label));
        }
        return hosts;
    }

    /// <summary>The virtual machines of one host.</summary>
    public List<VirtualMachineInfo> GetVirtualMachines(string host, ICancelable cancel)
    {
        ThrowIfCancelled(cancel);
        var machines = new List<VirtualMachineInfo>();
        foreach (TagHolder tag in ServiceEventHub.GetVirtualMachines(m_instanceId, host))
        {
            ThrowIfCancelled(cancel);
            machines.Add(new VirtualMachineInfo(tag.Tag, host));
        }
        return machines;
    }

    /// <summary>The datastores of one host.</summary>
    public List<VMwareDatastore> GetDatastores(string host, ICancelable cancel)
    {
        ThrowIfCancelled(cancel);
        var datastores = new List<VMwareDatastore>();
        foreach (TextHolder text in ServiceEventHub.GetDatastores(m_instanceId, host))
        {
            ThrowIfCancelled(cancel);
            datastores.Add(new VMwareDatastore(text.Text));
        }
        return datastores;
    }

    /// <summary>The number of processor sockets of one host (what a VMware licence counts).</summary>
    public int GetSocketCount(string host)
    {
        return ServiceEventHub.GetSocketCount(m_instanceId, host);
    }

    private static void ThrowIfCancelled(ICancelable cancel)
    {
        if (cancel != null && cancel.Cancelled)
            throw new OperationCanceledException();
    }

    /// <summary>Closes the connection in the service.</summary>
    public void Dispose()
    {
        lock (m_sync)
        {
            if (m_disposed)
                return;
            m_disposed = true;
        }
        ServiceEventHub.DestroyVMInstance(m_instanceId);
    }
}

/// <summary>A host (hypervisor) of a VMware connection.</summary>
public class VMwareHost
{
    private readonly string m_name;

    public VMwareHost(string name)
    {
        m_name = name;
    }

    public string GetName()
    {
        return m_name;
    }

    public override string ToString()
    {
        return m_name;
    }
}

/// <summary>A datastore of a VMware host.</summary>
public class VMwareDatastore
{
    private readonly string m_name;

    public VMwareDatastore(string name)
    {
        m_name = name;
    }

    public string GetName()
    {
        return m_name;
    }

    public override string ToString()
    {
        return m_name;
    }
}

/// <summary>A virtual machine of a VMware host.</summary>
public class VirtualMachineInfo
{
    private readonly string m_name;
    private readonly string m_host;

    public VirtualMachineInfo(string name, string host)
    {
        m_name = name;
        m_host = host;
    }

    public string GetName()
    {
        return m_name;
    }

    public string GetHost()
    {
        return m_host;
    }

    public override string ToString()
    {
        return m_name;
    }
}
