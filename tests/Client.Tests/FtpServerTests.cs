using System;
using System.IO;
using TorbeRo.Client;
using TorbeRo.Client.FtpClient;
using TorbeRo.Client.Options;
using Xunit;

namespace Client.Tests
{
    public class FtpServerTests : TempRootTests, IClassFixture<FtpServer>
    {
        private readonly FtpServer vsftpd;

        public FtpServerTests(FtpServer vsftpd)
        {
            this.vsftpd = vsftpd;
        }

        [Fact]
        public void FileGoesUpIsListedComesBackAndIsDeleted()
        {
            // As FTPConnection.GetSettings and CreateCloudInstance do.
            var settings = new FtpSettings { FtpServer = "127.0.0.1", Port = vsftpd.Port, UserName = "anonymous", Password = "", UsePassive = true };
            var server = new FtpServerInstance(settings);

            // The path is under /pub because only that folder is writable for the anonymous user.
            CloudFile stored = RoundTrip.Run(FtpCommandFactory.Create(), server.GetFullPath("/pub/CBB_host/C$/", true),
                () => server.GetFullPath("/pub/CBB_host/", false), root);

            Assert.Equal("/pub/CBB_host/C$/f.dat", stored.Path);
        }
    }
}
