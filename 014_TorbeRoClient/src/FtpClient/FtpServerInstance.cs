using System;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

namespace TorbeRo.Client.FtpClient
{
    /// <summary>FTP account (not written yet, see PendingClient).</summary>
    public class FtpServerInstance : PendingClient
    {
        public FtpServerInstance(Settings settings) : base(settings) { }
    }

    public class FtpCommandFactory : CommandFactory
    {
        private static readonly FtpCommandFactory instance = new FtpCommandFactory();

        public static FtpCommandFactory Create() { return instance; }

        /// <summary>Transfers check the server's replies for errors.</summary>
        public static bool DefaultIsCheckErrors { get; set; }
    }

    /// <summary>A request to the FTP server failed.</summary>
    public class FtpLightWebException : Exception
    {
        public FtpLightWebException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>A listing of the FTP server could not be read.</summary>
    public class FtpParseException : Exception
    {
        public FtpParseException(string message, Exception inner = null) : base(message, inner) { }
    }
}
