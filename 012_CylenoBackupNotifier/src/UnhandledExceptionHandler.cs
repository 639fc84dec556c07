/*
 * While registered, an unhandled exception in any thread of the process is logged as an error and
 * the process exits with code 200; Dispose removes the hook.
 */
using System;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    internal class UnhandledExceptionHandler : IComponent, IDisposable
    {
        public UnhandledExceptionHandler(IComponents components)
        {
            Log.Message("[NOTIFIER] Creating component (TypeName='{0}', Id='{1}')", GetType().Name, Id.ToString(@"B").ToUpper());

            // The handler is static, so the method subscribed here is the same one Dispose
            // removes.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
        }

        public void Dispose()
        {
            Log.Message("[NOTIFIER] Disposing component (TypeName='{0}')", GetType().Name);

            AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
        }

        public Guid Id
        {
            get { return new Guid(@"{A20DFE25-4CF1-41A2-ACCF-6908632508AE}"); }
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Log.Error("[NOTIFIER] Cyleno Backup & Replication Notifier utility is unexpectably terminated");

            Environment.Exit(200);
        }
    }
}
