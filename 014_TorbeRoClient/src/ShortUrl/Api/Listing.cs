using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using TorbeRo.ShortUrl.Api;

/// <summary>How a listing's names are matched against its pattern.</summary>
public enum SearchType
{
    /// <summary>'*' and '?' as in file masks.</summary>
    Wildcard,
    /// <summary>The pattern is a regular expression.</summary>
    RegularExpression,
    /// <summary>The name contains the pattern.</summary>
    Contains,
}

/// <summary>
/// What a listing looks for: a name pattern and how it matches (ApplyFilter keeps the items whose
/// name matches), and where a paged listing goes on (next marker, continuation).
/// </summary>
public class ListingContext
{
    private readonly string pattern;
    private readonly SearchType searchType;
    private string nextMarker;
    private object continuation;

    public ListingContext(string pattern, SearchType searchType)
    {
        this.pattern = pattern;
        this.searchType = searchType;
    }

    public string Pattern
    {
        get { return pattern; }
    }

    public SearchType SearchType
    {
        get { return searchType; }
    }

    public bool IsMatch(string name)
    {
        if (string.IsNullOrEmpty(pattern))
            return true;
        switch (searchType)
        {
            case SearchType.RegularExpression:
                return Regex.IsMatch(name, pattern);
            case SearchType.Contains:
                return name.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0;
            default:
                return HeaderUtil.Match(name, pattern);
        }
    }

    public ItemBase[] ApplyFilter(ItemBase[] items)
    {
        return Array.FindAll(items, item => IsMatch(item.GetName()));
    }

    public string GetNextMarker()
    {
        return nextMarker;
    }

    public void SetNextMarker(string marker)
    {
        nextMarker = marker;
    }

    public object GetContinuation()
    {
        return continuation;
    }

    public void SetContinuation(object value)
    {
        continuation = value;
    }
}

/// <summary>Told of each page of a listing as it comes.</summary>
public delegate void ListingHandler(object sender, ListingResult result);

namespace TorbeRo.ShortUrl.Api
{
    /// <summary>
    /// One page of a folder's listing: the items, whether it is the last page, and (when counted)
    /// the files and bytes under it; the marker and continuation of the next page. A listener may
    /// stop the listing (Stop), which ShouldContinue then tells.
    /// </summary>
    public class ListingResult
    {
        private readonly ItemBase[] items;
        private readonly bool isLastPage;
        private readonly int fileCount;
        private readonly long totalBytes;
        private string nextMarker;
        private object continuation;
        private bool stopped;

        public ListingResult(ItemBase[] items, bool isLastPage)
            : this(items, isLastPage, 0, 0L)
        {
        }

        public ListingResult(ItemBase[] items, bool isLastPage, int fileCount, long totalBytes)
        {
            this.items = items ?? new ItemBase[0];
            this.isLastPage = isLastPage;
            this.fileCount = fileCount;
            this.totalBytes = totalBytes;
        }

        public ItemBase[] Items { get { return items; } }

        public bool IsLastPage { get { return isLastPage; } }

        public int FileCount { get { return fileCount; } }

        public long TotalBytes { get { return totalBytes; } }

        public string NextMarker { get { return nextMarker; } }

        public object Continuation { get { return continuation; } }

        public void SetNextMarker(string marker) { nextMarker = marker; }

        public void SetContinuation(object value) { continuation = value; }

        /// <summary>Asks the listing to stop after this page.</summary>
        public void Stop() { stopped = true; }

        /// <summary>
        /// What a listing filter returns: true to stop paging (the last page came or a listener
        /// stopped it).
        /// </summary>
        public bool IsSuccessful() { return isLastPage || stopped; }

        /// <summary>Whether paging goes on: only when this is not the last page and nobody stopped it.</summary>
        public bool ShouldContinue() { return !isLastPage && !stopped; }
    }

    /// <summary>Paths and names of stored objects ('/' separated).</summary>
    public static class HeaderUtil
    {
        /// <summary>The path without its last segment ("a/b/c" gives "a/b", "c" gives "").</summary>
        public static string GetParentPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return string.Empty;
            int index = path.LastIndexOf('/');
            return index < 0 ? string.Empty : path.Substring(0, index);
        }

        /// <summary>Whether a name matches a file mask ('*' any run, '?' one character), without case.</summary>
        public static bool Match(string name, string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
                return true;
            string expression = "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return Regex.IsMatch(name ?? string.Empty, expression, RegexOptions.IgnoreCase);
        }

        /// <summary>Keeps a file's time of change in the given header (ISO 8601, UTC), making the headers when there are none.</summary>
        public static void SetModifyDate(ref HeaderMap headers, DateTime modified, string headerName)
        {
            if (string.IsNullOrEmpty(headerName))
                return;
            headers = headers ?? new HeaderMap();
            headers[headerName] = modified.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Shortens an address through a URL-shortening service (GET of the service's address with the
    /// long address as its "url" parameter; the answer is the short address). The service address of
    /// each site is a setting (ServiceAddresses); without one, the long address is returned as it is.
    /// </summary>
    public class ShortUrlHelper
    {
        public enum ShortenUrlSite
        {
            BitLy,
            Is_Gd,
        }

        private static readonly Dictionary<ShortenUrlSite, string> serviceAddresses = new Dictionary<ShortenUrlSite, string>();

        private readonly WebProxy proxy;

        public ShortUrlHelper(WebProxy proxy)
        {
            this.proxy = proxy;
        }

        public static IDictionary<ShortenUrlSite, string> ServiceAddresses
        {
            get { return serviceAddresses; }
        }

        public string GetShortUrl(string url, ShortenUrlSite site)
        {
            string service;
            if (!serviceAddresses.TryGetValue(site, out service) || string.IsNullOrEmpty(service))
                return url;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(service + (service.Contains("?") ? "&" : "?") + "url=" + Uri.EscapeDataString(url));
            if (proxy != null)
                request.Proxy = proxy;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd().Trim();
        }
    }
}
