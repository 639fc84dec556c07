using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.S3;
using TorbeRo.S3Client.Options;
using Xunit;

namespace Client.Tests
{
    public class S3ServerTests : TempRootTests, IClassFixture<MotoServer>
    {
        private readonly MotoServer moto;
        /// <summary>
        /// Each test instance gets its own random 12-character bucket, so tests sharing one Moto
        /// fixture never see each other's objects.
        /// </summary>
        private readonly string bucket = "bucket-" + Guid.NewGuid().ToString("N").Substring(0, 12);

        public S3ServerTests(MotoServer moto)
        {
            this.moto = moto;
        }

        private S3Server CreateServer()
        {
            // As S3CommonConnection.GetSettings and S3BaseConnection.CreateCloudInstance do.
            var settings = new S3CompatibleSettings { AWSKey = "testing", AWSSecret = "testing", UseSSL = false, ServicePoint = "127.0.0.1:" + moto.Port };
            // The connection is plain HTTP to the fixture's port on 127.0.0.1.
            return new S3Server(settings);
        }

        [Fact]
        public void FileGoesUpInPartsIsListedComesBackAndIsDeleted()
        {
            // ChunkSize is a process-wide singleton. It is saved here and restored in finally so
            // later tests get their usual size back.
            long chunk = TransferOptions.Instance.ChunkSize;
            TransferOptions.Instance.ChunkSize = 5L * 1024 * 1024;
            try
            {
                S3Server server = CreateServer();
                ((S3Folder)server.GetRootFolder()).CreateBucket(bucket, BucketLocation.Default, null);
                string source = Path.Combine(root, "big.dat");
                var random = new Random(5);
                // With 5 MiB chunks, 11 MiB + 123 bytes splits into three parts of 5, 5 and 1 MiB
                // + 123 bytes. That forces a multipart upload. The fixed seed makes the bytes the
                // same on every run.
                byte[] data = new byte[11 * 1024 * 1024 + 123];
                random.NextBytes(data);
                File.WriteAllBytes(source, data);

                var local = new PhysicalFileClient(new PhysicalFileSettings());
                CommandFactory factory = S3CommandFactory.Create();
                var upload = new CommandEventArgs(new List<CloudFile> { local.GetFileOrDirectory(source, true) }, CommandType.Copy, local.GetBaseFolder(source, true), null, factory.CreateUploadOperation());
                // The destination key is laid out as "CBB_host/<path>:/<timestamp>/", and the file
                // name is appended to it on upload.
                upload.SetDestinationFolder(new S3Folder(server, bucket, "CBB_host/C:/data/big.dat:/20240101000000/"));
                QueueRunner.AssertDone(QueueRunner.Run(factory, upload));
                var options = (S3UploadOptions)upload.Command.GetUploadImpl();
                // Only a multipart upload sets UploadId, so an empty value means the file went up
                // in one piece.
                Assert.False(string.IsNullOrEmpty(options.UploadId)); // went up as a multipart upload

                CloudFolder folder = new S3Folder(server, bucket, "CBB_host/");
                folder.IncludeSubFolders = true;
                Assert.True(folder.Load());
                CloudFile stored = Assert.Single(folder.Items);
                // The listed path is the bucket, then the destination prefix, then the file name.
                Assert.Equal(bucket + "/CBB_host/C:/data/big.dat:/20240101000000/big.dat", stored.Path);
                Assert.Equal(data.Length, stored.Size);

                var download = new CommandEventArgs(new List<CloudFile> { stored }, CommandType.Copy, stored.ParentFolder, null, null);
                download.SetDestinationFolder(local.GetFolder(Path.Combine(root, "restore"), true));
                QueueRunner.AssertDone(QueueRunner.Run(factory, download));
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(root, "restore", "big.dat")));

                // Deletes exactly the objects listed above, which the test has just checked are
                // the single uploaded file.
                var delete = new CommandEventArgs(new List<CloudFile>(folder.Items), CommandType.DeleteObjects, null, null);
                QueueRunner.AssertDone(QueueRunner.Run(factory, delete));
                Assert.Null(server.FindFirstByPath(stored.Path, true));
                // After the delete, the bucket itself must list no objects at all.
                Assert.Empty(new S3Folder(server, bucket, null).Items);
            }
            finally
            {
                TransferOptions.Instance.ChunkSize = chunk;
            }
        }

        [Fact]
        public void BucketsOfTheAccountAreItsRoot()
        {
            S3Server server = CreateServer();
            ((S3Folder)server.GetRootFolder()).CreateBucket(bucket, BucketLocation.Default, null);

            CloudFolder[] buckets = server.GetHome().Root;

            Assert.Contains(buckets, b => b.FolderName == bucket);
        }
    }
}
