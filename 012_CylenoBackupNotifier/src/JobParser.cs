using System;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Job parser.
    /// </summary>
    internal class JobParser : IComponent
    {
        /// <summary>
        /// Matches input stream command for the stop mode.
        /// </summary>
        private static Regex _stop = new Regex(@"^\s*\(stop\)\s*$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Matches input stream command for the execution mode.
        /// </summary>
        private static Regex _exec = new Regex(@"^\s*\(exec\)\s*$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Holds component collection.
        /// </summary>
        private readonly IComponents _components;

        /// <summary>
        /// Initializes a new instance of the <see cref="JobParser"/> class.
        /// </summary>
        /// <param name="components">Component collection.</param>
        /// <exception cref="System.ArgumentNullException">Components is null.</exception>
        public JobParser(IComponents components)
        {
            Log.Message("[NOTIFIER] Creating component (TypeName='{0}', Id='{1}')", GetType().Name, Id.ToString("B").ToUpper());

            if (components == null)
            {
                throw new ArgumentNullException("components");
            }

            _components = components;
        }

        #region IComponent Members

        /// <summary>
        /// Waits for the command.
        /// </summary>
        /// <param name="command">Command.</param>
        /// <returns>Yes - command is available, No - exit code is available.</returns>
        public bool Wait(out string command)
        {
            // Get component instances.

            ControlBreakHandler breakable = _components.Find<ControlBreakHandler>();

            OutputAdapter output = _components.Find<OutputAdapter>();

            // Input buffer.

            StringBuilder commandBuilder = new StringBuilder();

            // Parse loop.

            while (true)
            {
                // The 250 ms pause before each read keeps the loop from spinning on empty input.
                Thread.Sleep(250);

                // Check control break request.

                if (breakable.Cancelled)
                {
                    Log.Message("[NOTIFIER] CTRL+C request is detected");

                    break;
                }

                // Check user input.

                string text = Console.In.ReadLine();

                if (text == null)
                {
                    Log.Message("[NOTIFIER] Input stream is closed");

                    break;
                }

                if (string.IsNullOrEmpty(text))
                {
                    continue;
                }

                // "(stop)" and "(exec)" match only as a whole line, ignoring case and surrounding
                // spaces.
                if (_stop.IsMatch(text))
                {
                    Log.Message("[NOTIFIER] {0} request is detected", Consts.StopAction);

                    // Stop still answers "(done)" before returning false.
                    output.WriteLine(Consts.DoneAnswer);

                    break;
                }

                if (_exec.IsMatch(text))
                {
                    Log.Message("[NOTIFIER] {0} request is detected", Consts.ExecAction);

                    // "(done)" is sent before the buffered text is checked, so an empty exec is
                    // also acknowledged.
                    output.WriteLine(Consts.DoneAnswer);

                    command = commandBuilder.ToString();

                    // An empty batch keeps waiting instead of returning. The buffer is not
                    // cleared.
                    if (string.IsNullOrWhiteSpace(command))
                    {
                        Log.Warning("[INTERGRATOR] No jobs to execute");

                        continue;
                    }

                    return true;
                }

                // Any other non-empty line is buffered with a line break until exec arrives.
                commandBuilder.AppendLine(text);
            }

            // The out parameter must be assigned before returning false.
            command = string.Empty;

            return false;
        }

        /// <inheritdoc/>
        public Guid Id
        {
            get
            {
                return new Guid("{7752D3FF-CB2E-4984-8E72-16A4B96FD18F}");
            }
        }

        #endregion
    }
}
