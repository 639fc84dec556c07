/*
 * Runs the notifier's command loop over a shared component collection. The constructor only
 * creates the empty collection. Component types must be registered through Components before Run,
 * because Run looks up the JobParser and JobExecutor there. Run registers the two command types
 * with the executor, then passes each command text the parser returns to the executor until the
 * parser reports none. Dispose disposes each component in the collection that implements
 * IDisposable.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Cyleno.Backup.Common;
using Cyleno.Backup.Notifier.TorbeRo;
using Cyleno.Backup.Notifier.Standard;

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Received command execution bootstrapper.
    /// </summary>
    internal class Application : IApplication
    {
        /// <summary>
        /// Holds component collection.
        /// </summary>
        private readonly Components _components;

        /// <summary>
        /// Initializes a new instance of the <see cref="Application"/> class.
        /// </summary>
        public Application()
        {
            Log.Message("[NOTIFIER] Creating application...");

            _components = new Components();
        }

        /// <summary>
        /// Command prototype collection.
        /// </summary>
        private static IEnumerable<Type> Commands
        {
            get
            {
				yield return typeof(PrerequisitesCheck);

                yield return typeof(CreateSession);
            }
        }

        #region IApplication Members

        /// <inheritdoc/>
        public IComponents Components
        {
            get
            {
                return _components;
            }
        }

        /// <inheritdoc/>
        public void Run()
        {
            Log.Message("[NOTIFIER] Runnning application...");

            // Create services...

            JobParser parser = _components.Find<JobParser>();

            JobExecutor executor = _components.Find<JobExecutor>();

            executor.Commands.Register(Commands);

            // Run parser...

            while (true)
            {
                Log.Message("[NOTIFIER] Waiting for command...");

                string command;

                // Wait returns false when CTRL+C is detected, when input reaches end of stream or
                // when a (stop) line arrives, and Run then returns normally rather than throwing.
                if (!parser.Wait(out command))
                {
                    return;
                }

                // Run executor...

                Log.Message("[NOTIFIER] Executing command...");

                Log.Message("[NOTIFIER] Command {0}", command);

                // The command is the text of all lines collected before an (exec) line, passed as
                // one string.
                executor.Execute(command);
            }
        }

        #endregion

        #region IDisposable Members

        /// <inheritdoc/>
        public void Dispose()
        {
            Log.Message("[NOTIFIER] Disposing application...");

            // Components that do not implement IDisposable are skipped, and disposal follows the
            // collection's enumeration order.
            foreach (IDisposable component in _components.OfType<IDisposable>())
            {
                component.Dispose();
            }
        }

        #endregion
    }
}
