/*
 * Groups the stored objects that make up one chunked file: numbered chunks, a manifest, a map and
 * a dir object, each sorted into place by AddChunk from its file name. GetListIndex checks these
 * objects against the manifest, which GetManifest downloads through ChunkHelper and caches, and
 * returns BrokenState flags. RepairChunks acts on those flags. It can copy the source again in
 * full, delete chunks beyond the manifest, or resume an incomplete upload: it skips the bytes
 * already stored, uploads the rest as new chunks and rewrites the map after each one. EnsureClient
 * creates the client and chunk helper on first need, and both the manifest download and the upload
 * use them. Save saves every held object and then drops it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using TorbeRo.Base.Encryption;
using TorbeRo.Base;
using TorbeRo.Base.Exceptions;

using TorbeRo.Client.Chunks;
using TorbeRo.Client.Options;
using TorbeRo.WalrusClient.Properties;
using StringTables;

public class PseudoFolderItem : WalrusFileItem
{
    /// <summary>
    /// Keyed by the number parsed from each chunk's file name; the checks below treat numbers as
    /// 1-based, matching chunk i to manifest entry i - 1.
    /// </summary>
    private Dictionary<Int32, WalrusFileItem> chunks = new Dictionary<Int32, WalrusFileItem>();
    /// <summary>
    /// Manifest, dir and map each hold at most one object; a later AddChunk for the same role
    /// replaces the earlier one.
    /// </summary>
    private WalrusFileItem manifestItem;
    private WalrusFileItem dirItem;
    private WalrusFileItem mapItem;
    /// <summary>
    /// Client and helper are created together by EnsureClient and kept for this item's life.
    /// </summary>
    private AclStorage client;
    private ChunkHelper chunkHelper;
    /// <summary>
    /// Filled by GetManifest and reused until InvalidateManifest clears it or a forced refresh is
    /// requested.
    /// </summary>
    private ChunkManifest cachedManifest;

    public PseudoFolderItem()
    {
    }

    public PseudoFolderItem(Settings settings, Folder parentFolder, String server, String path, Int64 size, DateTime lastModified)
        :base(settings, parentFolder, server, path, size, lastModified)
    {
    }

    public PseudoFolderItem(Settings settings, Folder parentFolder, String server, String path, Int64 size, DateTime lastModified,
    String mfstETag, String mfstMd5, Int32 compAlgo, bool useEncryption, bool isCompleted)
        :base(settings, parentFolder, server, path, size, lastModified, mfstETag, mfstMd5, compAlgo, useEncryption, isCompleted)
    {
    }

    public new Boolean GetItemData()
    {
        return true;
    }

    public void SetLabel(string label)
    {
    }

    /// <summary>
    /// Tests the file name against the chunk, manifest, map and dir patterns in that order, so the
    /// first match decides the role; null items and nested PseudoFolderItem objects are rejected
    /// before any test.
    /// </summary>
    public void AddChunk(WalrusFileItem item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(StringTable.Text119());
        }

        if (item is PseudoFolderItem)
        {
            throw new ArgumentException(StringTable.Text321(), StringTable.Text119());
        }

        if (ChunkHelper.IsChunk(item.GetFileName()))
        {
            Int32 chunkNumber = ChunkHelper.ChunkNumber(item.GetFileName());
            // Dictionary.Add throws if this chunk number is already present, so a second object
            // with the same number is refused rather than replacing the first.
            chunks.Add(chunkNumber, item);
        }
        else if (ChunkHelper.IsManifest(item.GetFileName()))
        {
            manifestItem = item;
        }
        else if (ChunkHelper.IsMap(item.GetFileName()))
        {
            mapItem = item;
        }
        else if( ChunkHelper.IsDir(item.GetFileName() ))
        {
            dirItem = item;
        }
        else
        {
            throw new NonChunkedException( StringTable.Text322() );
        }
    }

    /// <summary>
    /// The helper is built from the client's chunk config, so the client must exist first; each
    /// field is created only while it is still null.
    /// </summary>
    private void EnsureClient()
    {
        if (client == null)
        {
            client = ClientFactory.Get(GetSettings());
        }

        if (chunkHelper == null)
        {
            chunkHelper = new ChunkHelper(client, client.ChunkConfig);
        }
    }

    /// <summary>
    /// Handles the flags in a fixed order: a full re-copy returns at once, while removal of extra
    /// chunks and resuming an incomplete upload can both run in one call; every path returns true
    /// except the re-copy, which returns the copy's result.
    /// </summary>
    public bool RepairChunks(ItemSummary source, TransferListener progress)
    {
        String path = GetPath();
        // The parent item's file name serves as the bucket for every request below.
        String bucket = ((ItemBase)GetParent()).GetFileName();

        if (source == null)
        {
            throw new ArgumentNullException(StringTable.Text323());
        }

        // This may download and cache the manifest, and the later GetManifest calls reuse it.
        BrokenState state = GetListIndex();
        ErrorLogger.Debug(StringTable.Text324(), bucket, path, state);

        if (state == BrokenState.None)
        {
            ErrorLogger.Info(StringTable.Text325(), base.GetModifiedDateExact());
            return true;
        }

        // Flags such as LegacyFormat or HasDirObject alone fall through every branch below and
        // return true with nothing changed.
        if (state.HasFlag(BrokenState.ManifestMissed) ||
            state.HasFlag(BrokenState.ManifestCorrupted) ||
            state.HasFlag(BrokenState.ChunksMissed) ||
            state.HasFlag(BrokenState.SizeMismatch))
        {
            ErrorLogger.Info(StringTable.Text326(), bucket, path, state);
            // The held objects are saved and released before the source is copied again into the
            // parent folder.
            Save(progress);
            return source.CopyTo((Folder)GetParentFolder(), null, progress);
        }

        if (state.HasFlag(BrokenState.ExtraChunks))
        {
            ErrorLogger.Info(StringTable.Text327(), bucket, path);
            List<Int32> indexesOfExtraChunks = new List<Int32>();
            ChunkManifest mfst = GetManifest();
            // Chunk keys are 1-based, so a key above the manifest's entry count has no entry; with
            // 3 entries, chunk 4 is extra.
            foreach (Int32 chunkIndex in chunks.Keys)
            {
                if (chunkIndex > mfst.Chunks.Count)
                {
                    ErrorLogger.Debug(StringTable.Text328(), ((ItemBase)chunks[chunkIndex].GetParent()).GetFileName(), chunks[chunkIndex].GetPath());
                    indexesOfExtraChunks.Add(chunkIndex);
                }
            }

            // Extra keys are gathered first because removing from the dictionary while enumerating
            // its Keys would throw.
            foreach (Int32 extraChunkIndex in indexesOfExtraChunks)
            {
                ErrorLogger.Warning(StringTable.Text329(), ((ItemBase)chunks[extraChunkIndex].GetParent()).GetFileName(), chunks[extraChunkIndex].GetPath());
                // The stored object is deleted before its entry leaves the dictionary.
                chunks[extraChunkIndex].Delete();
                chunks.Remove(extraChunkIndex);
            }
        }

        if (state.HasFlag(BrokenState.Incomplete))
        {
            // Bytes and chunks already listed in the manifest count as uploaded; with three 5 MB
            // entries, uploadedSize is 15 MB and the next chunk is number 4.
            Int64 uploadedSize = 0;
            UInt32 uploadedCount = 0;
            ChunkManifest manifest = GetManifest();
            foreach (ChunkNode node in manifest.Chunks)
            {
                uploadedSize += node.Size;
                uploadedCount++;
            }

            ErrorLogger.Debug(StringTable.Text330(), bucket, path, uploadedSize);

            using (Stream sourceStream = source.OpenRead(progress))
            {
                EnsureClient();
                Int64 length = sourceStream.Length;
                HeaderMap headers = null;
                ClientOptions settings = AppConfiguration.GetInstance().GetOptions();
                // The chunk size comes from the current application options rather than from the
                // manifest; it is checked to be positive further down.
                ChunkSettings chunkSettings = new ChunkSettings(true, settings.AdvancedOptions.ChunkSizeKB, settings.AdvancedOptions.ChunkTransparency);

                EncryptionSettings encryption = null;
                // With no encryption info in the manifest, default settings are used, and the
                // encryption branches below depend on their UseEncryption value.
                if (manifest.EncryptionInfo == null)
                {
                    encryption = new EncryptionSettings();
                }
                else
                {
                    ErrorLogger.Debug(StringTable.Text331(), bucket, path, manifest.EncryptionInfo.Algo, manifest.EncryptionInfo.KeySize);
                    String encPassword = settings.AdvancedOptions.EncryptionSettings.Password;
                    // The key is derived from the configured password at the manifest's key size;
                    // when the manifest stores a key hash that differs from the hash of this key,
                    // the call stops before any chunk is uploaded.
                    Byte[] encKey = Crypto.GetKey(encPassword, manifest.EncryptionInfo.KeySize);
                    if ((manifest.EncryptionInfo.Hash != null) && (!Crypto.IsEqual(Crypto.TakeHash(encKey), manifest.EncryptionInfo.Hash)))
                    {
                        ErrorLogger.Error(StringTable.Text332(), bucket, path);
                        throw new InvalidKeyException(StringTable.Text333());
                    }
                    encryption = new EncryptionSettings(true, encPassword, manifest.EncryptionInfo.Algo, manifest.EncryptionInfo.KeySize);
                }

                // Only GZip counts as compressed; any other recorded algorithm is treated as
                // uncompressed here.
                bool compressed = (manifest.CompressionInfo != null) &&
                    (manifest.CompressionInfo.compressionAlgo == ChunkCompressionInfo.CompressionAlgorithm.GZip);
                if (compressed)
                {
                    ErrorLogger.Debug(StringTable.Text334(), bucket, path);
                }

                if (compressed && encryption.UseEncryption)
                {
                    throw new NotSupportedException(string.Format(StringTable.Text335()));
                }

                if (chunkSettings.SizeKbytes <= 0)
                {
                    throw ClientLibException.Create(Resources.strFormatInvalidChunkSizekB, new object[] { chunkSettings.SizeKbytes });
                }

                // Incremented before each upload, so the first new chunk is numbered uploadedCount
                // + 1.
                UInt32 chunkIndex = uploadedCount;
                Int64 processed = 0;
                Int64 remaining = length;
                Stream encryptedTarget = null;
                Stream target = null;
                String lockName = ChunkHelper.GetLockName(path);
                // Stays null when the listener is not an ActionContext, and then transferred
                // totals are not reported.
                ActionContext progressContext = (object)progress as ActionContext;

                Int32 bufferSize;
                // The buffer size is the smaller of the source length and the chunk size, and the
                // buffer is allocated at twice that; a 3 MB source with 4 MB chunks gives a 6 MB
                // initial capacity.
                if (length < chunkSettings.Size)
                {
                    bufferSize = (Int32)length;
                }
                else
                {
                    bufferSize = (Int32)chunkSettings.Size;
                }

                // The writer works over the same buffer that target finally writes into, so its
                // parts come from the processed output.
                using (MemoryStream buffer = new MemoryStream(bufferSize * 2))
                using (ChunkWriter writer = new ChunkWriter(buffer, chunkSettings.Size, length))
                {
                    // Reported progress starts at the bytes already uploaded.
                    processed += uploadedSize;
                    if (progressContext != null)
                    {
                        progressContext.SetTransferred(processed);
                    }

                    CompressionStream compressionStream = null;
                    EncryptionStream encryptionStream = null;
                    try
                    {
                        // The layers stack as compression over encryption over buffer; because
                        // using both together threw earlier, at most one layer is present.
                        if (encryption.UseEncryption)
                        {
                            // Reuses the IV stored in the manifest.
                            encryptionStream = new EncryptionStream(buffer, encryption.Algorithm, encryption.Key, manifest.EncryptionInfo.IV);
                            encryptedTarget = encryptionStream;
                        }
                        else
                        {
                            encryptedTarget = buffer;
                        }

                        if (compressed)
                        {
                            compressionStream = new CompressionStream(encryptedTarget);
                            target = compressionStream;
                        }
                        else
                        {
                            target = encryptedTarget;
                        }

                        Int32 percent = 0;
                        ProgressEvents chunkProgress = new ProgressEvents();
                        // Position comes from the source when it can seek, otherwise it is length
                        // - remaining; the percent is rounded and then lowered by one when
                        // positive, so a position of 50 of 200 gives 25 and reports 24.
                        chunkProgress.AddProgressHandler(delegate(object sender, ProgressInfo e)
                        {
                            if (progress != null)
                            {
                                Int64 position = 0;
                                if (sourceStream.CanSeek)
                                {
                                    position = sourceStream.Position;
                                }
                                else
                                {
                                    position = length - remaining;
                                }

                                if (length * position > 0)
                                {
                                    percent = Convert.ToInt32(Math.Round(100d * position / length, 0));
                                }

                                if (0 < percent)
                                {
                                    percent--;
                                }

                                ProgressInfo info = ProgressInfo.Create(percent, position, length);
                                progress.ReportProgress(info);
                            }
                        });

                        if (progress != null)
                        {
                            // Finishing the outer listener also finishes the per-chunk progress.
                            progress.AddFinishedHandler(delegate(object sender, EventArgs e)
                            {
                                chunkProgress.Finish();
                            });
                        }

                        // The stored bytes are fed through target again instead of being seeked
                        // past, in steps of 64 KiB or the chunk size if smaller; toSkip counts the
                        // output that lands in buffer, while skipped counts the source bytes read.
                        Int64 toSkip = uploadedSize;
                        Int64 step = 65536;
                        if (step > chunkSettings.Size)
                        {
                            step = chunkSettings.Size;
                        }

                        Int64 skipped = 0;
                        while (toSkip > 0)
                        {
                            // Rewinding on each step keeps buffer.Position equal to the output of
                            // this step alone.
                            buffer.Position = 0;
                            Int64 copied = ChunkWriter.CopyBytes(sourceStream, target, step);
                            if (copied <= 0)
                            {
                                break;
                            }

                            skipped += copied;
                            toSkip -= buffer.Position;
                        }

                        // If the skipped source bytes use up the whole length, nothing is left to
                        // upload and the call fails.
                        remaining -= skipped;
                        ErrorLogger.Debug(StringTable.Text336(), bucket, path, remaining);
                        if (remaining <= 0)
                        {
                            ErrorLogger.Error(StringTable.Text337(), bucket, path, -remaining);
                            throw new ClientLibException(StringTable.Text338());
                        }

                        // Output written past the uploaded point on the last step; with 100000
                        // bytes stored and 65536-byte steps, toSkip goes 34464, then -31072, so
                        // the overshoot is 31072.
                        Int64 overshoot = -toSkip;
                        ErrorLogger.Debug(StringTable.Text339(), bucket, path, overshoot);
                        // In that example the arguments are offset 34464, offset 0 and count
                        // 31072: the bytes beyond the uploaded point, which go to the start of the
                        // buffer.
                        HttpHelper.MoveBytes(buffer, buffer.Position - overshoot, 0, overshoot);

                        bool finished = false;
                        while (!finished)
                        {
                            // Reads up to one chunk's worth of source, limited by remaining, and
                            // returns how much it read.
                            Int64 read = ChunkWriter.CopyChunk(sourceStream, target, chunkSettings.Size, remaining, chunkProgress);
                            remaining -= read;
                            if (remaining <= 0)
                            {
                                finished = true;
                            }

                            // Finishing compression or encryption before writer.Process puts their
                            // trailing bytes into buffer, so those bytes are part of the final
                            // parts.
                            if (finished)
                            {
                                if (compressed)
                                {
                                    compressionStream.Finish();
                                }

                                if (encryption.UseEncryption)
                                {
                                    encryptionStream.FlushFinalBlock();
                                }
                            }

                            writer.Process();
                            List<Stream> parts = writer.GetChunks();
                            // On the last pass the writer's tail is added, so a final chunk
                            // shorter than the chunk size is still uploaded.
                            if (finished || parts.Count != 0)
                            {
                                if (finished)
                                {
                                    Stream tail = writer.GetTail();
                                    if (tail != null && tail.Length > 0)
                                    {
                                        parts.Add(tail);
                                    }
                                }

                                foreach (Stream part in parts)
                                {
                                    // A zero-length part ends the upload loop for this pass.
                                    if (part.Length == 0)
                                    {
                                        break;
                                    }

                                    chunkIndex++;
                                    Int64 partLength = part.Length;
                                    // The lock object is uploaded empty only before chunk number
                                    // 1, which happens only when the manifest listed no chunks.
                                    if (chunkIndex == 1)
                                    {
                                        client.UploadSingleRequest(bucket, lockName, null, null, true, 0, chunkProgress);
                                    }

                                    String chunkName = ChunkHelper.GetChunkName(path, chunkIndex);
                                    client.UploadSingleRequest(bucket, chunkName, headers, delegate { return part; }, true, partLength, chunkProgress);

                                    processed += partLength;
                                    if (progressContext != null)
                                    {
                                        progressContext.SetTransferred(processed);
                                    }

                                    if (compressed)
                                    {
                                        manifest.CompressionInfo.CompressedSize += partLength;
                                    }

                                    // After each chunk the manifest, the chunk dictionary and the
                                    // chunk count are updated and the map is uploaded again, so
                                    // the stored map lists every chunk uploaded so far.
                                    manifest.AddNode(new ChunkNode(chunkName, partLength));
                                    AddChunk(new WalrusFileItem(GetSettings(), GetParentFolder() as Folder, bucket, chunkName, partLength, GetModifiedTime()));
                                    manifest.ChunkCount = chunkIndex;

                                    using (MemoryStream mapStream = manifest.GetMapStream())
                                    {
                                        client.UploadSingleRequest(bucket, ChunkHelper.GetMapName(path), headers, delegate { return mapStream; }, true, mapStream.Length, chunkProgress);
                                    }
                                }

                                // Completes the writer on the last pass; otherwise rewinds it so
                                // the buffer can be reused for the next chunk.
                                if (finished)
                                {
                                    writer.Complete();
                                }
                                else
                                {
                                    writer.Rewind();
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The layers are disposed even when an upload throws; compression, the
                        // outer layer, is disposed first.
                        if (compressionStream != null)
                        {
                            compressionStream.Dispose();
                        }

                        if (encryptionStream != null)
                        {
                            encryptionStream.Dispose();
                        }
                    }
                }

                ErrorLogger.Debug(StringTable.Text340(), bucket, path);
                manifest.ChunkCount = chunkIndex;
                // The last map upload marks the manifest completed and reports to the outer
                // listener, not to the per-chunk progress.
                manifest.Completed = true;
                using (MemoryStream finalMapStream = manifest.GetMapStream())
                {
                    client.UploadSingleRequest(bucket, ChunkHelper.GetMapName(path), headers, delegate { return finalMapStream; }, true, finalMapStream.Length, progress);
                }

                ErrorLogger.Debug(StringTable.Text341(), bucket, lockName);
                // The lock is removed only after the completed map has been uploaded.
                client.DeleteObjectRaw(bucket, lockName, null);
            }
        }

        return true;
    }

    public new void EnsureHeaders()
    {
    }

    /// <summary>
    /// Saves every chunk, then the dir, manifest and map objects, dropping each one afterwards;
    /// saving a dir object also clears the cached manifest, so the next GetManifest downloads it
    /// again.
    /// </summary>
    public override void Save(TransferListener progress)
    {
        foreach (WalrusFileItem node in chunks.Values)
        {
            node.Save(progress);
        }
        chunks.Clear();

        if (dirItem != null)
        {
            dirItem.Save(progress);
            dirItem = null;

            InvalidateManifest();
        }

        if(manifestItem != null)
        {
            manifestItem.Save(progress);
            manifestItem = null;
        }

        if(mapItem != null)
        {
            mapItem.Save(progress);
            mapItem = null;
        }
    }

    public new List<WalrusFileItem> GetObjectName()
    {
        // Returns a new list, so callers cannot change the chunk dictionary through it.
        return new List<WalrusFileItem>(chunks.Values);
    }

    public new WalrusFileItem CanRename()
    {
        return manifestItem;
    }

    public new WalrusFileItem HasChildList()
    {
        return mapItem;
    }

    public new WalrusFileItem GetSize()
    {
        return dirItem;
    }

    /// <summary>
    /// Return size of chunked object without manifest and Map object.
    /// </summary>
    public override Int64 GetTotalSize()
    {
        // Gives 0 when no chunks are held.
        long size = 0;
        foreach (WalrusFileItem chunk in chunks.Values)
        {
            size += chunk.GetTotalSize();
        }
        return size;
    }

    public override DateTime GetModifiedTime()
    {
        // Chunked files have modified date as manifest's modification
        if (manifestItem != null)
        {
            return manifestItem.GetModifiedTime();
        }

        // Returned when no manifest object has been added.
        return DateTime.MinValue;
    }

    /// <summary>
    /// Invalid when there is no manifest, the manifest is at most 1 byte, no chunks are held, or a
    /// map or dir object is present. A chunk of size 0 is always invalid. A chunk of size 1 passes
    /// only if the manifest is completed, lists no more chunks than are held, and records size 1
    /// for that chunk's number.
    /// </summary>
    public new bool IsInvalid()
    {
        if (manifestItem == null || chunks.Count == 0 || manifestItem.GetTotalSize() <= 1 || mapItem != null || dirItem != null)
        {
            return true;
        }

        foreach (WalrusFileItem chunk in chunks.Values)
        {
            if (chunk.GetTotalSize() == 0)
            {
                return true;
            }

            if (chunk.GetTotalSize() == 1)
            {
                ChunkManifest manifest = GetManifest();
                if (manifest.ChunkCount > chunks.Count)
                {
                    return true;
                }

                if (!manifest.Completed)
                {
                    return true;
                }

                // Chunk numbers are 1-based, so chunk n is compared with manifest entry n - 1.
                if (manifest.Chunks[ChunkHelper.ChunkNumber(chunk.GetFileName()) - 1].Size != 1)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void InvalidateManifest()
    {
        cachedManifest = null;
    }

    private ChunkManifest GetManifest()
    {
        return GetManifest(false);
    }

    /// <summary>
    /// Returns null when no manifest object is held; the cache is set only after a successful
    /// download, and exceptions from the download pass up to the caller.
    /// </summary>
    private ChunkManifest GetManifest(Boolean forceRefresh)
    {
        if (cachedManifest != null && !forceRefresh)
        {
            return cachedManifest;
        }

        if (manifestItem == null)
        {
            return null;
        }

        EnsureClient();

        ErrorLogger.Debug(StringTable.Text342(), ((ItemBase)GetParent()).GetFileName(), manifestItem.GetPath());
        cachedManifest = chunkHelper.GetChunkMap(((ItemBase)GetParent()).GetFileName(), manifestItem.GetPath(), null);
        return cachedManifest;
    }

    /// <summary>
    /// A map object adds LegacyFormat and a dir object adds HasDirObject. A missing, empty or
    /// unreadable manifest returns early, with no chunk checks. Otherwise the completion flag, each
    /// manifest entry and any higher chunk numbers are checked; with 3 entries and chunks {1, 2,
    /// 4}, the result has both ChunksMissed and ExtraChunks.
    /// </summary>
    public new BrokenState GetListIndex()
    {
        BrokenState state = BrokenState.None;

        if (mapItem != null)
        {
            state |= BrokenState.LegacyFormat;
        }

        if (dirItem != null)
        {
            state |= BrokenState.HasDirObject;
        }

        if (manifestItem == null)
        {
            state |= BrokenState.LegacyFormat;
            return state;
        }

        if (manifestItem.GetTotalSize() <= 0)
        {
            state |= BrokenState.ManifestCorrupted;
            return state;
        }

        ChunkManifest manifest = null;
        try
        {
            manifest = GetManifest();
        }
        catch (XmlException)
        {
            state |= BrokenState.ManifestCorrupted;
            return state;
        }

        if (!manifest.Completed)
        {
            state |= BrokenState.Incomplete;
        }

        // Manifest entry i - 1 is matched with chunk number i; a missing chunk and a size mismatch
        // each set their own flag.
        for (int i = 1; i <= manifest.Chunks.Count; ++i)
        {
            if (!chunks.ContainsKey(i) )
            {
                state |= BrokenState.ChunksMissed;
            }
            else if (manifest.Chunks[i - 1].Size != chunks[i].GetTotalSize())
            {
                state |= BrokenState.SizeMismatch;
            }
        }

        // One extra chunk is enough to set the flag, so the loop stops at the first one.
        foreach (Int32 index in chunks.Keys)
        {
            if (index > manifest.Chunks.Count)
            {
                state |= BrokenState.ExtraChunks;
                break;
            }
        }

        return state;
    }
}
