using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using TorbeRo.Client.Chunks;

/// <summary>
/// The client's own chunk format. An object uploaded in chunks is stored as numbered chunk objects
/// beside its key ("key.chunk1", "key.chunk2", …), a manifest ("key.manifest") that lists them, and
/// while the upload runs a pending marker ("key.pending"). A legacy chunk set keeps its list in a map
/// object ("key.map"); a dir object ("key.dir") is a leftover of that format. The static members
/// name and recognise these objects; an instance finds and reads the chunk set of a key through the
/// store client.
/// </summary>
public class ChunkHelper
{
    private const string ChunkSuffix = ".chunk";
    private const string ManifestSuffix = ".manifest";
    private const string MapSuffix = ".map";
    private const string DirSuffix = ".dir";
    private const string PendingSuffix = ".pending";

    private static readonly Regex ChunkName = new Regex(Regex.Escape(ChunkSuffix) + "([0-9]+)$");

    private readonly AclStorage client;
    private readonly ChunkSettings settings;

    public ChunkHelper(AclStorage client, ChunkSettings settings)
    {
        this.client = client;
        this.settings = settings;
    }

    public static string GetChunkName(string key, uint number)
    {
        return key + ChunkSuffix + number.ToString(CultureInfo.InvariantCulture);
    }

    public static string GetManifestKey(string key)
    {
        return key + ManifestSuffix;
    }

    public static string GetLegacyManifestKey(string key)
    {
        return key + MapSuffix;
    }

    public static string GetMapName(string key)
    {
        return GetLegacyManifestKey(key);
    }

    public static string GetPendingKey(string key)
    {
        return key + PendingSuffix;
    }

    public static string GetLockName(string key)
    {
        return GetPendingKey(key);
    }

    public static bool IsChunk(string name)
    {
        return name != null && ChunkName.IsMatch(name);
    }

    public static int ChunkNumber(string name)
    {
        return int.Parse(ChunkName.Match(name).Groups[1].Value, CultureInfo.InvariantCulture);
    }

    public static bool IsManifest(string name)
    {
        return name != null && name.EndsWith(ManifestSuffix, StringComparison.Ordinal);
    }

    public static bool IsMap(string name)
    {
        return name != null && name.EndsWith(MapSuffix, StringComparison.Ordinal);
    }

    public static bool IsDir(string name)
    {
        return name != null && name.EndsWith(DirSuffix, StringComparison.Ordinal);
    }

    private static bool IsPending(string name)
    {
        return name != null && name.EndsWith(PendingSuffix, StringComparison.Ordinal);
    }

    /// <summary>True for any object of a chunk set (chunk, manifest, map, dir or pending marker).</summary>
    public static bool IsChunkFile(string key)
    {
        return IsChunk(key) || IsManifest(key) || IsMap(key) || IsDir(key) || IsPending(key);
    }

    /// <summary>The key of the object a chunk-set object belongs to.</summary>
    public static string GetChunkFolderPath(string key)
    {
        if (IsChunk(key))
            return key.Substring(0, ChunkName.Match(key).Index);
        foreach (string suffix in new[] { ManifestSuffix, MapSuffix, DirSuffix, PendingSuffix })
        {
            if (key.EndsWith(suffix, StringComparison.Ordinal))
                return key.Substring(0, key.Length - suffix.Length);
        }
        return key;
    }

    /// <summary>True when the key is stored as a chunk set (its manifest exists).</summary>
    public bool ContainsKey(string bucketName, string objectKey)
    {
        return ContainsKey(bucketName, objectKey, false);
    }

    /// <summary>True when the key is stored as a chunk set; includeLegacy also counts a legacy map.</summary>
    public bool ContainsKey(string bucketName, string objectKey, bool includeLegacy)
    {
        if (string.IsNullOrEmpty(bucketName) || string.IsNullOrEmpty(objectKey) || IsChunkFile(objectKey))
            return false;
        if (client.TryGetMetadataSimple(bucketName, GetManifestKey(objectKey)))
            return true;
        return includeLegacy && client.TryGetMetadataSimple(bucketName, GetLegacyManifestKey(objectKey));
    }

    /// <summary>The object that lists the chunk set of a key (its manifest).</summary>
    public string GetRefKey(string objectKey)
    {
        return GetManifestKey(objectKey);
    }

    /// <summary>True when the chunk set of a key is kept in the legacy format, whose chunks are encrypted.</summary>
    public bool HasEncryptedChunks(string bucketName, string objectKey)
    {
        return !client.TryGetMetadataSimple(bucketName, GetManifestKey(objectKey))
            && client.TryGetMetadataSimple(bucketName, GetLegacyManifestKey(objectKey));
    }

    public List<string> GetChunkKeys(string bucketName, string refKey)
    {
        return GetChunkMap(bucketName, refKey, null).GetChunkNameList();
    }

    /// <summary>Reads the manifest (or legacy map) stored under refKey.</summary>
    public ChunkManifest GetChunkMap(string bucketName, string refKey, RequestOptions options)
    {
        using (Stream stream = client.OpenRawStream(bucketName, refKey, null, true, options))
            return ChunkManifest.Parse(stream);
    }
}
