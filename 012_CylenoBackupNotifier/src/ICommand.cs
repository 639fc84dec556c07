using XBuilder = System.Xml.Linq.XElement;

namespace Cyleno.Backup.Notifier
{
	/// <summary>
	/// Command contract.
	/// </summary>
	internal interface ICommand
	{
		/// <summary>
		/// Gets group name.
		/// </summary>
		string Group
		{
			get;
		}

		/// <summary>
		/// Gets command name.
		/// </summary>
		string Name
		{
			// Name is matched without case within its group.
			get;
		}

		/// <summary>
		/// Loads command from XML element.
		/// </summary>
		/// <param name="element">Command XML element.</param>
		void Load(XBuilder element);

		/// <summary>
		/// Executes command.
		/// </summary>
		string Execute();
	}
}
