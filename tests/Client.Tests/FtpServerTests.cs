using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.FtpClient;
using TorbeRo.Client.Options;
using Xunit;

namespace Client.Tests
{
    public class FtpServerTests : IClassFixture<FtpServer>, IDisposable
    {
        private readonly FtpServer vsftpd;
        private readonly string root = Path.Combine(Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N"));

        public FtpServerTests(FtpServer vsftpd)
        {
            this.vsftpd = vsftpd;
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void FileGoesUpIsListedComesBackAndIsDeleted()
        {
            // As FTPConnection.GetSettings and CreateCloudInstance do.
            var settings = new FtpSettings { FtpServer = "127.0.0.1", Port = vsftpd.Port, UserName = "anonymous", Password = "", UsePassive = true };
            var server = new FtpServerInstance(settings);
            byte[] data = Enumerable.Range(0, 100000).Select(i => (byte)(i * 3)).ToArray();
            File.WriteAllBytes(Path.Combine(root, "f.dat"), data);
            var local = new PhysicalFileClient(new PhysicalFileSettings());
            CommandFactory factory = FtpCommandFactory.Create();

            var upload = new CommandEventArgs(new List<CloudFile> { local.GetFileOrDirectory(Path.Combine(root, "f.dat"), true) },
                CommandType.Copy, server.GetFullPath("/pub/CBB_host/C$/", true), null, factory.CreateUploadOperation());
            QueueRunner.AssertDone(QueueRunner.Run(factory, upload));
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(vsftpd.Root, "pub", "CBB_host", "C$", "f.dat")));

            CloudFolder folder = server.GetFullPath("/pub/CBB_host/", false);
            folder.IncludeSubFolders = true;
            CloudFile stored = Assert.Single(folder.Items);
            Assert.Equal("/pub/CBB_host/C$/f.dat", stored.Path);
            Assert.Equal(data.Length, stored.Size);

            var download = new CommandEventArgs(new List<CloudFile> { stored }, CommandType.Copy, stored.ParentFolder, null, null);
            download.SetDestinationFolder(local.GetFolder(Path.Combine(root, "restore"), true));
            QueueRunner.AssertDone(QueueRunner.Run(factory, download));
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(root, "restore", "f.dat")));

            QueueRunner.AssertDone(QueueRunner.Run(factory, new CommandEventArgs(new List<CloudFile>(folder.Items), CommandType.DeleteObjects, null, null)));
            Assert.False(File.Exists(Path.Combine(vsftpd.Root, "pub", "CBB_host", "C$", "f.dat")));
        }
    }
}
