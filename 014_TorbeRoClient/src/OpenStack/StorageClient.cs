using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

namespace TorbeRo.Client.OpenStack
{
    /// <summary>
    /// An OpenStack Swift account over its REST API. Swauth (GET AuthEndpoint with X-Auth-User /
    /// X-Auth-Key) gives one storage URL; Keystone v2 (POST AuthEndpoint/tokens) gives one per
    /// region. Paths are "region|container/object" (RegionSeparator; "container/object" where
    /// there is one region); "" lists the containers; a folder is a name prefix ending with "/".
    /// </summary>
    public class StorageClient : CloudClient
    {
        private readonly object authLock = new object();
        private string token;
        private Dictionary<string, string> urls;

        public StorageClient(OpenStackSettings settings)
            : base(settings)
        {
        }

        public OpenStackSettings OpenStackSettings
        {
            get { return (OpenStackSettings)Settings; }
        }

        #region Authentication

        [DataContract]
        private class TokenResponse
        {
            [DataMember(Name = "access")] public Access Access { get; set; }
        }

        [DataContract]
        private class Access
        {
            [DataMember(Name = "token")] public TokenInfo Token { get; set; }
            [DataMember(Name = "serviceCatalog")] public List<Service> ServiceCatalog { get; set; }
        }

        [DataContract]
        private class TokenInfo
        {
            [DataMember(Name = "id")] public string Id { get; set; }
        }

        [DataContract]
        private class Service
        {
            [DataMember(Name = "type")] public string Type { get; set; }
            [DataMember(Name = "endpoints")] public List<Endpoint> Endpoints { get; set; }
        }

        [DataContract]
        private class Endpoint
        {
            [DataMember(Name = "region")] public string Region { get; set; }
            [DataMember(Name = "publicURL")] public string PublicUrl { get; set; }
            [DataMember(Name = "internalURL")] public string InternalUrl { get; set; }
        }

        [DataContract]
        private class ListEntry
        {
            [DataMember(Name = "name")] public string Name { get; set; }
            [DataMember(Name = "subdir")] public string Subdir { get; set; }
            [DataMember(Name = "bytes")] public long Bytes { get; set; }
            [DataMember(Name = "hash")] public string Hash { get; set; }
            [DataMember(Name = "last_modified")] public string LastModified { get; set; }
        }

