// Stand-in for the host product's SDK: Cyleno.Backup.Common.SOptions, the host's options.
// Read from the environment: CYLENO_BACKUP_DEBUG_MODE and CYLENO_BACKUP_MULTI_SESSION ("1" or "true").
namespace Cyleno.Backup.Common
{
    public class SOptions
    {
        private static readonly SOptions _instance = new SOptions();

        public static SOptions Instance
        {
            get { return _instance; }
        }

        public bool DebugMode
        {
            get { return StandInSettings.Flag("CYLENO_BACKUP_DEBUG_MODE"); }
        }

        public bool MultiSessionMode
        {
            get { return StandInSettings.Flag("CYLENO_BACKUP_MULTI_SESSION"); }
        }
    }
}
