using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TorbeRo.Base;
using Xunit;

public class ThreadPoolTests
{
    /// <summary>
    /// The scheduler's watch of a plan folder (005 ProjectWatcher): a plan file written there reaches
    /// the callback, other files do not, and changes that come while the file's callback runs are
    /// folded into one more call after it, never a second call at the same time.
    /// </summary>
    [Fact]
    public void PlanFileChangesWhileHandledAreFoldedIntoOneMoreCall()
    {
        string folder = Path.Combine(Path.GetTempPath(), "BaseTests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        var release = new ManualResetEvent(false);
        var firstCall = new ManualResetEvent(false);
        var names = new List<string>();
        int running = 0, maxRunning = 0;

        using (var pool = new SingleLaunchingThreadPool(folder, "*.cbb", SingleLaunchingThreadPool.ChangeKinds.All))
        {
            pool.Callback += (sender, e) =>
            {
                int now = Interlocked.Increment(ref running);
                lock (names)
                {
                    names.Add(e.Name);
                    maxRunning = Math.Max(maxRunning, now);
                }
                firstCall.Set();
                release.WaitOne();
                Interlocked.Decrement(ref running);
            };

            string plan = Path.Combine(folder, "plan.cbb");
            File.WriteAllText(Path.Combine(folder, "other.txt"), "x");
            File.WriteAllText(plan, "1");
            Assert.True(firstCall.WaitOne(10000));
            for (int i = 2; i <= 4; i++)
            {
                File.AppendAllText(plan, i.ToString());
                Thread.Sleep(100);
            }
            Thread.Sleep(1000);
            release.Set();
            Thread.Sleep(2000);
        }

        Assert.Equal(new[] { "plan.cbb", "plan.cbb" }, names.ToArray());
        Assert.Equal(1, maxRunning);
        Directory.Delete(folder, true);
    }
}
