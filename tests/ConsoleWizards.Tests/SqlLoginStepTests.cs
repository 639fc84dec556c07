using System;
using System.Runtime.Remoting.Channels;
using TorbeRo.Backup.Engine.Remote;
using TorbeRo.Backup.Scheduler;
using Xunit;

public class SqlLoginStepTests : IDisposable
{
    public void Dispose()
    {
        foreach (var channel in ChannelServices.RegisteredChannels)
            ChannelServices.UnregisterChannel(channel);
    }

    // The SQL Server login step shows the service's account for Windows authentication: the console
    // asks the scheduler's remoting server (005) through IdentityProvider, over the engine's contract.
    [Fact]
    public void LoginStepGetsTheServiceAccountFromTheScheduler()
    {
        // Mono has no secured IPC remoting channel: the remoting setting picks TCP.
        RemotingSettings.GetCurrent().Channel = "tcp";
        new RemoteServer().StartServer();

        var server = (IRemoteServer)IdentityProvider.GetInstance().GetRemoteServer();

        Assert.Equal(Environment.UserName, server.GetRemoteCredentials().UserName);
    }
}
