using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;
using TorbeRo.Client.SFTP;
using Xunit;

namespace Client.Tests
{
    public class SftpServerTests : IClassFixture<SshServer>, IDisposable
    {
        private readonly SshServer sshd;
        private readonly string root = Path.Combine(Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N"));

        public SftpServerTests(SshServer sshd)
        {
            this.sshd = sshd;
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void FileGoesUpIsListedComesBackAndIsDeleted()
        {
            // As SFTPConnection.GetSettings and CreateCloudInstance do.
            var settings = new SFTPSettings
            {
                SFTPServer = "127.0.0.1",
                Port = sshd.Port,
                UserName = Environment.UserName,
                UsePublicKeyAuthentication = true,
                PrivateKeyFilePath = sshd.ClientKey
            };
            var server = new SftpServerInstance(settings);
            byte[] data = Enumerable.Range(0, 100000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(Path.Combine(root, "a.dat"), data);
            var local = new PhysicalFileClient(new PhysicalFileSettings());
            CommandFactory factory = SftpCommandFactory.Create();
            string remote = root + "/remote/CBB_host/";

            var upload = new CommandEventArgs(new List<CloudFile> { local.GetFileOrDirectory(Path.Combine(root, "a.dat"), true) },
                CommandType.Copy, server.GetFullPath(remote, true), null, factory.CreateUploadOperation());
            QueueRunner.AssertDone(QueueRunner.Run(factory, upload));

            CloudFolder folder = server.GetFullPath(root + "/remote/", false);
            folder.IncludeSubFolders = true;
            CloudFile stored = Assert.Single(folder.Items);
            Assert.Equal(remote + "a.dat", stored.Path);
            Assert.Equal(data.Length, stored.Size);

            var download = new CommandEventArgs(new List<CloudFile> { stored }, CommandType.Copy, stored.ParentFolder, null, null);
            download.SetDestinationFolder(local.GetFolder(Path.Combine(root, "restore"), true));
            QueueRunner.AssertDone(QueueRunner.Run(factory, download));
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(root, "restore", "a.dat")));

            QueueRunner.AssertDone(QueueRunner.Run(factory, new CommandEventArgs(new List<CloudFile>(folder.Items), CommandType.DeleteObjects, null, null)));
            Assert.False(File.Exists(Path.Combine(root, "remote", "CBB_host", "a.dat")));
        }
    }
}
