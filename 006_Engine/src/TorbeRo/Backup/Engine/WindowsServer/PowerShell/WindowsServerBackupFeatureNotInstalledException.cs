using System;

namespace TorbeRo.Backup.Engine.WindowsServer.PowerShell
{
    /// <summary>
    /// The Windows Server Backup feature is not installed, so a system image backup cannot run;
    /// the scheduler reports it as an OperationFault.
    /// </summary>
    public class WindowsServerBackupFeatureNotInstalledException : Exception
    {
        public WindowsServerBackupFeatureNotInstalledException()
        {
        }

        public WindowsServerBackupFeatureNotInstalledException(string message) : base(message)
        {
        }

        public WindowsServerBackupFeatureNotInstalledException(OperationFault fault)
            : base(fault == null ? null : fault.Message)
        {
            Fault = fault;
        }

        public OperationFault Fault { get; private set; }
    }
}
