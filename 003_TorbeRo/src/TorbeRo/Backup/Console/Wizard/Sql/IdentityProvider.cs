using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Remote;

/// <summary>
/// The console's side of the scheduler service's remoting server (005 RemoteServer): the service
/// account's identity. The channel and port are the ones the service wrote to
/// RemotingSettings ("tcp": 127.0.0.1 and its port; otherwise IPC on the service name).
/// </summary>
public class IdentityProvider
{
    private static readonly object s_lock = new object();
    private static IdentityProvider s_instance;

    private IdentityProvider()
    {
    }

    public static IdentityProvider Instance
    {
        get { return GetInstance(); }
    }

    public static IdentityProvider GetInstance()
    {
        lock (s_lock)
        {
            if (s_instance == null)
            {
                if (RemotingSettings.GetCurrent().Channel == "tcp")
                    ChannelServices.RegisterChannel(new TcpClientChannel(), false);
                else
                    ChannelServices.RegisterChannel(new IpcClientChannel(), false);
                s_instance = new IdentityProvider();
            }
            return s_instance;
        }
    }

    /// <summary>The service's remoting server object (a proxy implementing IRemoteServer).</summary>
    public object GetRemoteServer()
    {
        RemotingSettings settings = RemotingSettings.GetCurrent();
        string url = settings.Channel == "tcp"
            ? string.Format("tcp://127.0.0.1:{0}/{1}", settings.Port, EngineSettings.ServiceName)
            : string.Format("ipc://{0}/{0}", EngineSettings.ServiceName);
        return Activator.GetObject(typeof(IRemoteServer), url);
    }
}
