/*
 * Writes lines to standard output, the channel that carries command results and JobExecutor's
 * "(done)" and "(error)" markers.
 */
using System;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    internal class OutputAdapter : IComponent
    {
        public OutputAdapter(IComponents components)
        {
            Log.Message("[NOTIFIER] Creating component (TypeName='{0}', Id='{1}')", GetType().Name, Id.ToString(@"B").ToUpper());
        }

        public void WriteLine(string output)
        {
            Console.Out.WriteLine(output);
        }

        public void WriteLine(string format, params object[] args)
        {
            // Goes through string.Format, so literal braces in format must be doubled.
            WriteLine(string.Format(format, args));
        }

        public void WriteLine()
        {
            WriteLine(string.Empty);
        }

        public Guid Id
        {
            get { return new Guid(@"{FE74BA12-227D-47B1-8480-48ACB5367DF8}"); }
        }
    }
}
