using System;
using System.Collections.Generic;
using TorbeRo.Base.StreamImpl;

namespace TorbeRo.Client
{
    /// <summary>
    /// A folder (or bucket, container, drive) of a storage. Load lists its direct children;
    /// Items lists its files, with IncludeSubFolders those of every folder below it too.
    /// </summary>
    public class CloudFolder : CloudFile
    {
        private List<CloudFile> children;

        protected CloudFolder()
        {
        }

        public CloudFolder(CloudClient server, string path)
            : base(server, path)
        {
        }

        public override bool IsFolder
        {
            get { return true; }
        }

        public virtual string FolderName
        {
            get { return Name; }
        }

        /// <summary>Items also holds the files of every folder below this one.</summary>
        public bool IncludeSubFolders { get; set; }

        /// <summary>Lists the folder. False when it does not exist.</summary>
        public override bool Load()
        {
            if (Server == null)
            {
                return false;
            }
            if (Path.Length > 0 && Server.GetInfo(Path) == null)
            {
                children = new List<CloudFile>();
                return false;
            }
            var list = new List<CloudFile>();
            foreach (CloudItemInfo info in Server.ListFolder(Path))
            {
                list.Add(Server.CreateObject(info));
            }
            children = list;
            return true;
        }

        private ProgressCallback progress;

        /// <summary>True once the folder was listed.</summary>
        public bool IsLoaded()
        {
            return children != null;
        }

        /// <summary>Files directly in the folder.</summary>
        public CloudFile2[] GetFiles()
        {
            var result = new List<CloudFile2>();
            foreach (CloudFile item in GetChildrenList())
            {
                if (item is CloudFile2)
                {
                    result.Add((CloudFile2)item);
                }
            }
            return result.ToArray();
        }

        /// <summary>Lists the folder and every folder below it, reporting progress to the handlers added with AddProgressHandler.</summary>
        public void LoadSubtree(object filter, object cancel)
        {
            var counter = new OperationProgress();
            LoadTree(this, counter);
        }

        private void LoadTree(CloudFolder folder, OperationProgress counter)
        {
            if (counter.IsCancelled)
            {
                return;
            }
            folder.progress = progress;
            folder.Load();
            foreach (CloudFile item in folder.GetChildrenList())
            {
                counter.Add(item.IsFolder ? 0 : item.Size);
            }
            ProgressCallback handler = progress;
            if (handler != null)
            {
                handler(this, counter);
            }
            foreach (CloudFolder sub in folder.Folders)
            {
                LoadTree(sub, counter);
            }
        }

        /// <summary>Adds a progress handler of LoadSubtree.</summary>
        public void AddProgressHandler(ProgressCallback handler)
        {
            progress += handler;
        }

        /// <summary>Removes a progress handler of LoadSubtree.</summary>
        public void RemoveProgressHandler(ProgressCallback handler)
        {
            progress -= handler;
        }

        /// <summary>Path of the folder; null for the top (the console's tree lists the drives there).</summary>
        public string GetPathOrNull()
        {
            return string.IsNullOrEmpty(Path) ? null : Path;
        }

        /// <summary>Subfolders of the folder at path.</summary>
        public CloudFolder[] GetSubFolders(string path)
        {
            return string.Equals(Server.EnsureFolderPath(path), Path, StringComparison.Ordinal) ? Folders : Server.CreateFolderObject(path).Folders;
        }

        public CloudFolder[] GetItems()
        {
            return Folders;
        }

        /// <summary>Lists again.</summary>
        public void RefreshItems()
        {
            Load();
        }

        private List<CloudFile> GetChildrenList()
        {
            if (children == null)
            {
                Load();
            }
            return children;
        }

        /// <summary>Direct children: folders and files.</summary>
        public CloudFile[] Children
        {
            get { return GetChildrenList().ToArray(); }
        }

        public CloudFolder[] Folders
        {
            get
            {
                var result = new List<CloudFolder>();
                foreach (CloudFile item in GetChildrenList())
                {
                    if (item is CloudFolder)
                    {
                        result.Add((CloudFolder)item);
                    }
                }
                return result.ToArray();
            }
        }

        /// <summary>Files of this folder; with IncludeSubFolders, also those below it.</summary>
        public CloudFile[] Items
        {
            get
            {
                var result = new List<CloudFile>();
                CollectFiles(this, result);
                return result.ToArray();
            }
        }

        private void CollectFiles(CloudFolder folder, List<CloudFile> result)
        {
            foreach (CloudFile item in folder.GetChildrenList())
            {
                if (item is CloudFolder)
                {
                    if (IncludeSubFolders)
                    {
                        CollectFiles((CloudFolder)item, result);
                    }
                }
                else
                {
                    result.Add(item);
                }
            }
        }

        /// <summary>Every file and folder below this folder, depth first.</summary>
        public IEnumerable<CloudFile> GetChildren(ScanOptions options)
        {
            foreach (CloudFile item in GetChildrenList())
            {
                if (options != null && options.Cancelled)
                {
                    yield break;
                }
                yield return item;
                if (item is CloudFolder)
                {
                    foreach (CloudFile sub in ((CloudFolder)item).GetChildren(options))
                    {
                        yield return sub;
                    }
                }
            }
        }

        /// <summary>Files directly in this folder with the given name.</summary>
        public CloudFile2[] FindByName(string name)
        {
            var result = new List<CloudFile2>();
            foreach (CloudFile item in GetChildrenList())
            {
                if (item is CloudFile2 && string.Equals(item.Name, name, StringComparison.Ordinal))
                {
                    result.Add((CloudFile2)item);
                }
            }
            return result.ToArray();
        }

        /// <summary>Creates a subfolder and returns it.</summary>
        public CloudFolder CreateFolder(string name)
        {
            string path = Server.EnsureFolderPath(Server.Combine(Path, name));
            Server.CreateFolderAt(path);
            children = null;
            return Server.CreateFolderObject(path);
        }

        /// <summary>The file with the given name in this folder (it need not exist).</summary>
        public CloudFile2 GetFile(string name)
        {
            return Server.CreateFileObject(Server.Combine(Path, name));
        }
    }
}
