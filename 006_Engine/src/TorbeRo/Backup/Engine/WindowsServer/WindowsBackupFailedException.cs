using System;
using System.Management.Automation;
using System.Reflection;
using TorbeRo.S3Client.Exceptions;

namespace TorbeRo.Backup.Engine.WindowsServer
{
    /// <summary>
    /// An exception that is thrown if windows backup fails
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class WindowsBackupFailedException : Exception
    {
        /// <summary>
        /// ErrorDescription becomes the exception message and must be a string, or the cast throws.
        /// </summary>
        private WindowsBackupFailedException(PSObject psObject)
            : base((string) psObject.Members["ErrorDescription"].Value)
        {
            WindowsBackupJob = new Cs(psObject);
        }

        public Cs WindowsBackupJob { get; private set; }

        /// <summary>
        /// Tries to create exception from windows backup job. Returns null if no exceptions.
        /// </summary>
        /// <param name="job">Windows backup job</param>
        public static WindowsBackupFailedException CreateFromWBJob(PSObject job)
        {
            // Only a finished job carries a final HResult, so any other state throws rather than
            // returning null.
            String jobState = job.Members["JobState"].Value.ToString();

            // must never happen
            if (jobState != "Completed")
            {
                throw new InvalidObjectStateException(string.Format("Backup job state is {0} which was not expected", jobState));
            }

            // HResult is a hexadecimal string, so "0" gives 0 and "80070005" gives a negative int.
            // Text that is not hex throws FormatException.
            int errorCode = Convert.ToInt32((string)job.Members["HResult"].Value, 16);

            // Zero means the completed job succeeded, so the caller gets null instead of an
            // exception.
            return errorCode == 0 ? null : new WindowsBackupFailedException(job);
        }

    }
}
