/*
 * One node of a folder tree: a name with its child folders and files.
 */
using System.Collections.Generic;

namespace TorbeRo.Backup.Engine.PlanHistory
{
    public class Folder
    {
        public Folder(string path) : this()
        {
            Name = path;
        }

        /// <summary>
        /// Starts both lists empty rather than null; the path constructor chains here too.
        /// </summary>
        public Folder()
        {
            SubFolders = new List<Folder>();
            Files = new List<File>();
        }

        public string Name { get; set; }

        public List<Folder> SubFolders { get; set; }

        public List<File> Files { get; set; }

    }

}
