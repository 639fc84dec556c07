// Stand-in for a VMware host (ESXi or vCenter) that TorbeRo.Backup.VM talks to (the VMware backup
// plans of the worker 002, the scheduler's VMware session). It is no VMware: a small HTTP server on
// 127.0.0.1 whose host name, version, API type, sockets, login, datastores, machines and disks come
// from a data file (VmHost.xml beside this program, or the path given as first argument). It answers
// the requests of TorbeRo.Backup.VM's HostClient on the web port (second argument, default 8443) and
// on the disk port (third argument, default 8902): the plan's host is "127.0.0.1:8443" and its port
// 8902. Snapshots are kept in memory while it runs; a disk's content is generated from its file name
// and size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

internal static class Program
{
    private static XElement host;
    private static readonly Dictionary<string, List<string>> snapshots = new Dictionary<string, List<string>>();

    private static int Main(string[] args)
    {
        string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VmHost.xml");
        int webPort = args.Length > 1 ? int.Parse(args[1]) : 8443;
        int diskPort = args.Length > 2 ? int.Parse(args[2]) : 8902;
        host = XElement.Load(dataFile);

        var listener = new HttpListener();
        // Plain HTTP on the loopback address; a real ESXi or vCenter host serves its API over
        // HTTPS.
        listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", webPort));
        listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", diskPort));
        listener.Start();
        Console.WriteLine("VMware stand-in '{0}' on 127.0.0.1:{1} (disks on {2}), data {3}", (string)host.Attribute("name"), webPort, diskPort, dataFile);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                Handle(context);
            }
            catch (Exception ex)
            {
                Reply(context, 500, ex.Message);
            }
        }
    }

    private static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath.Trim('/');
        Console.WriteLine("{0} {1}", request.HttpMethod, request.Url.PathAndQuery);

        string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes((string)host.Attribute("login") + ":" + (string)host.Attribute("password")));
        if (request.Headers["Authorization"] != expected)
        {
            Reply(context, 401, "Cannot complete login due to an incorrect user name or password.");
            return;
        }

        XElement vm = null;
        string vmId = request.QueryString["vm"];
        if (vmId != null)
        {
            vm = host.Elements("vm").FirstOrDefault(e => (string)e.Attribute("id") == vmId);
            if (vm == null)
            {
                Reply(context, 404, "The object has already been deleted or has not been completely created");
                return;
            }
        }
        string name = request.QueryString["name"];

        switch (path)
        {
            case "about":
                Reply(context, 200, (string)host.Attribute("name") + "\t" + (string)host.Attribute("version") + "\t" + (string)host.Attribute("api"));
                return;
            case "hosts":
                Reply(context, 200, (string)host.Attribute("name"));
                return;
            case "datastores":
                Reply(context, 200, string.Join("\n", host.Elements("datastore").Select(e => (string)e.Attribute("name"))));
                return;
            case "sockets":
                Reply(context, 200, (string)host.Attribute("sockets"));
                return;
            case "session":
                Reply(context, 200, string.Empty);
                return;
            case "settings/snapshotname":
                if (host.Attribute("snapshotName") == null)
                    Reply(context, 404, string.Empty);
                else
                    Reply(context, 200, (string)host.Attribute("snapshotName"));
                return;
            case "vms":
                Reply(context, 200, string.Join("\n", host.Elements("vm").Select(e =>
                    (string)e.Attribute("id") + "\t" + (string)e.Attribute("name") + "\t" + (string)e.Attribute("power"))));
                return;
            case "vm/snapshots":
                Reply(context, 200, string.Join("\n", SnapshotsOf(vmId)));
                return;
            case "vm/snapshot/create":
                // A second snapshot with the same name gets 409 here, although vSphere accepts
                // snapshots with equal names on one machine.
                if (SnapshotsOf(vmId).Contains(name))
                {
                    Reply(context, 409, "A snapshot named " + name + " exists");
                    return;
                }
                SnapshotsOf(vmId).Add(name);
                Reply(context, 200, string.Empty);
                return;
            case "vm/snapshot/remove":
                if (!SnapshotsOf(vmId).Remove(name))
                {
                    Reply(context, 404, "No snapshot named " + name);
                    return;
                }
                Reply(context, 200, string.Empty);
                return;
            case "vm/snapshot/config":
                if (!HasSnapshot(context, vmId, name))
                    return;
                var config = new StringBuilder();
                config.Append("name\t").Append((string)vm.Attribute("name")).Append('\n');
                config.Append("guest\t").Append((string)vm.Attribute("guest")).Append('\n');
                config.Append("memory\t").Append((string)vm.Attribute("memory")).Append('\n');
                config.Append("cpu\t").Append((string)vm.Attribute("cpu")).Append('\n');
                config.Append("datastore\t").Append((string)vm.Attribute("datastore")).Append('\n');
                foreach (XElement disk in vm.Elements("disk"))
                    config.Append("disk\t").Append(DatastorePath(vm, disk)).Append('\n');
                Reply(context, 200, config.ToString());
                return;
            case "vm/snapshot/files":
                if (!HasSnapshot(context, vmId, name))
                    return;
                Reply(context, 200, string.Join("\n", vm.Elements("disk").Select(d => (string)d.Attribute("file") + "\t" + DatastorePath(vm, d))));
                return;
            case "disk":
                XElement file = vm == null ? null : vm.Elements("disk").FirstOrDefault(d => DatastorePath(vm, d) == request.QueryString["path"]);
                if (file == null)
                {
                    Reply(context, 404, "File not found");
                    return;
                }
                SendDisk(context, (string)file.Attribute("file"), (long)file.Attribute("size"));
                return;
        }
        Reply(context, 404, "Unknown request " + path);
    }

    private static List<string> SnapshotsOf(string vmId)
    {
        List<string> list;
        if (!snapshots.TryGetValue(vmId, out list))
            snapshots[vmId] = list = new List<string>();
        return list;
    }

    private static bool HasSnapshot(HttpListenerContext context, string vmId, string name)
    {
        if (SnapshotsOf(vmId).Contains(name))
            return true;
        Reply(context, 404, "No snapshot named " + name);
        return false;
    }

    private static string DatastorePath(XElement vm, XElement disk)
    {
        return string.Format("[{0}] {1}/{2}", (string)vm.Attribute("datastore"), (string)vm.Attribute("name"), (string)disk.Attribute("file"));
    }

    private static void SendDisk(HttpListenerContext context, string fileName, long size)
    {
        int seed = fileName.Aggregate(0, (h, c) => (h * 31 + c) & 0xFFFF);
        context.Response.StatusCode = 200;
        context.Response.ContentLength64 = size;
        var buffer = new byte[65536];
        using (Stream output = context.Response.OutputStream)
        {
            for (long offset = 0; offset < size; offset += buffer.Length)
            {
                int count = (int)Math.Min(buffer.Length, size - offset);
                for (int i = 0; i < count; i++)
                    buffer[i] = (byte)((offset + i + seed) % 251);
                output.Write(buffer, 0, count);
            }
        }
    }

    private static void Reply(HttpListenerContext context, int status, string text)
    {
        byte[] body = Encoding.UTF8.GetBytes(text);
        context.Response.StatusCode = status;
        context.Response.ContentType = "text/plain; charset=utf-8";
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.OutputStream.Close();
    }
}
