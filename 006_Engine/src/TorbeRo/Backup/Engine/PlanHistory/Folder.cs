namespace TorbeRo.Backup.Engine.PlanHistory
{
    public class Folder
    {
        public Folder(string path) : this()
        {
            Name = path;
        }

        public Folder()
        {
            SubFolders = new CV<Folder>();
            Files = new CV<File>();
        }

        public string Name { get; set; }

        public CV<Folder> SubFolders { get; set; }

        public CV<File> Files { get; set; }

    }

}
