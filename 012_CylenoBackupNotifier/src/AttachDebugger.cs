using System;
using System.Diagnostics;
using System.Threading;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Debugger attacher.
    /// </summary>
    internal class AttachDebugger : IComponent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttachDebugger"/> class.
        /// </summary>
        /// <param name="components">Component collection.</param>
        public AttachDebugger(IComponents components)
        {
            Log.Message("[NOTIFIER] Creating component (TypeName='{0}', Id='{1}')", GetType().Name, Id.ToString("B").ToUpper());

            // In debug mode, construction blocks here until a debugger attaches, with no timeout.
            if (SOptions.Instance.DebugMode)
            {
                // Waiting for external debugger...

                while (!Debugger.IsAttached)
                {
                    // The attach state is polled every 100 ms.
                    Thread.Sleep(100);
                }
            }
        }

        #region IComponent Members

        /// <inheritdoc/>
        public Guid Id
        {
            get
            {
                return new Guid("{E0DDBCF3-3229-45AB-91E6-8C048E911E82}");
            }
        }

        #endregion
    }
}
