using System;
using System.IO;
using TorbeRo.Client;
using TorbeRo.Client.Options;
using TorbeRo.Client.SFTP;
using Xunit;

namespace Client.Tests
{
    public class SftpServerTests : TempRootTests, IClassFixture<SshServer>
    {
        private readonly SshServer sshd;

        public SftpServerTests(SshServer sshd)
        {
            this.sshd = sshd;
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
            // The remote folder lies under the test's temporary root, which the server reaches as
            // a local path.
            string remote = root + "/remote/CBB_host/";

            CloudFile stored = RoundTrip.Run(SftpCommandFactory.Create(), server.GetFullPath(remote, true),
                () => server.GetFullPath(root + "/remote/", false), root);

            // The stored file keeps its name "f.dat" directly under the remote folder.
            Assert.Equal(remote + "f.dat", stored.Path);
        }
    }
}
