using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using Xunit;
using File = System.IO.File;

public class LocalFolderAccountTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "engine-local-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    [Fact]
    public void BackedUpFileLandsUnderTheAccountPathAndIsListedBack()
    {
        string source = Path.Combine(folder, "home", "data");
        Directory.CreateDirectory(source);
        string file = Path.Combine(source, "a.txt");
        File.WriteAllText(file, "hello");
        // A fixed write time gives the cloud path computed below the same timestamp as the upload.
        File.SetLastWriteTimeUtc(file, new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc));
        string store = Path.Combine(folder, "store");
        var account = new FileSystemConnection { Path = store, BackupPath = "host" };
        var job = new FileBackupEngine(new Plan(), new CloudHistoryDatabase(account, false, false), null);
        var items = new List<BackupItem2>();
        // The test expects AddFile to raise TaskFinished before it returns, since items is read
        // straight after.
        job.AddTaskFinished((EventHandler<PayloadEventArgs<BackupItem2>>)((sender, e) => items.Add(e.Value)));
        var queue = new BackupQueue(false);
        var uploaded = new ManualResetEvent(false);
        // CloseConnectionRequested is taken as the end of the upload.
        queue.CloseConnectionRequested += (sender, e) => uploaded.Set();

        job.AddFile(source, source);
        queue.ProcessItem(Assert.Single(items));

        Assert.True(uploaded.WaitOne(TimeSpan.FromSeconds(20)));
        string historyPath = HistoryPathHelper.GetHistoryPathFromLocal(file);
        Assert.Equal(file, HistoryPathHelper.GetLocalPathFromHistory(historyPath));
        // Backslashes in the label are turned into slashes so it can be compared with a filesystem
        // path.
        string stored = account.GetCloudPath(historyPath, File.GetLastWriteTimeUtc(file), false, false, null, string.Empty).Label.Replace('\\', '/');
        // Path.Combine would drop everything before a rooted part, so the leading slash is
        // trimmed. For /tmp/x/home/data/a.txt the file lands under
        // store/<prefix>host/tmp/x/home/data/a.txt$/.
        Assert.StartsWith(Path.Combine(store, EngineSettings.S3FolderPrefix + "host", file.TrimStart('/') + "$") + "/", stored);
        Assert.Equal("hello", File.ReadAllText(stored));
        FolderNode listed = new CloudHistoryDatabase(account, false, false).RootFolder();
        Assert.Single(listed.GetAllFiles());
        // The single top folder listed back has the id "/" plus the first segment of the history
        // path.
        Assert.Equal("/" + historyPath.Split('\\')[0], ((BackupItem)Assert.Single(listed.GetFolders())).Id);
    }

    [Fact]
    public void CancelledJobCollectsNoFile()
    {
        string source = Path.Combine(folder, "data");
        Directory.CreateDirectory(source);
        File.WriteAllText(Path.Combine(source, "a.txt"), "hello");
        var account = new FileSystemConnection { Path = Path.Combine(folder, "store"), BackupPath = "host" };
        var cancel = new CancelToken();
        var job = new FileBackupEngine(new Plan(), new CloudHistoryDatabase(account, false, false), cancel);
        var items = new List<BackupItem2>();
        job.AddTaskFinished((EventHandler<PayloadEventArgs<BackupItem2>>)((sender, e) => items.Add(e.Value)));

        // The job is cancelled before it starts, so AddFile must raise no TaskFinished at all.
        cancel.Cancel();
        job.AddFile(source, source);

        Assert.Empty(items);
    }
}
