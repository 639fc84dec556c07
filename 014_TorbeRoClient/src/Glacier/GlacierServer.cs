using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

namespace TorbeRo.Client.Glacier
{
    /// <summary>Endpoint of one region.</summary>
    public class RegionInfo
    {
        public RegionInfo(string endpoint)
        {
            Endpoint = endpoint;
        }

        public string Endpoint { get; private set; }

        /// <summary>The signing region named in the endpoint (glacier.REGION.amazonaws.com).</summary>
        public string SigningRegion
        {
            // "glacier.us-east-1.amazonaws.com" gives "us-east-1".
            get { return Endpoint.Split('.')[1]; }
        }
    }

    /// <summary>An account with one endpoint per region.</summary>
    public abstract class CloudServer : CloudClient
    {
        protected CloudServer(Settings settings) : base(settings) { }

        public abstract IDictionary<GlacierRegion, RegionInfo> Regions { get; }

        /// <summary>Aborts an unfinished multipart upload of a vault.</summary>
        public abstract void AbortMultipartUpload(GlacierRegion region, string vault, string uploadId);
    }

    /// <summary>
    /// Amazon Glacier account over its REST API (signature version 4). Paths are
    /// "Region/vault/archiveId" (the region's endpoint host may stand for its name); "" lists the
    /// vaults of every region. Listing a vault and reading an archive run a retrieval job and
    /// wait for it (JobPollInterval); an upload's archive id is its name, the upload's
    /// CommandParameters.TargetPath its description.
    /// </summary>
    public class GlacierServer : CloudServer
    {
        /// <summary>
        /// Shared by all instances. The enum names of the keys are the first segment of every path.
        /// </summary>
        private static readonly Dictionary<GlacierRegion, RegionInfo> regions = new Dictionary<GlacierRegion, RegionInfo>
        {
            { GlacierRegion.USEast, new RegionInfo("glacier.us-east-1.amazonaws.com") },
            { GlacierRegion.USWestNCalifornia, new RegionInfo("glacier.us-west-1.amazonaws.com") },
            { GlacierRegion.USWestOregon, new RegionInfo("glacier.us-west-2.amazonaws.com") },
            { GlacierRegion.EUIreland, new RegionInfo("glacier.eu-west-1.amazonaws.com") },
            { GlacierRegion.AsiaPacificTokyo, new RegionInfo("glacier.ap-northeast-1.amazonaws.com") },
            { GlacierRegion.AsiaPacificSydney, new RegionInfo("glacier.ap-southeast-2.amazonaws.com") }
        };

        /// <summary>
        /// Archives of this instance by path, from uploads and inventories; lock it when using it.
        /// </summary>
        private readonly Dictionary<string, CloudItemInfo> known = new Dictionary<string, CloudItemInfo>();

        public GlacierServer(GlacierSettings settings)
            : base(settings)
        {
            // Retrieval jobs usually take hours, so the defaults are to poll once a minute and
            // give up after 12 hours.
            JobPollInterval = TimeSpan.FromSeconds(60);
            JobTimeout = TimeSpan.FromHours(12);
        }

        public override IDictionary<GlacierRegion, RegionInfo> Regions
        {
            get { return regions; }
        }

        internal static IDictionary<GlacierRegion, RegionInfo> AllRegions
        {
            get { return regions; }
        }

        private GlacierSettings GlacierSettings
        {
            get { return (GlacierSettings)Settings; }
        }

        /// <summary>Time between two looks at a running retrieval job.</summary>
        public TimeSpan JobPollInterval { get; set; }

        /// <summary>Longest wait for a retrieval job.</summary>
        public TimeSpan JobTimeout { get; set; }

        #region Paths

        public override string NormalizePath(string path)
        {
            // Leading "/" is dropped and "\" becomes "/".
            path = (path ?? string.Empty).Replace('\\', '/').TrimStart('/');
            foreach (KeyValuePair<GlacierRegion, RegionInfo> region in regions)
            {
                if (path.StartsWith(region.Value.Endpoint + "/", StringComparison.OrdinalIgnoreCase) || string.Equals(path, region.Value.Endpoint, StringComparison.OrdinalIgnoreCase))
                {
                    // "glacier.eu-west-1.amazonaws.com/v/a" becomes "EUIreland/v/a". The "/" check
                    // keeps a host that only begins with an endpoint from matching.
                    return region.Key + path.Substring(region.Value.Endpoint.Length);
                }
            }
            return path;
        }

