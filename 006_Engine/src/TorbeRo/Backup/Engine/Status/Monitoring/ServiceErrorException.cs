using System;
using TorbeRo.Backup.Engine.Properties;

public class ServiceErrorException : Exception
{
    internal ErrorInfo Details { get; private set; }

    /// <summary>
    /// The service's error text becomes the exception message, and the full error is kept in
    /// Details.
    /// </summary>
    internal ServiceErrorException(ErrorInfo error)
        : base(error.Message)
    {
        Details = error;
    }
}

namespace TorbeRo.Backup.Engine.Status.Monitoring
{
    [System.Reflection.Obfuscation(Exclude = true, Feature = "+rename(mode=cecil:decodable)")]
    /// <summary>
    /// Represents error of communication with background service that performs actual backup plans work.
    /// </summary>
    public class ServiceCommunicationException : ServiceErrorException
    {
        /// <summary>
        /// Always carries the fixed service-unavailable resource text.
        /// </summary>
        internal ServiceCommunicationException()
            : base(new ErrorInfo(Resources.errorBackupServiceInavailable))
        {
        }
    }
}
