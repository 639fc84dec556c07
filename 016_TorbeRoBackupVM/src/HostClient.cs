using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using TorbeRo.Base.StreamImpl;

namespace TorbeRo.Backup.VM
{
    /// <summary>
    /// The requests of this library to a VMware host (ESXi or vCenter): plain HTTP on
    /// http://host[:port]/ with the login as basic authentication. Answers are text, one record a
    /// line, fields separated by tabs; a disk is read as a byte stream. A host name without a port
    /// uses DefaultPort.
    /// </summary>
    internal class HostClient
    {
        /// <summary>The port of the host's web service when the host name names none.</summary>
        public const int DefaultPort = 443;

        private readonly string baseUrl;
        private readonly string authorization;

        public HostClient(string host, string login, string password)
            : this(host, login, password, 0)
        {
        }

        /// <summary>port &gt; 0 replaces a port given in host.</summary>
        public HostClient(string host, string login, string password, int port)
        {
            string name = host;
            int hostPort = DefaultPort;
            int colon = host.LastIndexOf(':');
            if (colon > 0)
            {
                name = host.Substring(0, colon);
                hostPort = int.Parse(host.Substring(colon + 1));
            }
            if (port > 0)
                hostPort = port;
            baseUrl = string.Format("http://{0}:{1}/", name, hostPort);
            authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes((login ?? string.Empty) + ":" + (password ?? string.Empty)));
        }

        public HttpWebResponse Send(string method, string path, bool allowNotFound)
        {
            var request = (HttpWebRequest)WebRequest.Create(baseUrl + path);
            request.Method = method;
            request.Headers[HttpRequestHeader.Authorization] = authorization;
            request.Proxy = null;
            if (method == "POST")
                request.ContentLength = 0;
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                if (allowNotFound && response != null && response.StatusCode == HttpStatusCode.NotFound)
                {
                    response.Close();
                    return null;
                }
                if (response != null)
                {
                    string message;
                    using (var reader = new StreamReader(response.GetResponseStream()))
                        message = reader.ReadToEnd();
                    response.Close();
                    throw new InvalidOperationException(string.IsNullOrEmpty(message) ? ex.Message : message.Trim(), ex);
                }
                throw;
            }
        }

        /// <summary>The answer's lines split into fields; null when allowNotFound and the host has no such thing.</summary>
        public List<string[]> Read(string method, string path, bool allowNotFound = false)
        {
            using (HttpWebResponse response = Send(method, path, allowNotFound))
            {
                if (response == null)
                    return null;
                var result = new List<string[]>();
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Length > 0)
                            result.Add(line.Split('\t'));
                    }
                }
                return result;
            }
        }

        public static string Query(params string[] pairs)
        {
            var sb = new StringBuilder();
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                sb.Append(i == 0 ? "?" : "&");
                sb.Append(pairs[i]).Append('=').Append(Uri.EscapeDataString(pairs[i + 1] ?? string.Empty));
            }
            return sb.ToString();
        }

        public static void ThrowIfCancelled(ICancelable cancelable)
        {
            if (cancelable != null && cancelable.Cancelled)
                throw new OperationCanceledException();
        }

        public static void ReportDone(ICancelable cancelable)
        {
            var progress = cancelable as IBackupCancellation;
            if (progress != null)
                progress.ReportProgress(100, 100);
        }
    }
}
