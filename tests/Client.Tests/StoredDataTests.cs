using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorbeRo.Base.Encryption;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue;
using TorbeRo.Client.Options;
using Xunit;

namespace Client.Tests
{
    public class StoredDataTests : TempRootTests
    {
        /// <summary>
        /// These options are a shared singleton. Dispose puts all three fields back so later tests
        /// are not compressed or encrypted.
        /// </summary>
        private readonly AdvancedOptions options = AppConfiguration.Instance.Options.AdvancedOptions;

        public override void Dispose()
        {
            options.UseCompression = false;
            options.EncryptionSettings = null;
            options.DecryptionPassword = null;
            base.Dispose();
        }

        [Fact]
        public void CompressedEncryptedUploadNeedsThePasswordToComeBack()
        {
            // 200,000 identical bytes compress far enough that the stored file stays smaller even
            // after encryption.
            byte[] data = Enumerable.Repeat((byte)'a', 200000).ToArray();
            File.WriteAllBytes(Path.Combine(root, "plain.txt"), data);
            var client = new PhysicalFileClient(new PhysicalFileSettings());
            CommandFactory factory = CommandFactoryProvider.Instance;
            // As BaseConnection.SetBackupOptions does before a backup.
            options.UseCompression = true;
            options.EncryptionSettings = new EncryptionSettings(true, "secret", EncryptionAlgorithm.AesCbcPkcs7, 256);
            var upload = new CommandEventArgs(new List<CloudFile> { client.GetFileOrDirectory(Path.Combine(root, "plain.txt"), true) },
                CommandType.Copy, client.GetFolder(Path.Combine(root, "store"), true), null, factory.CreateUploadOperation());
            QueueRunner.AssertDone(QueueRunner.Run(factory, upload));
            // The upload settings are cleared before the downloads; the checks below read the
            // flags off the stored file.
            options.UseCompression = false;
            options.EncryptionSettings = null;

            var stored = (CloudFile2)client.GetFileOrDirectory(Path.Combine(root, "store", "plain.txt"), true);
            Assert.True(stored.Size < data.Length);
            Assert.True(stored.isCompressed());
            Assert.True(stored.isEncrypted());
            // The original size recorded with the file must equal the 200,000 bytes written.
            Assert.Equal(data.Length, stored.GetOriginalSize());

            // With the wrong password the download must fail with InvalidKeyException rather than
            // write bad data.
            options.DecryptionPassword = "wrong";
            // Each attempt gets its own folder ("bad", "good"), so nothing left by the failed
            // download reaches the final comparison.
            QueuedItem failed = Assert.Single(QueueRunner.Run(factory, Download(client, stored, "bad")));
            Assert.Equal(QueueItemStatus.Error, failed.Status);
            Assert.IsType<InvalidKeyException>(failed.Command.GetError());

            // As RestoreTask does before a restore.
            options.DecryptionPassword = "secret";
            QueueRunner.AssertDone(QueueRunner.Run(factory, Download(client, stored, "good")));
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(root, "good", "plain.txt")));
        }

        private CommandEventArgs Download(PhysicalFileClient client, CloudFile2 stored, string folder)
        {
            var download = new CommandEventArgs(new List<CloudFile> { stored }, CommandType.Copy, stored.ParentFolder, null, null);
            download.SetDestinationFolder(client.GetFolder(Path.Combine(root, folder), true));
            return download;
        }
    }
}
