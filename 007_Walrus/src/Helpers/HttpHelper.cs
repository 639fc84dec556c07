using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using TorbeRo.Base;

/// <summary>
/// Small helpers of the Walrus client's requests: query strings, URL encoding, XML text, hashes,
/// hex, stream copies. AreEqual is IsOneOf.
/// </summary>
public static class HttpHelper
{
    private const int DefaultBufferSize = 65536;

    /// <summary>The query string of the fields: name=value joined by '&amp;', a field without value as its name alone.</summary>
    public static string BuildQueryString(HeaderMap query)
    {
        List<string> parts = new List<string>();
        foreach (KeyValuePair<string, string> pair in query)
        {
            if (pair.Value == null)
                parts.Add(EscapeDataString(pair.Key));
            else
                parts.Add(EscapeDataString(pair.Key) + "=" + EscapeDataString(pair.Value));
        }
        return string.Join("&", parts.ToArray());
    }

    /// <summary>True when value equals one of the values.</summary>
    public static bool AreEqual(object value, params object[] values)
    {
        return IsOneOf(value, values);
    }

    public static bool IsOneOf(object value, object[] values)
    {
        foreach (object candidate in values)
        {
            if (Equals(value, candidate))
                return true;
        }
        return false;
    }

    /// <summary>A character as an XML character reference.</summary>
    public static string EncodeChar(char ch)
    {
        return "&#" + ((int)ch).ToString(CultureInfo.InvariantCulture) + ";";
    }

    /// <summary>The time as an HTTP date (RFC 1123, UTC).</summary>
    public static string ToHttpDate(DateTime time)
    {
        return time.ToUniversalTime().ToString("r", CultureInfo.InvariantCulture);
    }

    /// <summary>The time as the expiry of a form-upload policy (ISO 8601, UTC).</summary>
    public static string ToIso8601(DateTime time)
    {
        return time.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
    }

    /// <summary>A byte count as text for the log (e.g. "1.5 MB").</summary>
    public static string FormatSize(long bytes)
    {
        string[] units = { "B", "KB", "MB", "GB", "TB" };
        double value = bytes;
        int unit = 0;
        while (value >= 1024 && unit < units.Length - 1)
        {
            value /= 1024;
            unit++;
        }
        return value.ToString(unit == 0 ? "0" : "0.##", CultureInfo.InvariantCulture) + " " + units[unit];
    }

    public static void CopyStream(Stream source, Stream target)
    {
        CopyStream(source, target, DefaultBufferSize, null, null);
    }

    /// <summary>
    /// Copies to the end of the source, reporting the bytes copied to progress (when given) and
    /// stopping once progress is cancelled. buffer is used when given, else one of bufferSize.
    /// </summary>
    public static void CopyStream(Stream source, Stream target, int bufferSize, RequestOptions progress, byte[] buffer)
    {
        buffer = buffer ?? new byte[bufferSize];
        long done = 0;
        int read;
        while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
        {
            target.Write(buffer, 0, read);
            done += read;
            if (progress != null)
            {
                progress.ReportProgress(done);
                if (progress.IsCancelled)
                    break;
            }
        }
    }

    /// <summary>Moves count bytes of the buffer from one position to another; the buffer then ends after them.</summary>
    public static void MoveBytes(MemoryStream buffer, long from, long to, long count)
    {
        byte[] data = buffer.GetBuffer();
        Buffer.BlockCopy(data, (int)from, data, (int)to, (int)count);
        buffer.SetLength(to + count);
        buffer.Position = to + count;
    }

    public static byte[] ComputeMd5(Stream stream)
    {
        using (MD5 md5 = MD5.Create())
            return md5.ComputeHash(stream);
    }

    public static string ToHexString(byte[] data)
    {
        StringBuilder text = new StringBuilder(data.Length * 2);
        foreach (byte b in data)
            text.Append(b.ToString("x2", CultureInfo.InvariantCulture));
        return text.ToString();
    }

    /// <summary>The text as a UTF-8 stream (no byte order mark), at its start.</summary>
    public static Stream StringToStream(string text)
    {
        return new MemoryStream(new UTF8Encoding(false).GetBytes(text ?? string.Empty));
    }

    /// <summary>HMAC-SHA1 of the data with the key, both encoded with the encoding.</summary>
    public static byte[] HmacSha1(Encoding encoding, string key, string data)
    {
        using (HMACSHA1 hmac = new HMACSHA1(encoding.GetBytes(key)))
            return hmac.ComputeHash(encoding.GetBytes(data));
    }

    /// <summary>A path URL-encoded segment by segment; '/' stays.</summary>
    public static string EscapePath(string path)
    {
        string[] parts = path.Split('/');
        for (int i = 0; i < parts.Length; i++)
            parts[i] = Uri.EscapeDataString(parts[i]);
        return string.Join("/", parts);
    }

    /// <summary>A query value URL-encoded.</summary>
    public static string EscapeDataString(string value)
    {
        return Uri.EscapeDataString(value ?? string.Empty);
    }

    public static string Join<T>(string separator, IEnumerable<T> items)
    {
        List<string> parts = new List<string>();
        foreach (T item in items)
            parts.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
        return string.Join(separator, parts.ToArray());
    }

    public static List<T> Sort<T>(IEnumerable<T> items, Comparison<T> comparison)
    {
        List<T> list = new List<T>(items);
        list.Sort(comparison);
        return list;
    }

    public static TResult Aggregate<T, TResult>(IEnumerable<T> items, Func<TResult, T, TResult> add)
    {
        TResult total = default(TResult);
        foreach (T item in items)
            total = add(total, item);
        return total;
    }

    /// <summary>True for a host name made of DNS labels (letters, digits, '-'; 1 to 63 characters each).</summary>
    public static bool IsValidHostName(string host)
    {
        return Uri.CheckHostName(host) == UriHostNameType.Dns;
    }
}

/// <summary>Compares strings with a chosen comparison; StartsWith tells whether a text starts with a prefix.</summary>
public static class CaseInsensitiveComparer
{
    public static bool StartsWith(string text, string prefix, StringComparison comparison)
    {
        return text != null && prefix != null && text.StartsWith(prefix, comparison);
    }
}

/// <summary>Reads the flag of a bucket's payment configuration: true when the requester pays.</summary>
public static class BooleanXmlReader
{
    private const string PayerElement = "Payer";
    private const string Requester = "Requester";

    public static bool Read(XmlReader reader)
    {
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == PayerElement)
                return reader.ReadString() == Requester;
        }
        return false;
    }
}
