using System;

namespace TorbeRo.Backup.Console.Controls.Options.Windows
{
    /// <summary>The signed-in user's shell folders (VirtualDiskOptions' desktop icons).</summary>
    internal static class User
    {
        public static string GetDesktopFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }
    }
}