        private void SplitPath(string path, out GlacierRegion region, out string vault, out string archive)
        {
            // Split into at most three parts, so anything after the vault stays in archive:
            // "USEast/v/a/b" gives archive "a/b".
            string[] parts = NormalizePath(path).Split(new[] { '/' }, 3);
            // An unknown region name falls back to USEast, as FromString does.
            region = GlacierRegionConverter.FromString(parts[0]);
            vault = parts.Length > 1 ? parts[1] : string.Empty;
            archive = parts.Length > 2 ? parts[2].TrimEnd('/') : string.Empty;
        }

        protected internal override CloudFolder CreateFolderObject(string folderPath)
        {
            string path = EnsureFolderPath(folderPath);
            string[] parts = path.Split('/');
            // "USEast/photos/" splits into three parts, the last of them empty, so only a vault
            // path gets a GlacierVault.
            if (parts.Length == 3)
            {
                return new GlacierVault(this, GlacierRegionConverter.FromString(parts[0]), parts[1]);
            }
            return base.CreateFolderObject(path);
        }

        protected internal override CloudFile2 CreateFileObject(string path)
        {
            return new CloudFileVersion(this, NormalizePath(path));
        }

        #endregion

        #region Requests

        [DataContract]
        private class VaultList
        {
            [DataMember(Name = "VaultList")] public List<VaultEntry> Vaults { get; set; }
            [DataMember] public string Marker { get; set; }
        }

        [DataContract]
        private class VaultEntry
        {
            [DataMember] public string VaultName { get; set; }
            [DataMember] public string CreationDate { get; set; }
        }

        [DataContract]
        private class JobRequest
        {
            /// <summary>
            /// Null fields are left out of the JSON, so an inventory request sends only Type.
            /// </summary>
            [DataMember(EmitDefaultValue = false)] public string Type { get; set; }
            [DataMember(EmitDefaultValue = false)] public string ArchiveId { get; set; }
            [DataMember(EmitDefaultValue = false)] public string Tier { get; set; }
        }

        [DataContract]
        private class JobStatus
        {
            [DataMember] public bool Completed { get; set; }
            [DataMember] public string StatusCode { get; set; }
            [DataMember] public string StatusMessage { get; set; }
        }

        [DataContract]
        private class Inventory
        {
            [DataMember] public List<ArchiveEntry> ArchiveList { get; set; }
        }

        [DataContract]
        private class ArchiveEntry
        {
            [DataMember] public string ArchiveId { get; set; }
            [DataMember] public string ArchiveDescription { get; set; }
            [DataMember] public string CreationDate { get; set; }
            [DataMember] public long Size { get; set; }
        }

        private static T FromJson<T>(Stream stream)
        {
            return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
        }

        private static byte[] ToJson<T>(T value)
        {
            using (var buffer = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(T)).WriteObject(buffer, value);
                return buffer.ToArray();
            }
        }

        private Uri GetUri(GlacierRegion region, string resource)
        {
            // A ServicePoint replaces the host for every region; signing still uses the region's
            // own name.
            string host = string.IsNullOrEmpty(GlacierSettings.ServicePoint) ? regions[region].Endpoint : GlacierSettings.ServicePoint;
            // A host given with a scheme is used as it stands; otherwise UseSSL picks https or
            // http.
            if (host.Contains("://"))
            {
                return new Uri(host.TrimEnd('/') + resource);
            }
            return new Uri((GlacierSettings.UseSSL ? "https://" : "http://") + host.TrimEnd('/') + resource);
        }

