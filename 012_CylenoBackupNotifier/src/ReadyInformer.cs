/*
 * Prints "(ready)" to standard output as soon as it is constructed, so its place in the
 * registration order decides when that marker appears.
 */
using System;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    internal class ReadyInformer : IComponent
    {
        public ReadyInformer(IComponents components)
        {
            Log.Message("[NOTIFIER] Creating component (TypeName='{0}', Id='{1}')", GetType().Name, Id.ToString(@"B").ToUpper());

            Console.WriteLine(@"(ready)");
        }

        public Guid Id
        {
            get { return new Guid(@"{DD6D65C7-46ED-413B-931F-5AA7B8CE98D5}"); }
        }
    }
}
