using System.Reflection;

namespace TorbeRo.Backup.Engine.WindowsServer
{
	/// <summary>
	/// Backup types for WBA backup
	/// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum WindowsBackupTypes
    {
		/// <summary>
		/// Back up the system state.
		/// </summary>
		SystemState,

		/// <summary>
		/// Back up everything on the computer.
		/// </summary>
		BareMetal,

		/// <summary>
		/// Back up selected items.
		/// </summary>
		FilesAndFolders
    }
}