        private static string Hex(byte[] bytes)
        {
            var text = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                // Signature version 4 wants lowercase hex.
                text.Append(b.ToString("x2", CultureInfo.InvariantCulture));
            }
            return text.ToString();
        }

        private static byte[] Hmac(byte[] key, string data)
        {
            using (var hmac = new HMACSHA256(key))
            {
                return hmac.ComputeHash(Encoding.UTF8.GetBytes(data));
            }
        }

        /// <summary>SHA-256 tree hash of data (over 1 MiB blocks), as Glacier checks an upload with.</summary>
        public static byte[] TreeHash(Stream data)
        {
            var hashes = new List<byte[]>();
            var block = new byte[1024 * 1024];
            using (SHA256 sha = SHA256.Create())
            {
                int read;
                // ReadFully fills whole 1 MiB blocks, so block edges do not depend on how the
                // stream splits its reads.
                while ((read = ReadFully(data, block)) > 0)
                {
                    hashes.Add(sha.ComputeHash(block, 0, read));
                }
                if (hashes.Count == 0)
                {
                    // Empty data still has a hash: the hash of zero bytes.
                    hashes.Add(sha.ComputeHash(new byte[0]));
                }
                // Hashes are paired level by level, and an odd one out moves up unchanged: 3
                // blocks give H(h0+h1) and h2, then H(H(h0+h1)+h2).
                while (hashes.Count > 1)
                {
                    var next = new List<byte[]>();
                    for (int i = 0; i < hashes.Count; i += 2)
                    {
                        if (i + 1 < hashes.Count)
                        {
                            // Two SHA-256 digests of 32 bytes each.
                            var pair = new byte[64];
                            Buffer.BlockCopy(hashes[i], 0, pair, 0, 32);
                            Buffer.BlockCopy(hashes[i + 1], 0, pair, 32, 32);
                            next.Add(sha.ComputeHash(pair));
                        }
                        else
                        {
                            next.Add(hashes[i]);
                        }
                    }
                    hashes = next;
                }
            }
            return hashes[0];
        }

        private static int ReadFully(Stream stream, byte[] buffer)
        {
            int total = 0;
            int read;
            // Returns less than the buffer only at the end of the stream.
            while (total < buffer.Length && (read = stream.Read(buffer, total, buffer.Length - total)) > 0)
            {
                total += read;
            }
            return total;
        }

        /// <summary>Sends a signed request; body (seekable, or null) is sent from its start.</summary>
        private HttpWebResponse Send(string method, GlacierRegion region, string resource, Stream body, IDictionary<string, string> headers)
        {
            Uri uri = GetUri(region, resource);
            DateTime now = DateTime.UtcNow;
            string amzDate = now.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
            string day = now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            string payloadHash;
            using (SHA256 sha = SHA256.Create())
            {
                if (body != null)
                {
                    // body must be seekable: it is read once for the hash and rewound before it is
                    // sent.
                    body.Position = 0;
                    payloadHash = Hex(sha.ComputeHash(body));
                    body.Position = 0;
                }
                else
                {
                    payloadHash = Hex(sha.ComputeHash(new byte[0]));
                }
            }
            // Ordinal order over lowercase names is the header order the canonical request
            // requires.
            var signed = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "host", uri.Authority },
                { "x-amz-content-sha256", payloadHash },
                { "x-amz-date", amzDate },
                { "x-amz-glacier-version", "2012-06-01" }
            };
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    // Extra headers are lowercased to sort and sign alike, and they replace
                    // defaults with the same name.
                    signed[header.Key.ToLowerInvariant()] = header.Value;
                }
            }
            var canonicalHeaders = new StringBuilder();
            foreach (KeyValuePair<string, string> header in signed)
            {
                canonicalHeaders.Append(header.Key).Append(':').Append(header.Value.Trim()).Append('\n');
            }
            string signedHeaders = string.Join(";", signed.Keys);
            // The query is signed as the Uri holds it; only a single parameter (marker) is ever
            // sent.
            string canonical = method + "\n" + uri.AbsolutePath + "\n" + uri.Query.TrimStart('?') + "\n" + canonicalHeaders + "\n" + signedHeaders + "\n" + payloadHash;
            // The scope names the region the keys are bound to, even when ServicePoint sets
            // another host.
            string scope = day + "/" + regions[region].SigningRegion + "/glacier/aws4_request";
            string toSign;
            using (SHA256 sha = SHA256.Create())
            {
                toSign = "AWS4-HMAC-SHA256\n" + amzDate + "\n" + scope + "\n" + Hex(sha.ComputeHash(Encoding.UTF8.GetBytes(canonical)));
            }
            // The signing key is derived in order date, region, service, "aws4_request"; changing
            // the order breaks every signature.
            byte[] key = Hmac(Encoding.UTF8.GetBytes("AWS4" + GlacierSettings.AWSSecret), day);
            key = Hmac(key, regions[region].SigningRegion);
            key = Hmac(key, "glacier");
            key = Hmac(key, "aws4_request");
            string signature = Hex(Hmac(key, toSign));

            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            foreach (KeyValuePair<string, string> header in signed)
            {
                // HttpWebRequest sets Host itself from the uri.
                if (header.Key != "host")
                {
                    request.Headers[header.Key] = header.Value;
                }
            }
            request.Headers["Authorization"] = "AWS4-HMAC-SHA256 Credential=" + GlacierSettings.AWSKey + "/" + scope
                + ", SignedHeaders=" + signedHeaders + ", Signature=" + signature;
            if (body != null)
            {
                request.ContentLength = body.Length;
                // With buffering off, the body goes out as it is copied, which needs ContentLength
                // set first.
                request.AllowWriteStreamBuffering = false;
                using (Stream output = request.GetRequestStream())
                {
                    body.CopyTo(output);
                }
            }
            else if (method == "POST" || method == "PUT")
            {
                // POST and PUT without a body still send Content-Length 0.
                request.ContentLength = 0;
            }
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                if (response == null)
                {
                    // No HTTP response, for example a network failure: the original exception goes
                    // up.
                    throw;
                }
                string text;
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    text = reader.ReadToEnd();
                }
                // The service names the error in "__type" or "code"; ErrorCode stays null when
                // neither is present.
                System.Text.RegularExpressions.Match code = System.Text.RegularExpressions.Regex.Match(text, "\"(?:__type|code)\"\\s*:\\s*\"([^\"]+)\"");
                throw new GlacierException(response.StatusCode, method + " " + resource + ": " + (int)response.StatusCode + " " + text) { ErrorCode = code.Success ? code.Groups[1].Value : null };
            }
        }

        private void Run(string method, GlacierRegion region, string resource, Stream body = null, IDictionary<string, string> headers = null)
        {
            // Only success matters here; errors have already thrown in Send.
            Send(method, region, resource, body, headers).Close();
        }

        private static string VaultResource(string vault)
        {
            // "-" in place of the account id means the account of the credentials; the vault name
            // is escaped.
            return "/-/vaults/" + Uri.EscapeDataString(vault);
        }

        /// <summary>Starts a retrieval job, waits for its end and opens its output.</summary>
        private Stream RetrieveJob(GlacierRegion region, string vault, JobRequest job)
        {
            string jobId;
            using (HttpWebResponse response = Send("POST", region, VaultResource(vault) + "/jobs", new MemoryStream(ToJson(job)), null))
            {
                jobId = response.Headers["x-amz-job-id"];
            }
            // The deadline covers the whole wait and is checked after each status read.
            DateTime end = DateTime.UtcNow + JobTimeout;
            while (true)
            {
                JobStatus status;
                using (HttpWebResponse response = Send("GET", region, VaultResource(vault) + "/jobs/" + jobId, null, null))
                {
                    status = FromJson<JobStatus>(response.GetResponseStream());
                }
                if (status.Completed)
                {
                    // A finished job that did not succeed throws instead of opening its output.
                    if (!string.Equals(status.StatusCode, "Succeeded", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new GlacierException(HttpStatusCode.InternalServerError, "Job " + jobId + " failed: " + status.StatusMessage);
                    }
                    break;
                }
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("Job " + jobId + " of vault " + vault + " did not finish in time");
                }
                // Blocks the calling thread for the whole interval.
                Thread.Sleep(JobPollInterval);
            }
            HttpWebResponse output = Send("GET", region, VaultResource(vault) + "/jobs/" + jobId + "/output", null, null);
            // The stream owns the response and closes it with itself.
            return new OwningStream(output.GetResponseStream(), output, output.ContentLength);
        }

        #endregion

        #region Primitives

        protected internal override CloudItemInfo GetInfo(string path)
        {
            path = NormalizePath(path);
            // "" and a region on its own are always folders; no request is made for them.
            if (path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Length <= 1)
            {
                return new CloudItemInfo(EnsureFolderPath(path), true, 0, DateTime.MinValue);
            }
            GlacierRegion region;
            string vault, archive;
            SplitPath(path, out region, out vault, out archive);
            if (archive.Length == 0)
            {
                try
                {
                    Run("GET", region, VaultResource(vault));
                    return new CloudItemInfo(region + "/" + vault + "/", true, 0, DateTime.MinValue);
                }
                catch (GlacierException ex)
                {
                    // A missing vault gives null; other errors go up.
                    if (ex.IsNotFound)
                    {
                        return null;
                    }
                    throw;
                }
            }
            // Archives are known from uploads and inventories only (an inventory takes hours).
            lock (known)
            {
                CloudItemInfo info;
                return known.TryGetValue(region + "/" + vault + "/" + archive, out info) ? info : null;
            }
        }

        protected internal override IEnumerable<CloudItemInfo> ListFolder(string folderPath)
        {
            folderPath = NormalizePath(folderPath);
            var result = new List<CloudItemInfo>();
            GlacierRegion region;
            string vault, archive;
            if (folderPath.Length == 0 || folderPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Length == 1)
            {
                foreach (GlacierRegion key in regions.Keys)
                {
                    // "USEast/" lists that region only; "" lists every region.
                    if (folderPath.Length > 0 && !folderPath.StartsWith(key + "/", StringComparison.Ordinal))
                    {
                        continue;
                    }
                    string marker = null;
                    // Vault lists come in pages; the marker of each page asks for the next.
                    do
                    {
                        VaultList list;
                        using (HttpWebResponse response = Send("GET", key, "/-/vaults" + (marker == null ? string.Empty : "?marker=" + Uri.EscapeDataString(marker)), null, null))
                        {
                            list = FromJson<VaultList>(response.GetResponseStream());
                        }
                        foreach (VaultEntry entry in list.Vaults ?? new List<VaultEntry>())
                        {
                            result.Add(new CloudItemInfo(key + "/" + entry.VaultName + "/", true, 0, ParseDate(entry.CreationDate)));
                        }
                        // An empty marker means the last page.
                        marker = string.IsNullOrEmpty(list.Marker) ? null : list.Marker;
                    }
                    while (marker != null);
                }
                return result;
            }
            SplitPath(folderPath, out region, out vault, out archive);
            Inventory inventory;
            // The inventory is a retrieval job, so this call can wait up to JobTimeout.
            using (Stream output = RetrieveJob(region, vault, new JobRequest { Type = "inventory-retrieval" }))
            {
                inventory = FromJson<Inventory>(output);
            }
            foreach (ArchiveEntry entry in inventory.ArchiveList ?? new List<ArchiveEntry>())
            {
                // ETag carries the archive description.
                var info = new CloudItemInfo(region + "/" + vault + "/" + entry.ArchiveId, false, entry.Size, ParseDate(entry.CreationDate)) { ETag = entry.ArchiveDescription };
                lock (known)
                {
                    // Listing refreshes known, so GetInfo finds these archives later.
                    known[info.Path] = info;
                }
                result.Add(info);
            }
            return result;
        }

        private static DateTime ParseDate(string text)
        {
            DateTime date;
            // Text that cannot be parsed gives MinValue; text without a zone is read as UTC.
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date) ? date : DateTime.MinValue;
        }

        protected internal override Stream OpenRead(string path)
        {
            GlacierRegion region;
            string vault, archive;
            SplitPath(path, out region, out vault, out archive);
            return RetrieveJob(region, vault, new JobRequest { Type = "archive-retrieval", ArchiveId = archive });
        }

        protected internal override void WriteObject(string path, Stream content, long length, TransferContext context)
        {
            WriteObject(path, content, length, context, null);
        }

        /// <summary>Uploads content as a new archive of the vault in path; the archive id goes to the upload's parameters.</summary>
        protected internal override void WriteObject(string path, Stream content, long length, TransferContext context, object uploadOptions)
        {
            GlacierRegion region;
            string vault, archive;
            SplitPath(path, out region, out vault, out archive);
            var options = uploadOptions as GlacierUploadOptions;
            // The description is the upload's TargetPath if set, else the last part of path.
            string description = options != null && options.Parameters != null && !string.IsNullOrEmpty(options.Parameters.TargetPath) ? options.Parameters.TargetPath : archive;
            // A temp copy deleted on close: the tree hash and the payload hash each read the data,
            // and Send rewinds it, which content may not allow.
            using (var data = new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 81920, FileOptions.DeleteOnClose))
            {
                context.Copy(content, data);
                // Rewind after the copy so the tree hash reads from the start.
                data.Position = 0;
                string treeHash = Hex(TreeHash(data));
                var headers = new Dictionary<string, string>
                {
                    { "x-amz-archive-description", description },
                    { "x-amz-sha256-tree-hash", treeHash }
                };
                string archiveId;
                using (HttpWebResponse response = Send("POST", region, VaultResource(vault) + "/archives", data, headers))
                {
                    // Glacier assigns the archive id, so the stored path uses it instead of the
                    // path given.
                    archiveId = response.Headers["x-amz-archive-id"];
                }
                // The size is the count of bytes copied to the temp file, which is what was sent.
                var info = new CloudItemInfo(region + "/" + vault + "/" + archiveId, false, data.Length, DateTime.UtcNow) { ETag = description };
                lock (known)
                {
                    known[info.Path] = info;
                }
                if (options != null)
                {
                    // The caller learns the new archive here, since the path it wrote to is not
                    // the archive's path.
                    options.ArchiveId = archiveId;
                    options.ArchivePath = info.Path;
                    options.StoredSize = data.Length;
                }
            }
        }

        protected internal override void DeleteObject(string path)
        {
            GlacierRegion region;
            string vault, archive;
            SplitPath(path, out region, out vault, out archive);
            Run("DELETE", region, VaultResource(vault) + "/archives/" + Uri.EscapeDataString(archive));
            lock (known)
            {
                // Reached only once the DELETE succeeded; a failed one throws and leaves the
                // entry.
                known.Remove(region + "/" + vault + "/" + archive);
            }
        }

        /// <summary>Deletes a vault (Glacier takes only an empty one).</summary>
        protected internal override void DeleteFolder(string path)
        {
            GlacierRegion region;
            string vault, archive;
            SplitPath(path, out region, out vault, out archive);
            Run("DELETE", region, VaultResource(vault));
        }

        protected internal override void CreateFolderAt(string path)
        {
            GlacierRegion region;
            string vault, archive;
            SplitPath(path, out region, out vault, out archive);
            // Only "Region/vault" can be created.
            if (archive.Length > 0)
            {
                throw new NotSupportedException("A Glacier vault has no folders");
            }
            Run("PUT", region, VaultResource(vault));
        }

        public override void AbortMultipartUpload(GlacierRegion region, string vault, string uploadId)
        {
            Run("DELETE", region, VaultResource(vault) + "/multipart-uploads/" + Uri.EscapeDataString(uploadId));
        }

        #endregion
    }

    /// <summary>A request to Glacier ended with an error status.</summary>
    public class GlacierException : Exception
    {
        public GlacierException(HttpStatusCode statusCode, string message)
            : base(message)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; private set; }

        /// <summary>The error's type as the service names it (ResourceNotFoundException, ...).</summary>
        public string ErrorCode { get; set; }

        /// <summary>The vault, archive or job is not there.</summary>
        public bool IsNotFound
        {
            // Not found by status code or by an error name ending in "NotFound".
            get { return StatusCode == HttpStatusCode.NotFound || (ErrorCode != null && ErrorCode.EndsWith("NotFound", StringComparison.Ordinal)) || ErrorCode == "ResourceNotFoundException"; }
        }
    }

    /// <summary>Glacier options of one upload: its parameters (description) and, once written, the archive.</summary>
    public class GlacierUploadOptions
    {
        public CommandParameters Parameters { get; set; }

        /// <summary>Id of the archive the upload made.</summary>
        public string ArchiveId { get; set; }

        /// <summary>Path of the archive in this client ("Region/vault/archiveId").</summary>
        public string ArchivePath { get; set; }

        /// <summary>Bytes stored.</summary>
        public long StoredSize { get; set; }

        /// <summary>
        /// Another name for StoredSize.
        /// </summary>
        public long CompressedSize { get { return StoredSize; } set { StoredSize = value; } }
    }

    /// <summary>Region names of the settings and connections, to the region.</summary>
    public static class GlacierRegionConverter
    {
        /// <summary>The region named by text (its enum name or its endpoint host); US East when empty or unknown.</summary>
        public static GlacierRegion FromString(string text)
        {
            GlacierRegion region;
            // Enum names match in any case.
            if (!string.IsNullOrEmpty(text) && Enum.TryParse(text, true, out region))
            {
                return region;
            }
            foreach (KeyValuePair<GlacierRegion, RegionInfo> pair in GlacierServer.AllRegions)
            {
                // The endpoint host or its signing name, such as "us-west-2", is accepted.
                if (string.Equals(pair.Value.Endpoint, text, StringComparison.OrdinalIgnoreCase) || string.Equals(pair.Value.SigningRegion, text, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Key;
                }
            }
            // No error for an unknown name.
            return GlacierRegion.USEast;
        }
    }

    /// <summary>Commands of Glacier accounts: uploads carry GlacierUploadOptions with the upload's parameters.</summary>
    public class GlacierCommandFactory : CommandFactory
    {
        /// <summary>
        /// One shared instance is returned by Instance and Create.
        /// </summary>
        private static readonly GlacierCommandFactory instance = new GlacierCommandFactory();

        public static GlacierCommandFactory Instance
        {
            get { return instance; }
        }

        public static GlacierCommandFactory Create()
        {
            return instance;
        }

        public override UploadCommand CreateUploadOperation()
        {
            var options = new GlacierUploadOptions();
            var operation = new UploadCommand(options);
            // WriteObject takes the archive description from these parameters' TargetPath.
            options.Parameters = operation.Parameters;
            return operation;
        }
    }

    /// <summary>The abort of an unfinished multipart upload of a vault (CommandType.CancelCloudCommand).</summary>
    public class MultipartAbortCommand : ICommandAction
    {
        private readonly CloudServer server;
        private readonly GlacierRegion region;
        private readonly string vault;
        private readonly string uploadId;

        public MultipartAbortCommand(CloudServer server, GlacierRegion region, string vault, string uploadId)
        {
            this.server = server;
            this.region = region;
            this.vault = vault;
            this.uploadId = uploadId;
        }

        public void Execute(TransferContext context)
        {
            server.AbortMultipartUpload(region, vault, uploadId);
        }
    }

    /// <summary>The vault creation the console's vault dialog calls on the storage's root.</summary>
    public static class GlacierRootFolder
    {
        /// <summary>Creates a vault: its path is its region and its name.</summary>
        public static void CreateVault(this CloudFolder root, GlacierRegion region, string name, object options) => root.CreateFolder(region + "/" + name);
    }

    /// <summary>A vault of a region.</summary>
    public class GlacierVault : CloudFolder
    {
        public GlacierVault(CloudServer server, GlacierRegion region, string name)
            : base(server, server.EnsureFolderPath(region + "/" + name))
        {
            Region = region;
            VaultName = name;
        }

        public GlacierRegion Region { get; private set; }

        public string VaultName { get; private set; }

        public override string FolderName
        {
            get { return VaultName; }
        }

        /// <summary>Settings of the account the vault belongs to.</summary>
        public Settings Settings
        {
            get { return Server.Settings; }
        }
    }

    /// <summary>An archive of a vault with its versions.</summary>
    public class CloudFileVersion : CloudFile2
    {
        public CloudFileVersion(CloudClient server, string path) : base(server, path) { }

        /// <summary>Description stored with the archive.</summary>
        public FileVersionInfo Extra { get; set; }
    }

    [Flags]
    public enum FileVersionFlags
    {
        None = 0,
        Encrypted = 1,
        Compressed = 2
    }

    /// <summary>What an archive holds: which version of which file.</summary>
    public class FileVersionInfo
    {
        public FileVersionInfo(string historyPath, DateTime modifyDateUtc, FileVersionFlags flags, long originalSize)
        {
            HistoryPath = historyPath;
            ModifyDateUtc = modifyDateUtc;
            Flags = flags;
            OriginalSize = originalSize;
        }

        public string HistoryPath { get; private set; }
        public DateTime ModifyDateUtc { get; private set; }
        public FileVersionFlags Flags { get; private set; }
        public long OriginalSize { get; private set; }
    }
}

namespace TorbeRo.Client
{
    /// <summary>A connection whose storage is reached through one endpoint per region.</summary>
    public interface IRegionalEndpoint
    {
        string Region { get; set; }
    }
}
