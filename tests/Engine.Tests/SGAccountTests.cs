using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Client.Tests;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using Xunit;
using File = System.IO.File;

public class SGAccountTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "engine-sg-" + Guid.NewGuid().ToString("N"));
    private readonly MotoServer moto = new MotoServer();

    public void Dispose()
    {
        SecurityGateway.AccessKeyId = SecurityGateway.SecretAccessKey = null;
        Environment.SetEnvironmentVariable("TORBERO_SG_STORAGE", null);
        moto.Dispose();
        if (Directory.Exists(folder))
            Directory.Delete(folder, true);
    }

    // A security gateway account on moto_server: refused while the gateway has no key pair; with one,
    // its client lists the bucket, and a file backed up through the engine lands in its folder.
    [Fact]
    public void AccountListsItsBucketAndTakesAFileThroughTheGateway()
    {
        string endpoint = "127.0.0.1:" + moto.Port;
        new WalrusConnection { ServicePoint = endpoint, Key = "testing", SecretKey = "testing", UseSSL = false }.CreateBucket("ada-bucket");
        Environment.SetEnvironmentVariable("TORBERO_SG_STORAGE", endpoint + "/ada-bucket");
        var account = new SGConnection { SGLogin = "ada@example.com", SGPassword = "secret", UseSSL = false, BackupPath = "host" };

        Assert.Throws<SecurityGateway403Exception>(() => account.GetRootFolders());
        SecurityGateway.AccessKeyId = "testing";
        SecurityGateway.SecretAccessKey = "testing";
        Assert.Contains("ada-bucket", account.GetRootFolders());
        account.GetBackupPathInfo();
        Assert.Equal("ada-bucket", account.Bucket);

        string source = Path.Combine(folder, "data");
        Directory.CreateDirectory(source);
        File.WriteAllText(Path.Combine(source, "a.txt"), "hello");
        var job = new FileBackupEngine(new Plan(), new CloudHistoryDatabase(account, false, false), null);
        var items = new List<BackupItem2>();
        job.AddTaskFinished((EventHandler<PayloadEventArgs<BackupItem2>>)((sender, e) => items.Add(e.Value)));
        var queue = new BackupQueue(false);
        var uploaded = new ManualResetEvent(false);
        queue.CloseConnectionRequested += (sender, e) => uploaded.Set();
        job.AddFile(source, source);
        queue.ProcessItem(Assert.Single(items));

        Assert.True(uploaded.WaitOne(TimeSpan.FromSeconds(20)));
        Assert.Single(new CloudHistoryDatabase(account, false, false).RootFolder().GetAllFiles());
    }
}
