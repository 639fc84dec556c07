using System;
using System.IO;
using TorbeRo.Base;
using Xunit;

public class LoggerTests
{
    /// <summary>
    /// The console's start sequence (003 Launcher.Main): events are kept in memory until the log
    /// file is known, then written at the configured level; later events go straight to the file.
    /// </summary>
    [Fact]
    public void BuffersUntilLogFileIsSetThenWritesAtConfiguredLevel()
    {
        string file = Path.Combine(Path.GetTempPath(), "BaseTests-" + Guid.NewGuid().ToString("N"), "console.log");
        TordaFenLogger log = TordaFenLogger.GetLogger("Console");

        TordaFenLogger.InMemoryEventListSize = 50;
        log.Notice("ConsoleMain", new object[0]);
        log.Debug("early debug");
        log.Warn("early warning");
        Assert.False(File.Exists(file));
        Assert.Contains("early debug", TordaFenLogger.GetInMemoryEvents());

        TordaFenLogger.LogFileName = file;
        TordaFenLogger.LoggingLevel = LoggingLevel.Warning;
        TordaFenLogger.SaveInMemoryEvents(LoggingLevel.Warning);
        log.Info("late info");
        log.Error("late error");
        TordaFenLogger.LogFileName = null;

        string text = File.ReadAllText(file);
        Assert.Contains("early warning", text);
        Assert.Contains("late error", text);
        Assert.DoesNotContain("early debug", text);
        Assert.DoesNotContain("late info", text);
        Assert.True(text.IndexOf("early warning", StringComparison.Ordinal) < text.IndexOf("late error", StringComparison.Ordinal));
        Directory.Delete(Path.GetDirectoryName(file), true);
    }
}
