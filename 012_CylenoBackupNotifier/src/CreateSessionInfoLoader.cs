using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using Cyleno.Backup.Model;

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Create session information loader.
    /// </summary>
    internal static class CreateSessionInfoLoader
    {
        /// <summary>
        /// Loads log records collection.
        /// </summary>
        /// <param name="element">Root element of the log records collection.</param>
        /// <returns>Log records collection.</returns>
        private static IEnumerable<LogRecord> LoadLogRecords(XElement element)
        {
            // Log records are loaded lazily, so LogRecordLoader runs only when the sequence is
            // enumerated.
            return element.Elements("logrecord", true).Select(LogRecordLoader.Load);
        }

        /// <summary>
        /// Loads job name.
        /// </summary>
        /// <param name="element">Root element of the job name.</param>
        /// <returns>Job name value.</returns>
        private static string LoadJobName(XElement element)
        {
            // A missing element gives an empty name, not null.
            return (string)element.Element("jobname", true) ?? string.Empty;
        }

        /// <summary>
        /// Loads initiator name.
        /// </summary>
        /// <param name="element">Root element of the initiator name.</param>
        /// <returns>Initiator name value.</returns>
        private static string LoadInitiatorName(XElement element)
        {
            return (string)element.Element("initiatorname", true) ?? string.Empty;
        }

        /// <summary>
        /// Loads start time.
        /// </summary>
        /// <param name="element">Root element of the start time.</param>
        /// <returns>Start time.</returns>
        private static System.DateTime LoadStartTime(XElement element)
        {
            // A missing start time becomes DateTime.MinValue. Malformed text makes the cast throw
            // FormatException.
            return (System.DateTime?)element.Element("starttime", true) ?? System.DateTime.MinValue;
        }

        /// <summary>
        /// Loads end time.
        /// </summary>
        /// <param name="element">Root element of the end time.</param>
        /// <returns>End time.</returns>
        private static System.DateTime LoadEndTime(XElement element)
        {
            // The end time follows the same rule: MinValue when missing, and a throw when
            // unparsable.
            return (System.DateTime?)element.Element("endtime", true) ?? System.DateTime.MinValue;
        }

        /// <summary>
        /// Loads result.
        /// </summary>
        /// <param name="element">Root element of the result.</param>
        /// <returns>Result value.</returns>
        /// <exception cref="RuntimeException">Invalid result.</exception>
        private static CBaseSessionInfo.EResult LoadResult(XElement element)
        {
            string value = (string)element.Element("result", true) ?? string.Empty;

            // Matching ignores case, and the text is not trimmed. "success" maps to ESucceeded.
            switch (value.ToLower())
            {
                case "none":

                    return CBaseSessionInfo.EResult.ENone;
                
                case "success":
                
                    return CBaseSessionInfo.EResult.ESucceeded;
                
                case "warning":
                
                    return CBaseSessionInfo.EResult.EWarning;
                
                case "failed":
                
                    return CBaseSessionInfo.EResult.EFailed;

                default:

                    break;
            }

            // A missing result also ends here, since it becomes an empty string.
            throw new RuntimeException("Invalid integration result '{0}'", value);
        }

        /// <summary>
        /// Loads create session information.
        /// </summary>
        /// <param name="element">Root element of the create session information data.</param>
        /// <returns>Create session information.</returns>
        public static CreateSessionInfo Load(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // Arguments are evaluated in order, so a bad start time is reported before a bad
            // result.
            return new CreateSessionInfo

            (

                LoadJobName(element),

                LoadInitiatorName(element),

                LoadStartTime(element),

                LoadEndTime(element),

                LoadResult(element),

                LoadLogRecords(element)

            );
        }
    }
}
