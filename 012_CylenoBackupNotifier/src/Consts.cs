namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Constant values.
    /// </summary>
    internal static class Consts
    {
        /// <summary>
        /// Successful result exit code.
        /// </summary>
        public const int Succedded = 0x00000000;

        /// <summary>
        /// Unsuccessful result exit code.
        /// </summary>
        public const int Failed = 0x000000FF;

        /// <summary>
        /// Unexpected behavior exit code.
        /// </summary>
        public const int Unexpected = 0x000000C8;

        /// <summary>
        /// CTRL+C detection event system name.
        /// </summary>
        public const string CancelEventName = "{6DD2B350-D0A1-461B-8656-1676B63E5606}";

        /// <summary>
        /// Log file name.
        /// </summary>
        public const string LogFileName = @"Util.CylenoBackupNotifier.log";

        /// <summary>
        /// Command stop action response.
        /// </summary>
        public const string StopAction = "(stop)";

        /// <summary>
        /// Command execution action response.
        /// </summary>
        public const string ExecAction = "(exec)";

        /// <summary>
        /// Done response.
        /// </summary>
        public const string DoneAnswer = "(done)";

        /// <summary>
        /// Error response.
        /// </summary>
        public const string ErrorAnswer = "(error)";
    }
}
