// Stand-in for an OpenStack object store (Swift), written from the requests TorbeRo.Client's
// OpenStack StorageClient makes: Swauth (GET /auth/v1.0) and Keystone v2 (POST /v2.0/tokens)
// tokens, then /v1/AUTH_{user}[/{container}[/{object}]] with GET, HEAD, PUT and DELETE. Containers
// are folders of Root; each object is a file whose name is the escaped object name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace OpenStackStandIn
{
    public sealed class SwiftServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly Thread thread;

        public SwiftServer(int port, string root, string user, string key, string tenant, string region)
        {
            Port = port;
            Root = root;
            User = user;
            Key = key;
            Tenant = tenant;
            Region = region;
            Directory.CreateDirectory(root);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public int Port { get; private set; }
        public string Root { get; private set; }
        public string User { get; private set; }
        public string Key { get; private set; }
        public string Tenant { get; private set; }
        public string Region { get; private set; }

        public string StorageUrl
        {
            get { return "http://127.0.0.1:" + Port + "/v1/AUTH_" + User; }
        }

        public static void Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.Error.WriteLine("usage: OpenStackStandIn PORT FOLDER USER KEY [TENANT] [REGION]");
                Environment.Exit(2);
            }
            using (new SwiftServer(int.Parse(args[0], CultureInfo.InvariantCulture), args[1], args[2], args[3],
                args.Length > 4 ? args[4] : "tenant", args.Length > 5 ? args[5] : "RegionOne"))
            {
                Console.WriteLine("ready");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(delegate { Handle(context); });
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                Dispatch(context.Request, response);
            }
            catch (Exception ex)
            {
                Reply(response, 500, ex.Message);
            }
            finally
            {
                try
                {
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        private static void Reply(HttpListenerResponse response, int status, string text, string contentType = "text/plain")
        {
            response.StatusCode = status;
            byte[] body = Encoding.UTF8.GetBytes(text ?? string.Empty);
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        private string NewToken()
        {
            string token = Guid.NewGuid().ToString("N");
            lock (tokens)
            {
                // Tokens here never expire and are never revoked. Swift and Keystone tokens do
                // expire.
                tokens.Add(token);
            }
            return token;
        }

        private static string Json(string text)
        {
            var result = new StringBuilder("\"");
            foreach (char c in text)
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

        private static string ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private void Dispatch(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;
            if (path.TrimEnd('/') == "/auth/v1.0" && request.HttpMethod == "GET")
            {
                if (request.Headers["X-Auth-User"] != User || request.Headers["X-Auth-Key"] != Key)
                {
                    Reply(response, 401, "Unauthorized");
                    return;
                }
                response.Headers["X-Storage-Url"] = StorageUrl;
                response.Headers["X-Auth-Token"] = NewToken();
                Reply(response, 200, string.Empty);
                return;
            }
            if (path.TrimEnd('/') == "/v2.0/tokens" && request.HttpMethod == "POST")
            {
                string body = ReadBody(request);
                // The request names the user, the password (or API key) and the tenant.
                if (!body.Contains(Json(User)) || !body.Contains(Json(Key)) || !body.Contains(Json(Tenant)))
                {
                    Reply(response, 401, "{\"error\":{\"code\":401}}", "application/json");
                    return;
                }
                string url = Json(StorageUrl);
                Reply(response, 200, "{\"access\":{\"token\":{\"id\":" + Json(NewToken()) + "},\"serviceCatalog\":[{\"type\":\"object-store\",\"name\":\"swift\",\"endpoints\":[{\"region\":"
                    + Json(Region) + ",\"publicURL\":" + url + ",\"internalURL\":" + url + "}]}]}}", "application/json");
                return;
            }
            string prefix = "/v1/AUTH_" + User;
            if (!path.StartsWith(prefix, StringComparison.Ordinal))
            {
                Reply(response, 404, "Not Found");
                return;
            }
            lock (tokens)
            {
                if (!tokens.Contains(request.Headers["X-Auth-Token"] ?? string.Empty))
                {
                    Reply(response, 401, "Unauthorized");
                    return;
                }
            }
            string rest = path.Substring(prefix.Length).TrimStart('/');
            int slash = rest.IndexOf('/');
            string container = Uri.UnescapeDataString(slash < 0 ? rest : rest.Substring(0, slash));
            string name = slash < 0 ? string.Empty : Uri.UnescapeDataString(rest.Substring(slash + 1));
            if (container.Length == 0)
            {
                ListContainers(response);
            }
            else if (name.Length == 0)
            {
                Container(request, response, container);
            }
            else
            {
                Object(request, response, container, name);
            }
        }

        private void ListContainers(HttpListenerResponse response)
        {
            // Account listings here are always JSON, have no bytes field, and ignore prefix,
            // marker and limit. Swift gives plain text unless JSON is asked for, and it honours
            // those parameters.
            var items = Directory.GetDirectories(Root).Select(d => Path.GetFileName(d)).OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => "{\"name\":" + Json(n) + ",\"count\":" + Directory.GetFiles(Path.Combine(Root, n)).Length + "}");
            Reply(response, 200, "[" + string.Join(",", items) + "]", "application/json");
        }

        private void Container(HttpListenerRequest request, HttpListenerResponse response, string container)
        {
            string folder = Path.Combine(Root, container);
            switch (request.HttpMethod)
            {
                case "PUT":
                    bool existed = Directory.Exists(folder);
                    Directory.CreateDirectory(folder);
                    Reply(response, existed ? 202 : 201, string.Empty);
                    return;
                case "HEAD":
                    Reply(response, Directory.Exists(folder) ? 204 : 404, string.Empty);
                    return;
                case "DELETE":
                    if (!Directory.Exists(folder))
                    {
                        Reply(response, 404, "Not Found");
                    }
                    else if (Directory.GetFiles(folder).Length > 0)
                    {
                        Reply(response, 409, "Conflict");
                    }
                    else
                    {
                        Directory.Delete(folder);
                        Reply(response, 204, string.Empty);
                    }
                    return;
                case "GET":
                    if (!Directory.Exists(folder))
                    {
                        Reply(response, 404, "Not Found");
                        return;
                    }
                    List(request, response, folder);
                    return;
            }
            Reply(response, 405, "Method Not Allowed");
        }

        /// <summary>Objects of a container after marker, with prefix, folded at delimiter into subdirs.</summary>
        private static void List(HttpListenerRequest request, HttpListenerResponse response, string folder)
        {
            string prefix = request.QueryString["prefix"] ?? string.Empty;
            string delimiter = request.QueryString["delimiter"];
            string marker = request.QueryString["marker"] ?? string.Empty;
            // Swift rejects a limit over 10000 with 412, but any limit is taken here. The format,
            // end_marker and path parameters are ignored, so the reply is JSON even where Swift
            // would send plain text.
            int limit = int.Parse(request.QueryString["limit"] ?? "10000", CultureInfo.InvariantCulture);
            var names = Directory.GetFiles(folder).Select(f => Uri.UnescapeDataString(Path.GetFileName(f)))
                .Where(n => n.StartsWith(prefix, StringComparison.Ordinal)).OrderBy(n => n, StringComparer.Ordinal);
            var items = new List<string>();
            string lastDir = null;
            foreach (string name in names)
            {
                if (items.Count >= limit)
                {
                    break;
                }
                int index = string.IsNullOrEmpty(delimiter) ? -1 : name.IndexOf(delimiter, prefix.Length, StringComparison.Ordinal);
                if (index >= 0)
                {
                    string dir = name.Substring(0, index + delimiter.Length);
                    if (dir != lastDir && string.CompareOrdinal(dir, marker) > 0)
                    {
                        items.Add("{\"subdir\":" + Json(dir) + "}");
                    }
                    lastDir = dir;
                    continue;
                }
                if (string.CompareOrdinal(name, marker) <= 0)
                {
                    continue;
                }
                var file = new FileInfo(Path.Combine(folder, Uri.EscapeDataString(name)));
                items.Add("{\"name\":" + Json(name) + ",\"bytes\":" + file.Length + ",\"hash\":" + Json(Md5(file.FullName))
                    + ",\"last_modified\":" + Json(file.LastWriteTimeUtc.ToString("yyyy-MM-dd'T'HH:mm:ss.ffffff", CultureInfo.InvariantCulture)) + "}");
            }
            Reply(response, 200, "[" + string.Join(",", items) + "]", "application/json");
        }

        private static string Md5(string file)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(file))
            {
                return string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2", CultureInfo.InvariantCulture)));
            }
        }

        private void Object(HttpListenerRequest request, HttpListenerResponse response, string container, string name)
        {
            string folder = Path.Combine(Root, container);
            string file = Path.Combine(folder, Uri.EscapeDataString(name));
            if (!Directory.Exists(folder))
            {
                Reply(response, 404, "Not Found");
                return;
            }
            switch (request.HttpMethod)
            {
                case "PUT":
                    // The request's ETag and X-Object-Meta headers are ignored here. Swift checks
                    // a given ETag against the body, answering 422 on a mismatch, and stores the
                    // metadata.
                    string temp = file + ".part-" + Guid.NewGuid().ToString("N");
                    using (FileStream output = File.Create(temp))
                    {
                        request.InputStream.CopyTo(output);
                    }
                    File.Copy(temp, file, true);
                    File.Delete(temp);
                    response.Headers["ETag"] = Md5(file);
                    Reply(response, 201, string.Empty);
                    return;
                case "DELETE":
                    if (!File.Exists(file))
                    {
                        Reply(response, 404, "Not Found");
                        return;
                    }
                    File.Delete(file);
                    Reply(response, 204, string.Empty);
                    return;
                case "HEAD":
                case "GET":
                    // A Range header is ignored, and the whole object is sent with 200. Swift
                    // answers a range with 206.
                    if (!File.Exists(file))
                    {
                        Reply(response, 404, "Not Found");
                        return;
                    }
                    var info = new FileInfo(file);
                    response.StatusCode = 200;
                    response.ContentType = "application/octet-stream";
                    response.Headers["ETag"] = Md5(file);
                    response.Headers["Last-Modified"] = info.LastWriteTimeUtc.ToString("R", CultureInfo.InvariantCulture);
                    response.ContentLength64 = info.Length;
                    if (request.HttpMethod == "GET")
                    {
                        using (FileStream input = File.OpenRead(file))
                        {
                            input.CopyTo(response.OutputStream);
                        }
                    }
                    return;
            }
            Reply(response, 405, "Method Not Allowed");
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
