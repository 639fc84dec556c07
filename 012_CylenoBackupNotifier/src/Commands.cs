using System;
using System.Linq;
using System.Collections.Generic;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
	/// <summary>
	/// Command store.
	/// </summary>
	internal class Commands : ICommands
	{
		/// <summary>
		/// Holds prototype collection.
		/// </summary>
		private readonly IList<System.Type> _commands;

		/// <summary>
		/// Initializes a new instance of the <see cref="Commands"/> class.
		/// </summary>
		public Commands()
		{
			Log.Message("[NOTIFIER] Creating commands...");

			_commands = new List<System.Type>();
		}

		#region ICommands Members

		/// <summary>
		/// Registers commands.
		/// </summary>
		/// <param name="commands">Command collection.</param>
		/// <exception cref="System.ArgumentNullException">Commands is null.</exception>
		public void Register(IEnumerable<System.Type> commands)
		{
			if (commands == null)
			{
				throw new ArgumentNullException("commands");
			}

			foreach (System.Type command in commands)
			{
				Register(command);
			}
		}

		/// <summary>
		/// Registers command.
		/// </summary>
		/// <param name="command">Command.</param>
		/// <exception cref="System.ArgumentNullException">Command is null.</exception>
		/// <exception cref="System.ArgumentException">Command is not inherited from <see cref="ICommand"/>.</exception>
		/// <exception cref="System.ApplicationException">Command is already registered.</exception>
		public void Register(System.Type command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			// The interface is matched by simple name only, so an unrelated interface named
			// ICommand would also pass.
			if (command.GetInterface(typeof(ICommand).Name) == null)
			{
				throw new ArgumentException("command");
			}

			// Group and name come from the type's attribute, not from an instance.
			CommandAttribute attribute = CommandAttribute.Extract(command);

			// A group and name pair may be registered only once, compared without case. A
			// duplicate throws ApplicationException.
			if (Find(attribute.Group, attribute.Name) != null)
			{
				throw new ApplicationException();
			}

			Log.Message("[NOTIFIER] Registering command (TypeName='{0}', Group='{1}', Name='{2}')", command.Name, attribute.Group, attribute.Name);

			// The list keeps registration order, and Find returns the first match.
			_commands.Add(command);
		}

		/// <summary>
		/// Finds command prototype by the prototype type.
		/// </summary>
		/// <param name="command">Command prototype type.</param>
		/// <returns>Command prototype.</returns>
		public System.Type Find(System.Type command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			// This looks up whichever registered type has the same group and name, which may
			// differ from the type passed in.
			CommandAttribute attribute = CommandAttribute.Extract(command);

			return Find(attribute.Group, attribute.Name);
		}

		/// <summary>
		/// Find command by the command group and the command name.
		/// </summary>
		/// <param name="group">Command group.</param>
		/// <param name="name">Command name.</param>
		/// <returns>Command type.</returns>
		/// <exception cref="System.ArgumentNullException">Group is null -or- name is null.</exception>
		public System.Type Find(string group, string name)
		{
			if (string.IsNullOrWhiteSpace(group))
			{
				throw new ArgumentNullException("group");
			}

			if (string.IsNullOrWhiteSpace(name))
			{
				throw new ArgumentNullException("name");
			}

			// The attribute is read again for every registered type on each lookup. Comparison
			// uses the current culture, ignoring case.
			return

			(

				from command in _commands

				select new { command, attribute = CommandAttribute.Extract(command) } into e
				
				where string.Compare(e.attribute.Group, @group, StringComparison.CurrentCultureIgnoreCase) == 0 && 
				      string.Compare(e.attribute.Name, name, StringComparison.CurrentCultureIgnoreCase) == 0

				select e.command

			).FirstOrDefault();
		}

        /// <summary>
        /// Clears commands.
        /// </summary>
        public void Clear()
        {
            _commands.Clear();
        }

		#endregion
	}
}
