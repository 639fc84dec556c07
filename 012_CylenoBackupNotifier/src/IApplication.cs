using System;

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Command execution bootstrapper contract.
    /// </summary>
    internal interface IApplication : IDisposable
    {
        /// <summary>
        /// Gets component collection.
        /// </summary>
        IComponents Components { get; }

        /// <summary>
        /// Starts application.
        /// </summary>
        void Run();
    }
}
