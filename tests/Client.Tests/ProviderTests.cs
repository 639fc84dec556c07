using System;
using System.IO;
using OpenStackStandIn;
using TorbeRo.AzureClient.Security;
using TorbeRo.Client;
using TorbeRo.Client.Glacier;
using TorbeRo.Client.IO;
using TorbeRo.Client.OpenStack;
using TorbeRo.Client.Options;
using Xunit;

namespace Client.Tests
{
    /// <summary>Storages reached through moto_server: Google (its S3-style XML API) and Glacier.</summary>
    public class MotoProviderTests : TempRootTests, IClassFixture<MotoServer>
    {
        private readonly MotoServer moto;
        /// <summary>
        /// moto_server is shared by the class's tests, so each test gets its own bucket name with
        /// 12 hex characters.
        /// </summary>
        private readonly string bucket = "bucket-" + Guid.NewGuid().ToString("N").Substring(0, 12);

        public MotoProviderTests(MotoServer moto)
        {
            this.moto = moto;
        }

        [Fact]
        public void GoogleFileGoesUpIsListedComesBackAndIsDeleted()
        {
            // As GoogleConnection.GetSettings, ApplyBucketLocation and GetCloudDestinationFolder do.
            var settings = new GoogleSettings { AccessKey = "testing", SecretKey = "testing", UseSSL = false, ServicePoint = "127.0.0.1:" + moto.Port };
            ((GoogleCloudBucket)new GoogleCloudServer(settings).GetRootFolder()).CreateBucket(bucket, BucketLocation.Default, null);

            CloudFile stored = RoundTrip.Run(GoogleCommandFactory.Instance, new GoogleCloudBucket(settings, bucket, "CBB_host/C:/f.dat:/20240101000000/"),
                () => new GoogleCloudBucket(settings, bucket, "CBB_host/"), root);

            // The stored path is the bucket, the prefix given below and the file name.
            Assert.Equal(bucket + "/CBB_host/C:/f.dat:/20240101000000/f.dat", stored.Path);
        }

        [Fact]
        public void GlacierArchiveGoesUpIsListedComesBackAndIsDeleted()
        {
            // As GlacierConnection.GetSettings, CreateCloudInstance and GetCloudDestinationFolder do.
            var server = new GlacierServer(new AmazonGlacierSettings { AWSKey = "testing", AWSSecret = "testing", UseSSL = false, ServicePoint = "127.0.0.1:" + moto.Port })
            {
                // Glacier reads go through jobs that are polled. A one-second interval keeps the
                // round trip short.
                JobPollInterval = TimeSpan.FromSeconds(1)
            };
            // With create set, "region/name/" makes the vault that the next line looks for.
            server.GetFolder(GlacierRegion.EUIreland + "/" + bucket + "/", true);
            Assert.Contains(server.GetHome().Root, v => v is GlacierVault && ((GlacierVault)v).Region == GlacierRegion.EUIreland && v.FolderName == bucket);

            CloudFile stored = RoundTrip.Run(GlacierCommandFactory.Instance, new GlacierVault(server, GlacierRegion.EUIreland, bucket),
                () => new GlacierVault(server, GlacierRegion.EUIreland, bucket), root);

            // The engine names an archive by its region's endpoint, the vault and the archive id.
            Assert.IsType<CloudFileVersion>(server.GetFileOrDirectory("glacier.eu-west-1.amazonaws.com/" + bucket + "/" + stored.Name, true));
        }
    }

    public class AzureTests : TempRootTests, IClassFixture<AzuriteServer>
    {
        private readonly AzuriteServer azurite;

        public AzureTests(AzuriteServer azurite)
        {
            this.azurite = azurite;
        }

        [Fact]
        public void BlobGoesUpIsListedComesBackAndIsDeleted()
        {
            // As AzureConnection.GetSettings, CreateContainer and GetCloudDestinationFolder do.
            var settings = new AzureSettings { Account = AzureServerAccount, SharedKey = AzuriteServer.Key, ServicePoint = "http://127.0.0.1:" + azurite.Port + "/" + AzureServerAccount };
            ((AzureFolder)new AzureCloudClient(settings).GetRootFolder()).CreateContainer("backup", ContainerPublicAccessType.Private, null);

            CloudFile stored = RoundTrip.Run(AzureCommandFactory.GetInstance(), new AzureFolder(settings, "backup", "CBB_host/C:/f.dat:/20240101000000"),
                () => new AzureFolder(settings, "backup", null), root);

            Assert.Equal("backup/CBB_host/C:/f.dat:/20240101000000/f.dat", stored.Path);
        }

        private const string AzureServerAccount = AzuriteServer.Account;
    }

    public class OpenStackTests : TempRootTests
    {
        private readonly SwiftServer swift;

        public OpenStackTests()
        {
            swift = new SwiftServer(ServerProcess.FreePort(), Path.Combine(root, "swift"), "user", "key", "tenant", "RegionOne");
        }

        public override void Dispose()
        {
            // Swift is stopped before base.Dispose removes root, which holds its data.
            swift.Dispose();
            base.Dispose();
        }

        [Fact]
        public void KeystoneObjectGoesUpIsListedComesBackAndIsDeleted()
        {
            // As OpenStackConnection.InitOpenStackSettings (Keystone by tenant name), GetServer and
            // GetCloudDestinationFolder do; the container is found in its region.
            var settings = new OpenStackSettings
            {
                UserName = "user",
                ApiKey = "key",
                AuthEndpoint = "http://127.0.0.1:" + swift.Port + "/v2.0",
                AuthType = OpenStackSettings.AuthTypes.KeyStone,
                TenantType = OpenStackSettings.TenantTypes.TenantName,
                Tenant = "tenant"
            };
            var server = new StorageClient(settings);
            server.GetRootFolder().CreateFolder("backup");
            // The new container must be reported in exactly one region, checked below to be
            // RegionOne.
            string region = Assert.Single(server.GetContainerRegions("backup", null, false));

            CloudFile stored = RoundTrip.Run(TorbeRo.Client.OpenStack.OpenStackCommandFactory.Create(), new ContainerRootFolder(server, null, region, "backup", "CBB_host/C:/f.dat:/20240101000000"),
                () => new ContainerRootFolder(server, null, region, "backup", null), root);

            Assert.Equal("backup/CBB_host/C:/f.dat:/20240101000000/f.dat", stored.Path);
            Assert.Equal("RegionOne", region);
        }
    }
}
