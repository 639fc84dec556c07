using System;
using System.IO;
using System.Threading;
using TorbeRo.Backup.Engine.Cloud.Connection;
using Xunit;

public class BackupQueueTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "engine-queue-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    [Fact]
    public void FinishedFolderUploadIsReportedToTheQueueListener()
    {
        string source = Path.Combine(folder, "source", "Documents");
        Directory.CreateDirectory(source);
        var connection = new FileSystemConnection { Path = Path.Combine(folder, "storage") };
        var item = new BackupFolder2(source, source, connection);
        // The history directory is built from the connection's cloud path for the current time.
        item.HistoryDirectory = connection.GetCloudPath(source, DateTime.UtcNow, true, false, null, string.Empty);
        var queue = new BackupQueue(false);
        var reported = new ManualResetEvent(false);
        BackupFolder2 record = null;
        // The record is stored before the event is set, so it is visible once the wait returns.
        queue.ConnectionRequested += (sender, e) => { record = e.Record; reported.Set(); };

        queue.ProcessItem(item);

        // Bounded at 20 seconds, so a listener that is never called fails the test.
        Assert.True(reported.WaitOne(TimeSpan.FromSeconds(20)));
        Assert.Same(item, record);
        Assert.Equal(FileSystemEvent.Changed, item.Status);
    }
}
