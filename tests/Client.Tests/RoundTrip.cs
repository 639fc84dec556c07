using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// A file uploaded into a storage folder, found in a listing, downloaded and deleted, through
    /// the commands the engine's connections make.
    /// </summary>
    internal static class RoundTrip
    {
        /// <param name="listing">A fresh listing of the folder that holds the upload (below it, subfolders too).</param>
        /// <returns>The uploaded file as the listing showed it.</returns>
        public static CloudFile Run(CommandFactory factory, CloudFolder destination, Func<CloudFolder> listing, string localRoot)
        {
            byte[] data = Enumerable.Range(0, 100000).Select(i => (byte)(i * 5)).ToArray();
            File.WriteAllBytes(Path.Combine(localRoot, "f.dat"), data);
            var local = new PhysicalFileClient(new PhysicalFileSettings());

            var upload = new CommandEventArgs(new List<CloudFile> { local.GetFileOrDirectory(Path.Combine(localRoot, "f.dat"), true) },
                CommandType.Copy, destination, null, factory.CreateUploadOperation());
            QueueRunner.AssertDone(QueueRunner.Run(factory, upload));

            CloudFolder folder = listing();
            folder.IncludeSubFolders = true;
            CloudFile stored = Assert.Single(folder.Items);
            Assert.Equal(data.Length, stored.Size);

            var download = new CommandEventArgs(new List<CloudFile> { stored }, CommandType.Copy, stored.ParentFolder, null, null);
            download.SetDestinationFolder(local.GetFolder(Path.Combine(localRoot, "restore"), true));
            download.SetFileNameConverter("f.dat");
            QueueRunner.AssertDone(QueueRunner.Run(factory, download));
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(localRoot, "restore", "f.dat")));

            QueueRunner.AssertDone(QueueRunner.Run(factory, new CommandEventArgs(new List<CloudFile> { stored }, CommandType.DeleteObjects, null, null)));
            CloudFolder after = listing();
            after.IncludeSubFolders = true;
            Assert.Empty(after.Items);
            return stored;
        }
    }
}
