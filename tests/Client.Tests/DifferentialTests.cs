using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;
using Xunit;

namespace Client.Tests
{
    /// <summary>The differential and stream commands the engine's BaseConnection makes, on a local folder storage.</summary>
    public class DifferentialTests : TempRootTests
    {
        /// <summary>
        /// 128 KiB, the chunk size that the chunk numbers in DifferentialUploadOptions count in.
        /// </summary>
        private const int Page = 131072;
        private readonly PhysicalFileClient local = new PhysicalFileClient(new PhysicalFileSettings());
        private readonly CommandFactory factory = CommandFactoryProvider.Instance;

        public override void Dispose()
        {
            // The options are process-wide, so compression is switched back off to keep it out of
            // other tests.
            AppConfiguration.Instance.Options.AdvancedOptions.UseCompression = false;
            base.Dispose();
        }

        private CloudFile Upload(byte[] data, string folder)
        {
            File.WriteAllBytes(Path.Combine(root, "f.dat"), data);
            var upload = new CommandEventArgs(new List<CloudFile> { local.GetFileOrDirectory(Path.Combine(root, "f.dat"), true) },
                CommandType.Copy, local.GetFolder(Path.Combine(root, folder), true), null, factory.CreateUploadOperation());
            QueueRunner.AssertDone(QueueRunner.Run(factory, upload));
            return local.GetFileOrDirectory(Path.Combine(root, folder, "f.dat"), true);
        }

        [Fact]
        public void ChangedChunksGoUpAsADifferentialAndComeBackOnTheFullVersion()
        {
            AppConfiguration.Instance.Options.AdvancedOptions.UseCompression = true;
            // The period of 251 does not divide Page, so the three chunks hold different bytes.
            byte[] full = Enumerable.Range(0, 3 * Page).Select(i => (byte)(i % 251)).ToArray();
            CloudFile fullFile = Upload(full, "full");
            // Chunk 1 changes and the file grows into chunk 3.
            byte[] changed = full.Concat(Enumerable.Repeat((byte)9, Page)).ToArray();
            // Byte Page + 10 lies in chunk 1. The appended page is chunk 3 of the four that
            // changed.Length (524288) now spans.
            changed[Page + 10] ^= 0xff;
            File.WriteAllBytes(Path.Combine(root, "f.dat"), changed);

            // As getUploadDiffCommandEventArgs and FTPConnection.GetUploadDiffCommandEventArgs do.
            var options = new DifferentialUploadOptions(null, DateTime.UtcNow, new uint[] { 1, 3 }, null, changed.Length);
            var diff = new CommandEventArgs(new List<CloudFile> { local.GetItem(Path.Combine(root, "f.dat")) }, CommandType.DifferentialUpload, null, null, options);
            diff.SetDestinationFolder(local.GetFolder(Path.Combine(root, "full", "diff1"), true));
            QueueRunner.AssertDone(QueueRunner.Run(factory, diff));
            // Only chunks 1 and 3 are sent, so the differential stays smaller than the three-page
            // full version.
            Assert.True(new FileInfo(Path.Combine(root, "full", "diff1", "f.dat")).Length < 3 * Page);

            // As GetBaseDownloadCommandEventArgs and GetDownloadCommandEventArgs do.
            var args = new DifferentialDownloadArgs { ParentFolder = fullFile.ParentFolder.Path, FilesToAdd = new List<string> { Path.Combine(root, "full", "diff1", "f.dat") } };
            var restore = new CommandEventArgs(new List<CloudFile> { fullFile }, CommandType.RestoreDifferential, fullFile.ParentFolder, null, args);
            restore.SetDestinationFolder(local.GetBaseFolder(Path.Combine(root, "restore", "f.dat"), true));
            restore.SetFileNameConverter(Path.Combine(root, "restore", "f.dat"));
            QueueRunner.AssertDone(QueueRunner.Run(factory, restore));

            // The restore applies diff1 on the full version, which must give the grown file byte
            // for byte.
            Assert.Equal(changed, File.ReadAllBytes(Path.Combine(root, "restore", "f.dat")));
        }

        [Fact]
        public void SimpleModeDifferentialReplacesTheObjectInPlace()
        {
            Upload(Enumerable.Repeat((byte)1, 2 * Page).ToArray(), "simple");
            byte[] changed = Enumerable.Repeat((byte)1, 2 * Page).ToArray();
            // Only byte 5 changes, in chunk 0, hence the chunk list { 0 } below.
            changed[5] = 2;
            File.WriteAllBytes(Path.Combine(root, "f.dat"), changed);

            // As FileSystemConnection.GetUploadDiffCommandEventArgs does: the target in SrcObjectFolder.
            var diff = new CommandEventArgs(new List<CloudFile> { local.GetItem(Path.Combine(root, "f.dat")) }, CommandType.DifferentialUploadAdvanced, null, null,
                new DifferentialUploadOptions(null, DateTime.UtcNow, new uint[] { 0 }, null, changed.Length));
            // In simple mode the target comes from SrcObjectFolder, not from a destination folder.
            // The object in "simple" is overwritten.
            diff.SrcObjectFolder = local.GetFolder(Path.Combine(root, "simple"), true);
            QueueRunner.AssertDone(QueueRunner.Run(factory, diff));

            Assert.Equal(changed, File.ReadAllBytes(Path.Combine(root, "simple", "f.dat")));
        }

        [Fact]
        public void StoredDataComesBackIntoTheEnginesStream()
        {
            AppConfiguration.Instance.Options.AdvancedOptions.UseCompression = true;
            // 50000 equal bytes compress far, so a download that skipped decompression would not
            // match.
            byte[] data = Enumerable.Repeat((byte)'x', 50000).ToArray();
            CloudFile stored = Upload(data, "stream");
            var target = new MemoryStream();

            // As GetDownloadStreamOperation does.
            var download = new CommandEventArgs(new List<CloudFile> { stored }, CommandType.Copy, stored.ParentFolder, null, null);
            // The command type and its arguments are replaced after construction, turning the copy
            // into a download into target.
            download.SetCommandType(CommandType.DownloadStream);
            download.SetCommandArgs(new StreamDownloadState(target));
            QueueRunner.AssertDone(QueueRunner.Run(factory, download));

            Assert.Equal(data, target.ToArray());
        }
    }
}
