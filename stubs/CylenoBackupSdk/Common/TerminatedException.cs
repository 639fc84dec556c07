// Stand-in for the host product's SDK: Cyleno.Backup.Common.TerminatedException (work stopped by the user).
using System;

namespace Cyleno.Backup.Common
{
    public class TerminatedException : Exception
    {
        public TerminatedException()
        {
        }

        public TerminatedException(string message) : base(message)
        {
        }
    }
}
