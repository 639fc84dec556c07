using System;
using System.Text;
using Client.Tests;
using TorbeRo.Base.HttpUtil;
using Xunit;

namespace Walrus.Tests
{
    /// <summary>The Walrus store client against moto_server (S3 stand-in) on 127.0.0.1.</summary>
    public class AclStorageTests : IClassFixture<MotoServer>
    {
        private readonly MotoServer server;

        public AclStorageTests(MotoServer server)
        {
            this.server = server;
        }

        /// <summary>
        /// Skipped: every request of StorageClient is built from the client's hidden strings
        /// (StringTables.StringTable: the scheme and host:port separators of the request address,
        /// the header method the Date is set through, the Authorization format), which by PLAN.md
        /// return their own names, so no request can be sent. Unskip once those values are settled.
        /// </summary>
        [Fact(Skip = "StorageClient builds its request address and signature from StringTable values, which return their own names (PLAN.md)")]
        public void Bucket_upload_list_download_delete()
        {
            StorageClient requests = new StorageClient("testing", "testing", "127.0.0.1:" + server.Port, false);
            AclStorage storage = new AclStorage(requests, RequestStyle.PathStyle);
            byte[] data = Encoding.UTF8.GetBytes("walrus " + Guid.NewGuid());

            storage.CreateBucket("walrus-test");
            storage.UploadBytes("walrus-test", "a/b.txt", new HeaderMap(), data, null);

            var listed = storage.ListObjects("walrus-test", null);
            Assert.Equal(new[] { "a/b.txt" }, new[] { listed[0].Key });
            Assert.Equal(1, listed.Count);
            Assert.Equal(data, storage.DownloadBytes("walrus-test", "a/b.txt", null, null, null));

            storage.DeleteObject("walrus-test", "a/b.txt", null);
            Assert.Equal(0, storage.ListObjects("walrus-test", null).Count);
            storage.DeleteBucket("walrus-test");
        }
    }
}