        private static string Json(string text)
        {
            var result = new StringBuilder("\"");
            foreach (char c in text ?? string.Empty)
            {
                if (c == '"' || c == '\\')
                {
                    result.Append('\\').Append(c);
                }
                else if (c < ' ')
                {
                    result.AppendFormat(CultureInfo.InvariantCulture, "\\u{0:x4}", (int)c);
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.Append('"').ToString();
        }

        /// <summary>Gets a token and the storage URLs (again when refresh).</summary>
        private void Authenticate(bool refresh)
        {
            lock (authLock)
            {
                // A token already in place is reused unless refresh is asked for.
                if (token != null && !refresh)
                {
                    return;
                }
                OpenStackSettings settings = OpenStackSettings;
                var found = new Dictionary<string, string>(StringComparer.Ordinal);
                if (settings.AuthType == OpenStackSettings.AuthTypes.Swauth)
                {
                    var request = (HttpWebRequest)WebRequest.Create(settings.AuthEndpoint);
                    request.Headers["X-Auth-User"] = settings.UserName;
                    request.Headers["X-Auth-Key"] = settings.ApiKey;
                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        token = response.Headers["X-Auth-Token"];
                        // Swauth has no regions, so its one URL is stored under the key "".
                        found[string.Empty] = response.Headers["X-Storage-Url"];
                    }
                }
                else
                {
                    string endpoint = settings.AuthEndpoint.TrimEnd('/');
                    if (!endpoint.EndsWith("/tokens", StringComparison.OrdinalIgnoreCase))
                    {
                        endpoint += "/tokens";
                    }
                    string tenant = settings.TenantType == OpenStackSettings.TenantTypes.TenantID ? "\"tenantId\":" : "\"tenantName\":";
                    byte[] body = Encoding.UTF8.GetBytes("{\"auth\":{\"passwordCredentials\":{\"username\":" + Json(settings.UserName)
                        + ",\"password\":" + Json(settings.ApiKey) + "}," + tenant + Json(settings.Tenant) + "}}");
                    var request = (HttpWebRequest)WebRequest.Create(endpoint);
                    request.Method = "POST";
                    request.ContentType = "application/json";
                    request.Accept = "application/json";
                    request.ContentLength = body.Length;
                    using (Stream output = request.GetRequestStream())
                    {
                        output.Write(body, 0, body.Length);
                    }
                    TokenResponse result;
                    using (WebResponse response = request.GetResponse())
                    {
                        result = (TokenResponse)new DataContractJsonSerializer(typeof(TokenResponse)).ReadObject(response.GetResponseStream());
                    }
                    token = result.Access.Token.Id;
                    foreach (Service service in result.Access.ServiceCatalog ?? new List<Service>())
                    {
                        if (!string.Equals(service.Type, "object-store", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        foreach (Endpoint point in service.Endpoints ?? new List<Endpoint>())
                        {
                            // A null region becomes "". A later endpoint of the same region
                            // overwrites an earlier one. The internal URL is used only when asked
                            // for and present.
                            found[point.Region ?? string.Empty] = settings.UseInternalUrls && !string.IsNullOrEmpty(point.InternalUrl) ? point.InternalUrl : point.PublicUrl;
                        }
                    }
                }
                if (found.Count == 0)
                {
                    // Neither login style found a storage URL.
                    throw new InvalidOperationException("The account has no object storage");
                }
                // The region map is replaced as a whole only after a successful login; a failed
                // one leaves the previous map.
                urls = found;
            }
        }

        /// <summary>Regions that hold the container.</summary>
        public string[] GetContainerRegions(string container, object options, bool refresh)
        {
            Authenticate(refresh);
            var result = new List<string>();
            foreach (string region in urls.Keys)
            {
                // Every region is asked with a HEAD. A 404 means the container is absent there;
                // any other error is thrown.
                if (Exists("HEAD", region, Escape(container)))
                {
                    result.Add(region);
                }
            }
            return result.ToArray();
        }

        /// <summary>Regions of the account.</summary>
        public string[] GetRegions(object options)
        {
            Authenticate(false);
            return urls.Keys.ToArray();
        }

        /// <summary>Storage URL of a region.</summary>
        public string GetUrl(string region)
        {
            Authenticate(false);
            string url;
            if (!urls.TryGetValue(region ?? string.Empty, out url))
            {
                // An empty region is accepted only when the account has exactly one storage URL.
                if (!string.IsNullOrEmpty(region) || urls.Count != 1)
                {
                    throw new ArgumentException("The account has no region " + region, "region");
                }
                url = urls.Values.First();
            }
            return url;
        }

        #endregion

        #region Paths

        public override string NormalizePath(string path)
        {
            path = (path ?? string.Empty).Replace('\\', '/').TrimStart('/');
            string separator = OpenStackSettings.RegionSeparator;
            // The separator marks a region only when it comes before the first "/". For example,
            // with separator "|", "us|photos/a" has region "us", but "photos/us|a" has none.
            int index = string.IsNullOrEmpty(separator) ? -1 : path.IndexOf(separator, StringComparison.Ordinal);
            int slash = path.IndexOf('/');
            if (index >= 0 && (slash < 0 || index < slash))
            {
                string region = path.Substring(0, index);
                path = path.Substring(index + separator.Length).TrimStart('/');
                // An empty region, or the account's only region, is dropped. With one region "us",
                // "us|photos/a" becomes "photos/a". This check may authenticate.
                if (region.Length > 0 && !IsSingleRegion(region))
                {
                    return region + separator + path;
                }
            }
            return path;
        }

        /// <summary>True when region is the account's only region (its paths need no region).</summary>
        private bool IsSingleRegion(string region)
        {
            Authenticate(false);
            return urls.Count == 1 && urls.ContainsKey(region);
        }

        /// <summary>Region, container and object name of a path.</summary>
        private void SplitPath(string path, out string region, out string container, out string name)
        {
            // Normalizing first means a region equal to the single region comes back as "". GetUrl
            // maps "" to the sole storage URL.
            path = NormalizePath(path);
            region = string.Empty;
            string separator = OpenStackSettings.RegionSeparator;
            int index = string.IsNullOrEmpty(separator) ? -1 : path.IndexOf(separator, StringComparison.Ordinal);
            int slash = path.IndexOf('/');
            if (index >= 0 && (slash < 0 || index < slash))
            {
                region = path.Substring(0, index);
                path = path.Substring(index + separator.Length);
            }
            slash = path.IndexOf('/');
            container = slash < 0 ? path : path.Substring(0, slash);
            name = slash < 0 ? string.Empty : path.Substring(slash + 1);
        }

        private string RegionPrefix(string region)
        {
            return region.Length == 0 ? string.Empty : region + OpenStackSettings.RegionSeparator;
        }

        protected internal override CloudFolder CreateFolderObject(string folderPath)
        {
            string path = EnsureFolderPath(folderPath);
            if (path.Length == 0)
            {
                return base.CreateFolderObject(path);
            }
            string region, container, name;
            SplitPath(path, out region, out container, out name);
            return new ContainerRootFolder(this, path, region, container);
        }

        #endregion

        #region Requests

        private static string Escape(string name)
        {
            // Each segment is escaped on its own, so "/" stays a separator. For example, "a b/c"
            // becomes "a%20b/c".
            return string.Join("/", name.Split('/').Select(Uri.EscapeDataString));
        }

        private HttpWebRequest CreateRequest(string method, string region, string resource)
        {
            // An empty resource addresses the account at the storage URL itself.
            string url = GetUrl(region).TrimEnd('/') + (resource.Length == 0 ? string.Empty : "/" + resource);
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Headers["X-Auth-Token"] = token;
            return request;
        }

        /// <summary>Sends a request without a body; a 401 gets a new token once.</summary>
        private HttpWebResponse Send(string method, string region, string resource)
        {
            Authenticate(false);
            for (int attempt = 0; ; attempt++)
            {
                HttpWebRequest request = CreateRequest(method, region, resource);
                if (method == "PUT")
                {
                    // Sends "Content-Length: 0" so a bodiless PUT (a container or a folder marker)
                    // states that its body is empty.
                    request.ContentLength = 0;
                }
                try
                {
                    return (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex)
                {
                    // Only a failure with no response on the first attempt is retried. Once any
                    // retry has happened, attempt is 1 and a later 401 is no longer handled.
                    if (ex.Response == null && attempt == 0 && (ex.Status == WebExceptionStatus.ReceiveFailure || ex.Status == WebExceptionStatus.ConnectionClosed || ex.Status == WebExceptionStatus.KeepAliveFailure || ex.Status == WebExceptionStatus.ServerProtocolViolation))
                    {
                        continue; // a pooled connection the server had closed: once more on a new one
                    }
                    var response = ex.Response as HttpWebResponse;
                    // A 401 is taken as an expired token; the token is renewed once and the
                    // request sent again. A second 401 is thrown.
                    if (response != null && response.StatusCode == HttpStatusCode.Unauthorized && attempt == 0)
                    {
                        response.Close();
                        Authenticate(true);
                        continue;
                    }
                    throw;
                }
            }
        }

        private static bool IsNotFound(WebException ex)
        {
            var response = ex.Response as HttpWebResponse;
            return response != null && response.StatusCode == HttpStatusCode.NotFound;
        }

        private bool Exists(string method, string region, string resource)
        {
            try
            {
                Send(method, region, resource).Close();
                return true;
            }
            catch (WebException ex)
            {
                // Only a 404 means "absent". Every other failure propagates.
                if (IsNotFound(ex))
                {
                    return false;
                }
                throw;
            }
        }

        private List<ListEntry> List(string region, string container, string prefix, string delimiter, int limit)
        {
            var result = new List<ListEntry>();
            string marker = null;
            while (true)
            {
                string query = "?format=json&prefix=" + Uri.EscapeDataString(prefix) + (delimiter == null ? string.Empty : "&delimiter=" + Uri.EscapeDataString(delimiter))
                    + (marker == null ? string.Empty : "&marker=" + Uri.EscapeDataString(marker)) + "&limit=" + limit.ToString(CultureInfo.InvariantCulture);
                List<ListEntry> page;
                using (HttpWebResponse response = Send("GET", region, Escape(container) + query))
                {
                    page = (List<ListEntry>)new DataContractJsonSerializer(typeof(List<ListEntry>)).ReadObject(response.GetResponseStream());
                }
                result.AddRange(page);
                // A page shorter than the limit is the last one; a limit of 1 means the caller
                // only wants to know whether anything matches, so one page is enough.
                if (page.Count < limit || limit == 1)
                {
                    return result;
                }
                ListEntry last = page[page.Count - 1];
                // With a delimiter, a page may end in a "subdir" entry that has no name, so the
                // marker falls back to the subdir prefix.
                marker = last.Name ?? last.Subdir;
            }
        }

        private static DateTime ParseDate(string text)
        {
            DateTime date;
            // Swift's last_modified has no zone, so it is read as UTC and kept as UTC. Unparsable
            // text gives DateTime.MinValue.
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date) ? date : DateTime.MinValue;
        }

        #endregion

        #region Primitives

        protected internal override CloudItemInfo GetInfo(string path)
        {
            path = NormalizePath(path);
            if (path.Length == 0)
            {
                // The root always exists as a folder.
                return new CloudItemInfo(string.Empty, true, 0, DateTime.MinValue);
            }
            string region, container, name;
            SplitPath(path, out region, out container, out name);
            string top = RegionPrefix(region) + container + "/";
            if (name.Length == 0)
            {
                // A bare container is a folder; a HEAD on it tells whether it exists.
                return Exists("HEAD", region, Escape(container)) ? new CloudItemInfo(top, true, 0, DateTime.MinValue) : null;
            }
            // A name without a trailing "/" is tried first as an object. On a 404, it is tried
            // again as a folder: it exists if any object starts with name + "/".
            if (!name.EndsWith("/", StringComparison.Ordinal))
            {
                try
                {
                    using (HttpWebResponse response = Send("HEAD", region, Escape(container) + "/" + Escape(name)))
                    {
                        return new CloudItemInfo(top + name, false, response.ContentLength, response.LastModified.ToUniversalTime()) { ETag = response.Headers["ETag"] };
                    }
                }
                catch (WebException ex)
                {
                    if (!IsNotFound(ex))
                    {
                        throw;
                    }
                }
                name += "/";
            }
            try
            {
                return List(region, container, name, null, 1).Count > 0 ? new CloudItemInfo(top + name, true, 0, DateTime.MinValue) : null;
            }
            catch (WebException ex)
            {
                // A 404 on the listing means the container itself is missing.
                if (IsNotFound(ex))
                {
                    return null;
                }
                throw;
            }
        }

        protected internal override IEnumerable<CloudItemInfo> ListFolder(string folderPath)
        {
            folderPath = NormalizePath(folderPath);
            var result = new List<CloudItemInfo>();
            if (folderPath.Length == 0)
            {
                foreach (string region in GetRegions(null))
                {
                    // With one region, paths carry no region, matching NormalizePath.
                    string prefix = urls.Count == 1 ? string.Empty : RegionPrefix(region);
                    // An account GET lists its containers. The resource "?format=json" gives the
                    // URL "storage/?format=json".
                    using (HttpWebResponse response = Send("GET", region, "?format=json"))
                    {
                        foreach (ListEntry entry in (List<ListEntry>)new DataContractJsonSerializer(typeof(List<ListEntry>)).ReadObject(response.GetResponseStream()))
                        {
                            result.Add(new CloudItemInfo(prefix + entry.Name + "/", true, 0, DateTime.MinValue));
                        }
                    }
                }
                return result;
            }
            string regionName, container, name;
            SplitPath(EnsureFolderPath(folderPath), out regionName, out container, out name);
            string top = RegionPrefix(regionName) + container + "/";
            // The "/" delimiter makes deeper levels come back as subdir entries holding their full
            // prefix from the container root, so top + Subdir is already a full path.
            foreach (ListEntry entry in List(regionName, container, name, "/", 10000))
            {
                if (entry.Subdir != null)
                {
                    result.Add(new CloudItemInfo(top + entry.Subdir, true, 0, DateTime.MinValue));
                }
                else if (entry.Name != name)
                {
                    result.Add(new CloudItemInfo(top + entry.Name, false, entry.Bytes, ParseDate(entry.LastModified)) { ETag = entry.Hash });
                }
            }
            return result;
        }

        protected internal override Stream OpenRead(string path)
        {
            string region, container, name;
            SplitPath(path, out region, out container, out name);
            HttpWebResponse response = Send("GET", region, Escape(container) + "/" + Escape(name));
            // The response is handed to the returned stream rather than disposed here, since its
            // body is still being read.
            return new OwningStream(response.GetResponseStream(), response, response.ContentLength);
        }

        protected internal override void WriteObject(string path, Stream content, long length, TransferContext context)
        {
            string region, container, name;
            SplitPath(path, out region, out container, out name);
            // Authenticates before the content is spooled, so a login failure surfaces before any
            // data is copied.
            Authenticate(false);
            Stream data = content;
            FileStream temp = null;
            try
            {
                // A negative length means unknown. With write buffering off, ContentLength must be
                // set before the body is written, so the content is first copied to a temporary
                // file to count it.
                if (length < 0)
                {
                    // The length goes first: the data is counted in a temporary file.
                    temp = new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 81920, FileOptions.DeleteOnClose);
                    content.CopyTo(temp);
                    temp.Position = 0;
                    data = temp;
                    length = temp.Length;
                }
                // This PUT does not go through Send, so it gets no retry on a 401 or a dropped
                // connection.
                HttpWebRequest request = CreateRequest("PUT", region, Escape(container) + "/" + Escape(name));
                request.ContentType = "application/octet-stream";
                request.ContentLength = length;
                // The body streams straight to the socket instead of being held in memory; this
                // requires the ContentLength set above.
                request.AllowWriteStreamBuffering = false;
                request.Timeout = System.Threading.Timeout.Infinite;
                using (Stream output = request.GetRequestStream())
                {
                    context.Copy(data, output);
                }
                request.GetResponse().Close();
            }
            finally
            {
                if (temp != null)
                {
                    temp.Dispose();
                }
            }
        }

        protected internal override void DeleteObject(string path)
        {
            string region, container, name;
            SplitPath(path, out region, out container, out name);
            try
            {
                Send("DELETE", region, Escape(container) + "/" + Escape(name)).Close();
            }
            catch (WebException ex)
            {
                // A missing object counts as deleted, so a repeated delete does not fail.
                if (!IsNotFound(ex))
                {
                    throw;
                }
            }
        }

        protected internal override void DeleteFolder(string path)
        {
            string region, container, name;
            SplitPath(EnsureFolderPath(path), out region, out container, out name);
            // Without a delimiter, the listing holds every object under the prefix at any depth.
            // Swift refuses to delete a non-empty container, so the objects go first and the
            // container last.
            foreach (ListEntry entry in List(region, container, name, null, 10000))
            {
                DeleteObject(RegionPrefix(region) + container + "/" + entry.Name);
            }
            // Only a container path deletes the container itself; a folder inside it is gone once
            // its objects are.
            if (name.Length == 0)
            {
                Send("DELETE", region, Escape(container)).Close();
            }
        }

        protected internal override void CreateFolderAt(string path)
        {
            string region, container, name;
            SplitPath(EnsureFolderPath(path), out region, out container, out name);
            if (name.Length == 0)
            {
                // A PUT on a container name creates the container.
                Send("PUT", region, Escape(container)).Close();
                return;
            }
            // A zero-length object of the folder's name keeps an empty folder.
            Send("PUT", region, Escape(container) + "/" + Escape(name)).Close();
        }

        #endregion
    }

    public class RackspaceServer : StorageClient
    {
        public RackspaceServer(RackSpaceSettings settings) : base(settings) { }
    }

    public class HPCloudServer : StorageClient
    {
        public HPCloudServer(HPCloudSettings settings) : base(settings) { }
    }

    /// <summary>A container (in a region) or a folder of it.</summary>
    public class ContainerRootFolder : CloudFolder
    {
        public ContainerRootFolder(StorageClient server, object parent, string region, string container, string path)
            : base(server, server.EnsureFolderPath((string.IsNullOrEmpty(region) ? string.Empty : region + server.OpenStackSettings.RegionSeparator)
                + container + (string.IsNullOrEmpty(path) ? string.Empty : "/" + path)))
        {
            Region = region;
            Container = container;
        }

        internal ContainerRootFolder(StorageClient server, string path, string region, string container)
            : base(server, path)
        {
            Region = region;
            Container = container;
        }

        public string Region { get; private set; }

        public string Container { get; private set; }

        public override string FolderName
        {
            // At the top level, the folder's name is its container.
            get { return Server.GetParentPath(Path).Length == 0 ? Container : Name; }
        }
    }

    public class OpenStackCommandFactory : CommandFactory
    {
        private static readonly OpenStackCommandFactory instance = new OpenStackCommandFactory();

        public static OpenStackCommandFactory Create() { return instance; }
    }
}
