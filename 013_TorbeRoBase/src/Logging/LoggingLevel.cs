namespace TorbeRo.Base
{
    /// <summary>
    /// Level of the program's log file, ordered from quietest to most verbose, so settings can be
    /// compared with &lt; and &gt; (the engine logs a pre/post action's output only above Min).
    /// Warn/Warning, Normal/Information and Full/ReadOnlyOperations are older and newer names of
    /// the same file threshold. Normal is Information (the console's logging page finds the
    /// engine's default level among its items); the others keep distinct values so a saved setting
    /// reads back as written.
    /// </summary>
    public enum LoggingLevel
    {
        Off = 0,
        Error = 1,
        Min = 2,
        Warn = 3,
        Warning = 4,
        Normal = Information,
        Information = 6,
        ReadOnlyOperations = 7,
        Full = 8,
        Debug = 9,
        Trace = 10,
    }
}
