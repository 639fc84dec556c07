// Stand-in for the host product's SDK: where the stand-in keeps its data (not part of the real SDK).
// The folder is the environment variable CYLENO_BACKUP_DATA, else "CylenoBackupData" beside the program.
// It holds the session store CylenoBackupDb.xml and the Logs folder.
using System;
using System.IO;
using System.Reflection;

namespace Cyleno.Backup.Common
{
    public static class StandInSettings
    {
        public const string DataFolderVariable = "CYLENO_BACKUP_DATA";

        public static string DataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(DataFolderVariable);

                if (string.IsNullOrWhiteSpace(folder))
                {
                    Assembly entry = Assembly.GetEntryAssembly() ?? typeof(StandInSettings).Assembly;
                    folder = Path.Combine(Path.GetDirectoryName(entry.Location), "CylenoBackupData");
                }

                return folder;
            }
        }

        public static string StorePath
        {
            get { return Path.Combine(DataFolder, "CylenoBackupDb.xml"); }
        }

        internal static bool Flag(string variable)
        {
            string value = Environment.GetEnvironmentVariable(variable);

            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
