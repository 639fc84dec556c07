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
    public class MotoProviderTests : IClassFixture<MotoServer>, IDisposable
    {
        private readonly MotoServer moto;
        private readonly string root = Path.Combine(Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string bucket = "bucket-" + Guid.NewGuid().ToString("N").Substring(0, 12);

        public MotoProviderTests(MotoServer moto)
        {
            this.moto = moto;
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void GoogleFileGoesUpIsListedComesBackAndIsDeleted()
        {
            // As GoogleConnection.GetSettings, ApplyBucketLocation and GetCloudDestinationFolder do.
            var settings = new GoogleSettings { AccessKey = "testing", SecretKey = "testing", UseSSL = false, ServicePoint = "127.0.0.1:" + moto.Port };
            ((GoogleCloudBucket)new GoogleCloudServer(settings).GetRootFolder()).CreateBucket(bucket, BucketLocation.Default, null);

            CloudFile stored = RoundTrip.Run(GoogleCommandFactory.Instance, new GoogleCloudBucket(settings, bucket, "CBB_host/C:/f.dat:/20240101000000/"),
                () => new GoogleCloudBucket(settings, bucket, "CBB_host/"), root);

            Assert.Equal(bucket + "/CBB_host/C:/f.dat:/20240101000000/f.dat", stored.Path);
        }

        [Fact]
        public void GlacierArchiveGoesUpIsListedComesBackAndIsDeleted()
        {
            // As GlacierConnection.GetSettings, CreateCloudInstance and GetCloudDestinationFolder do.
            var server = new GlacierServer(new AmazonGlacierSettings { AWSKey = "testing", AWSSecret = "testing", UseSSL = false, ServicePoint = "127.0.0.1:" + moto.Port })
            {
                JobPollInterval = TimeSpan.FromSeconds(1)
            };
            server.GetFolder(GlacierRegion.EUIreland + "/" + bucket + "/", true);
            Assert.Contains(server.GetHome().Root, v => v is GlacierVault && ((GlacierVault)v).Region == GlacierRegion.EUIreland && v.FolderName == bucket);

            CloudFile stored = RoundTrip.Run(GlacierCommandFactory.Instance, new GlacierVault(server, GlacierRegion.EUIreland, bucket),
                () => new GlacierVault(server, GlacierRegion.EUIreland, bucket), root);

            // The engine names an archive by its region's endpoint, the vault and the archive id.
            Assert.IsType<CloudFileVersion>(server.GetFileOrDirectory("glacier.eu-west-1.amazonaws.com/" + bucket + "/" + stored.Name, true));
        }
    }

    public class AzureTests : IClassFixture<AzuriteServer>, IDisposable
    {
        private readonly AzuriteServer azurite;
        private readonly string root = Path.Combine(Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N"));

        public AzureTests(AzuriteServer azurite)
        {
            this.azurite = azurite;
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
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

    public class OpenStackTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N"));
        private readonly SwiftServer swift;

        public OpenStackTests()
        {
            Directory.CreateDirectory(root);
            swift = new SwiftServer(ServerProcess.FreePort(), Path.Combine(root, "swift"), "user", "key", "tenant", "RegionOne");
        }

        public void Dispose()
        {
            swift.Dispose();
            Directory.Delete(root, true);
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
            string region = Assert.Single(server.GetContainerRegions("backup", null, false));

            CloudFile stored = RoundTrip.Run(TorbeRo.Client.OpenStack.OpenStackCommandFactory.Create(), new ContainerRootFolder(server, null, region, "backup", "CBB_host/C:/f.dat:/20240101000000"),
                () => new ContainerRootFolder(server, null, region, "backup", null), root);

            Assert.Equal("backup/CBB_host/C:/f.dat:/20240101000000/f.dat", stored.Path);
            Assert.Equal("RegionOne", region);
        }
    }
}
