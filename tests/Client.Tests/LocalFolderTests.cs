using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue;
using TorbeRo.Client.Options;
using Xunit;

namespace Client.Tests
{
    public class LocalFolderTests : TempRootTests
    {
        /// <summary>A path in the engine's form: "\" between names.</summary>
        private string EnginePath(params string[] names)
        {
            // Turns '/' in root into '\', the engine's separator, e.g. "/tmp/x" with "a", "b"
            // gives "\tmp\x\a\b".
            return root.Replace('/', '\\') + "\\" + string.Join("\\", names);
        }

        [Fact]
        public void FileGoesUpIsListedComesBackAndIsDeleted()
        {
            string source = Path.Combine(root, "source.dat");
            // 300000 bytes, more than two 128 KiB pages. (byte)(i * 7) wraps modulo 256.
            byte[] data = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(source, data);

            // As FileSystemConnection: the local file through the shared local client, the target
            // folder through the account's client, the name through the file name converter.
            var local = new PhysicalFileClient(new PhysicalFileSettings());
            // Only the storage side supports CB file containers. The local side uses default
            // settings.
            var storage = new PhysicalFileClient(new PhysicalFileSettings { SupportsCbFileContainers = true });
            CommandFactory factory = CommandFactoryProvider.Instance;
            CloudFile file = local.GetFileOrDirectory(EnginePath("source.dat"), true);
            var upload = new CommandEventArgs(new List<CloudFile> { file }, CommandType.Copy, local.GetBaseFolder(EnginePath("source.dat"), true), null, factory.CreateUploadOperation());
            // The trailing "\" marks the path as a folder.
            upload.SetDestinationFolder(storage.GetFolder(EnginePath("backup", "C$", "data") + "\\", true));
            upload.SetFileNameConverter("source.dat:\\20240101000000\\source.dat");
            QueueRunner.AssertDone(QueueRunner.Run(factory, upload));
            // The file lands directly under data, without the version part of the converter's
            // name.
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(root, "backup", "C$", "data", "source.dat")));

            CloudFolder backup = storage.GetFolder(EnginePath("backup") + "\\", false);
            backup.IncludeSubFolders = true;
            // IncludeSubFolders makes the listing reach the file three folders down. Single shows
            // no folders are listed as items.
            Assert.True(backup.Load());
            CloudFile stored = Assert.Single(backup.Items);
            Assert.Equal(EnginePath("backup", "C$", "data", "source.dat"), stored.Path);
            Assert.Equal(data.Length, stored.Size);

            var download = new CommandEventArgs(new List<CloudFile> { stored }, CommandType.Copy, stored.ParentFolder, null, null);
            download.SetDestinationFolder(local.GetBaseFolder(EnginePath("restore", "source.dat"), true));
            download.SetFileNameConverter(EnginePath("restore", "source.dat"));
            QueueRunner.AssertDone(QueueRunner.Run(factory, download));
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(root, "restore", "source.dat")));

            // The command gets its own copy of the listed items.
            var delete = new CommandEventArgs(new List<CloudFile>(backup.Items), CommandType.DeleteObjects, null, null);
            QueueRunner.AssertDone(QueueRunner.Run(factory, delete));
            Assert.False(File.Exists(Path.Combine(root, "backup", "C$", "data", "source.dat")));
            // The deletion is checked both on disk and through the storage client.
            Assert.False(storage.GetFileOrDirectory(EnginePath("backup", "C$", "data", "source.dat"), true).Exists());
        }

        [Fact]
        public void MissingSourceEndsInErrorWithTheCause()
        {
            var local = new PhysicalFileClient(new PhysicalFileSettings());
            CommandFactory factory = CommandFactoryProvider.Instance;
            CloudFile missing = local.GetFileOrDirectory(EnginePath("missing.dat"), true);
            Assert.False(missing.Exists());
            var upload = new CommandEventArgs(new List<CloudFile> { missing }, CommandType.Copy, local.GetFolder(EnginePath("out") + "\\", true), null, factory.CreateUploadOperation());

            // A failed run still yields exactly one queued item.
            QueuedItem item = Assert.Single(QueueRunner.Run(factory, upload));

            Assert.Equal(QueueItemStatus.Error, item.Status);
            // The cause is kept on the command, and the request stays the same object passed in.
            Assert.IsAssignableFrom<IOException>(item.Command.GetError());
            Assert.Same(upload, item.Command.GetRequest());
        }
    }
}
