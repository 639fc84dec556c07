using System;
using System.IO;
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
        // No remoting setting left from an earlier run: the server takes its own default channel.
        if (File.Exists(RemotingSettings.FileName))
            File.Delete(RemotingSettings.FileName);
        new RemoteServer().StartServer();

        var server = (IRemoteServer)IdentityProvider.GetInstance().GetRemoteServer();

        Assert.Equal(Environment.UserName, server.GetRemoteCredentials().UserName);
    }
}
