using System;
using System.Collections.Generic;

namespace Cyleno.Backup.Notifier
{
	/// <summary>
	/// Command collection contract.
	/// </summary>
	internal interface ICommands
	{
		/// <summary>
		/// Registers command prototypes.
		/// </summary>
		/// <param name="commands">Command prototype collection.</param>
		void Register(IEnumerable<Type> commands);

		/// <summary>
		/// Registers single command prototype.
		/// </summary>
		/// <param name="command">Command prototype type.</param>
		void Register(Type command);

		/// <summary>
		/// Finds command prototype by the prototype type.
		/// </summary>
		/// <param name="command">Command prototype type.</param>
		/// <returns>Command prototype.</returns>
		Type Find(Type command);

		/// <summary>
		/// Finds command by the command group and the command name.
		/// </summary>
		/// <param name="group">Group name in which command is defined.</param>
		/// <param name="name">Command name.</param>
		/// <returns>Command prototype.</returns>
		Type Find(string group, string name);

        /// <summary>
        /// Clears commands.
        /// </summary>
        void Clear();
	}
}
