using System;

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Application component contract.
    /// </summary>
    internal interface IComponent
    {
        /// <summary>
        /// Gets component identifier.
        /// </summary>
        Guid Id
        {
            // Every component supplies a fixed GUID for lookup.
            get;
        }
    }
}
