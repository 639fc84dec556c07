using System;

namespace TorbeRo.Backup.Engine.Status.Monitoring
{
    /// <summary>
    /// The service holds no VMware session with the id a call names (it ended or never existed).
    /// </summary>
    public class VMInstanceNotFoundException : Exception
    {
        public VMInstanceNotFoundException(string message) : base(message)
        {
        }
    }
}
