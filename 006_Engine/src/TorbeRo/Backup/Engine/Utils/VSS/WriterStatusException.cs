/*
 * Exception for a VSS writer's status. The constructor is private, so it is built only through
 * CreateStatusException; it keeps the VssWriterStatusInfo and takes its message from a resource
 * format string. GenerateErrorMessage is separate and renders the same info as multi-line text.
 */
using System;
using System.Linq;
using System.Text;
using Alphaleonis.Win32.Vss;

namespace TorbeRo.Backup.Engine.Utils.VSS
{
    [System.Reflection.Obfuscation]
    public class WriterStatusException : Exception
    {
        public VssWriterStatusInfo StatusInfo { get; private set; }

        private WriterStatusException(string message, string writerName, VssWriterStatusInfo info)
            : base(string.Format(message, writerName, info.State, info.Failure))
        {
            StatusInfo = info;
        }

        public static string GenerateErrorMessage(VssWriterStatusInfo info)
        {
            StringBuilder errorMessage = new StringBuilder();

            errorMessage.Append("Name: ");
            errorMessage.AppendLine(info.Name);

            errorMessage.Append("InstanceId: ");
            errorMessage.AppendLine(info.InstanceId.ToString());

            errorMessage.Append("ClassId: ");
            errorMessage.AppendLine(info.ClassId.ToString());

            errorMessage.Append("State: ");
            errorMessage.AppendLine(info.State.ToString());

            // ApplicationErrorCode is nullable, and its line is left out when it has no value;
            // every other field always gets a line.
            if (info.ApplicationErrorCode != null)
            {
                errorMessage.Append("ApplicationErrorCode: ");
                errorMessage.AppendLine(info.ApplicationErrorCode.Value.ToString());
            }

            errorMessage.Append("ApplicationErrorMessage: ");
            errorMessage.AppendLine(info.ApplicationErrorMessage);

            errorMessage.Append("Failure: ");
            errorMessage.AppendLine(info.Failure.ToString());

            return errorMessage.ToString();
        }

        public static WriterStatusException CreateStatusException(string writerName, VssWriterStatusInfo info)
        {
            return new WriterStatusException(Properties.Resources.VSSWriterStatusExceptionMessage, writerName, info);
        }
    }
}
