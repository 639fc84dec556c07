/*
 * Exception for a Windows server instance that was not found. It is built either from plain text
 * or from a ServiceFault, whose message it reuses and which it keeps in Fault.
 */
using System;
using System.Reflection;

namespace TorbeRo.Backup.Engine.Status.Monitoring
{
    [Obfuscation(Exclude=true, Feature="renaming")]
    public class WindowsServerInstanceNotFoundException : Exception
    {
        public ServiceFault Fault { get; set; }

        public WindowsServerInstanceNotFoundException(string message) : base(message) {    
        }
        public WindowsServerInstanceNotFoundException(ServiceFault fault) : base(fault.Message) 
        {
            this.Fault = fault;
        }
    }
}
