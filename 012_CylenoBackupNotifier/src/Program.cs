/*
 * Entry point that builds the application, registers its component types in a fixed order, runs
 * the command loop and turns the outcome into an exit code. The using block disposes the
 * application, and with it its disposable components, whether Run returns or throws. A normal end
 * or a TerminatedException gives 0, and any other exception is logged and gives 255.
 */
using System.Collections.Generic;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Command prompt program.
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// Component identifier collection.
        /// </summary>
        private static IEnumerable<System.Type> Components
        {
            get
            {
                yield return typeof(FileLogInitializator);

                // When debug mode is on, this component's constructor blocks until a debugger
                // attaches.
                yield return typeof(AttachDebugger);

                yield return typeof(ErrorAdapter);

                yield return typeof(OutputAdapter);

                yield return typeof(UnhandledExceptionHandler);

                yield return typeof(ControlBreakHandler);

                // HeaderInformer's constructor looks up OutputAdapter, so OutputAdapter is listed
                // ahead of it.
                yield return typeof(HeaderInformer);

                yield return typeof(ReadyInformer);

                yield return typeof(JobParser);

                yield return typeof(JobExecutor);
            }
        }

        /// <summary>
        /// Program entry-point.
        /// </summary>
        /// <param name="args">Command line arguments.</param>
        /// <returns>Exit code.</returns>
        [System.STAThread]
        private static int Main(string[] args)
        {
            try
            {
                // Read and execute commands.

                using (IApplication app = new Application())
                {
                    // Registration of component types.

                    app.Components.Register(Components);

                    // Running application.

                    app.Run();
                }

                return Consts.Succedded;
            }
            catch (TerminatedException)
            {
                Log.Message("[NOTIFIER] Cyleno Backup & Replication Notifier utility is terminated by user");

                return Consts.Succedded;
            }
            catch (System.Exception e)
            {
                Log.Exception(e, "[NOTIFIER] Cyleno Backup & Replication Notifier utility is terminated by exception");

                // Failed is 0xFF, which is exit code 255.
                return Consts.Failed;
            }
        }
    }
}
