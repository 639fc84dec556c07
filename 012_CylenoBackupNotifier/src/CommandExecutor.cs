/*
 * Runs one command element: it reads the group and name attributes, resolves them to a type
 * through ICommands, creates an instance, loads the element into it and writes the returned string
 * to standard output via OutputAdapter. JobExecutor creates one executor per job text and calls
 * Execute for each command element in document order.
 */
using System;
using System.Xml.Linq;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    internal class CommandExecutor
    {
        private readonly ICommands _commands;
        private readonly OutputAdapter _outputAdapter;

        public CommandExecutor(OutputAdapter outputAdapter, ICommands commands)
        {
            if (outputAdapter == null)
            {
                throw new ArgumentNullException(@"outputAdapter");
            }

            if (commands == null)
            {
                throw new ArgumentNullException(@"commands");
            }

            _outputAdapter = outputAdapter;
            _commands = commands;
        }

        public void Execute(XElement element)
        {
            string groupName = (string) element.Attribute(@"group", true);
            string commandName = (string) element.Attribute(@"name", true);

            if (string.IsNullOrWhiteSpace(groupName))
            {
                throw new RuntimeException(@"Unspecified group in command '{0}'", element.Name);
            }

            if (string.IsNullOrWhiteSpace(commandName))
            {
                throw new RuntimeException(@"Unspecified name in command '{0}'", element.Name);
            }

            Type type = _commands.Find(groupName, commandName);

            if (type == null)
            {
                throw new RuntimeException(@"Cannot find command for group '{0}' and name '{1}'", groupName, commandName);
            }

            // The command type needs a public parameterless constructor; a type that does not
            // implement ICommand fails on this cast with InvalidCastException.
            ICommand command = (ICommand) Activator.CreateInstance(type);

            // Load must run before Execute, since commands such as CreateSession read the state
            // Load fills in.
            command.Load(element);

            string result = command.Execute();

            _outputAdapter.WriteLine(result);
        }
    }
}
