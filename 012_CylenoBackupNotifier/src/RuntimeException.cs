/*
 * The program's error type; a single string argument selects the message overload, so braces in it
 * are not treated as format items.
 */
using System;

namespace Cyleno.Backup.Notifier
{
    internal class RuntimeException : ApplicationException
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }

        public RuntimeException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }
    }
}
