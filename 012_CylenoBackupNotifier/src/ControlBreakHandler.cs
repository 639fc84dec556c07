/*
 * Turns Ctrl+C into a polled flag: the key press sets a named manual-reset event and cancels the
 * default termination, and Cancelled checks the event without blocking.
 */
using System;
using System.Threading;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    internal class ControlBreakHandler : IComponent, IDisposable
    {
        /// <summary>
        /// Static, so every instance in the process shares one handle; the name lets another
        /// process that opens the same name see the same event.
        /// </summary>
        private static EventWaitHandle _cancelEvent;

        public ControlBreakHandler(IComponents components)
        {
            Log.Message("[NOTIFIER] Creating component (TypeName='{0}', Id='{1}')", GetType().Name, Id.ToString(@"B").ToUpper());

            if (_cancelEvent == null)
            {
                _cancelEvent = new EventWaitHandle(false,
                                                   EventResetMode.ManualReset,
                                                   @"{6DD2B350-D0A1-461B-8656-1676B63E5606}");
            }
            Console.CancelKeyPress += OnCancelKeyPress;
        }

        public void Dispose()
        {
            Log.Message("[NOTIFIER] Disposing component (TypeName='{0}')", GetType().Name);

            if (_cancelEvent != null)
            {
                _cancelEvent.Dispose();
                _cancelEvent = null;
            }
        }

        public Guid Id
        {
            get { return new Guid(@"{819C078F-506E-44F7-A061-543643E400C7}"); }
        }

        public bool Cancelled
        {
            // WaitOne(0) returns immediately; a manual-reset event stays set, so once Ctrl+C is
            // pressed this stays true.
            get { return _cancelEvent.WaitOne(0); }
        }

        private static void OnCancelKeyPress(object sender, ConsoleCancelEventArgs args)
        {
            _cancelEvent.Set();
            // Setting Cancel keeps the process running so the cancellation can be handled through
            // Cancelled.
            args.Cancel = true;
        }
    }
}
