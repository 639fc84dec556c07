/*
 * Reports errors on standard error: each error becomes an ErrorInfo, is turned into XML by
 * ErrorInfoSaver and written out, keeping error reports apart from the results OutputAdapter
 * writes to standard output.
 */
using System;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    internal class ErrorAdapter : IComponent
    {
        public ErrorAdapter(IComponents components)
        {
            Log.Message("[NOTIFIER] Creating component (TypeName='{0}', Id='{1}')", GetType().Name, Id.ToString(@"B").ToUpper());
        }

        private static void WriteLine(ErrorInfo errorInfo)
        {
            string xml = ErrorInfoSaver.Save(errorInfo);

            Console.Error.WriteLine(xml);
        }

        public void WriteLine<T>(string format, params object[] args) where T : Exception
        {
            // Uses the short type name of T, whereas the exception overload below uses the
            // namespace-qualified name.
            ErrorInfo errorInfo = new ErrorInfo(typeof(T).Name, string.Format(format, args));

            WriteLine(errorInfo);
        }

        public void WriteLine(Exception ex)
        {
            if (ex == null)
            {
                throw new ArgumentNullException(@"ex");
            }

            ErrorInfo errorInfo = new ErrorInfo(ex.GetType().FullName, ex.Message);

            WriteLine(errorInfo);
        }

        public Guid Id
        {
            get { return new Guid(@"{43D2BF4E-3AA3-4345-B47B-C01505BA1DD0}"); }
        }
    }
}
