/*
 * Pairs an error's type name with its message for ErrorInfoSaver; the type must not be blank,
 * while the message may be null or empty.
 */
using System;

namespace Cyleno.Backup.Notifier
{
    internal class ErrorInfo
    {
        public string Type { get; private set; }

        public string Message { get; private set; }

        public ErrorInfo(string type, string message)
        {
            if (string.IsNullOrWhiteSpace(type))
            {
                throw new ArgumentNullException(@"type");
            }

            Type = type;
            Message = message;
        }
    }
}
