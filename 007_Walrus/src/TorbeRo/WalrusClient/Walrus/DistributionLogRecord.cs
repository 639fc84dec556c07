#region Using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;

#endregion

namespace TorbeRo.WalrusClient.Walrus
{
    /// <summary>
    ///   A parsed W3C extended log line from the distribution access log.
    /// </summary>
    /// <remarks>
    ///   The fields of logfile are described in <a
    ///   href="http://msdn.microsoft.com/en-us/library/system.diagnostics.iistracelogfields.aspx">http://msdn.microsoft.com/en-us/library/system.diagnostics.iistracelogfields.aspx</a>
    ///   and parsing algorithm is described in <a href="http://www.w3.org/TR/WD-logfile.html">http://www.w3.org/TR/WD-logfile.html</a>
    /// </remarks>
    [System.Reflection.Obfuscation]
    public class DistributionLogRecord
    {
        private DateTime _time;
        private string _xEdgeLocation;
        private long _scBytes;
        private string _cIp;
        private string _csMethod;
        private string _csHost;
        private string _csUriStem;
        private int _scStatus;
        private string _csReferer;
        private string _csUserAgent;

        /// <summary>
        ///   Gets the time of the logged request in UTC.
        /// </summary>
        public DateTime Time { get { return _time; } }
        /// <summary>
        ///   Gets the generic identifier of the server that serviced the request.
        /// </summary>
        public string Location { get { return _xEdgeLocation; } }
        /// <summary>
        ///   Gets the number of bytes sent back to the client.
        /// </summary>
        public long Bytes { get { return _scBytes; } }
        /// <summary>
        ///   Gets the IP address of the client that made the request.
        /// </summary>
        public string IP { get { return _cIp; } }
        /// <summary>
        ///   Gets the HTTP method of the request.
        /// </summary>
        public string Method { get { return _csMethod; } }
        /// <summary>
        ///   Gets the host header value sent with the request.
        /// </summary>
        public string Host { get { return _csHost; } }
        /// <summary>
        ///   Gets the requested resource.  Normally, this is the root directory, but if the client is requesting a specific page or executable, that value will be indicated.
        /// </summary>
        public string RequestURI { get { return _csUriStem; } }
        /// <summary>
        ///   Gets the HTTP status code of the request.
        /// </summary>
        public int HTTPStatus { get { return _scStatus; } }
        /// <summary>
        ///   Gets a string containing any Web site that the user linked from before requesting this page, otherwise, a hyphen (-).
        /// </summary>
        public string Referrer { get { return _csReferer; } }
        /// <summary>
        ///   Gets the Web browser obtained from the user.
        /// </summary>
        public string UserAgent { get { return _csUserAgent; } }

        /// <summary>
        /// Parses one data line, not a directive line starting with "#". Fields absent from the
        /// list keep their default values, which is null for strings and zero for numbers.
        /// </summary>
        public static DistributionLogRecord Parse(string value, IEnumerable<DistributionLogFieldType> fields)
        {
            int index = 0;
            DistributionLogRecord record = new DistributionLogRecord();
            string date = null;
            string time = null;

            // The order of fields must match the column order declared for the log. Each entry
            // consumes exactly one whitespace-separated token from the line.
            foreach (DistributionLogFieldType field in fields)
            {
                switch (field)
                {
                    case DistributionLogFieldType.Date:
                        date = DistributionLogRecord.ReadNextField(value, ref index); break/*tc - prevent fall through*/;
                    case DistributionLogFieldType.Time:
                        time = DistributionLogRecord.ReadNextField(value, ref index); break/*tc - prevent fall through*/;
                    case DistributionLogFieldType.XEdgeLocation:
                        record._xEdgeLocation = DistributionLogRecord.ReadNextField(value, ref index); break/*tc - prevent fall through*/;
                    case DistributionLogFieldType.ScBytes:
                        // Convert.ToInt64 throws FormatException on a hyphen or any other
                        // non-numeric token, and the exception escapes Parse.
                        record._scBytes = Convert.ToInt64(DistributionLogRecord.ReadNextField(value, ref index)); break/*tc - prevent fall through*/;
                    case DistributionLogFieldType.CIP:
                        record._cIp = DistributionLogRecord.ReadNextField(value, ref index); break/*tc - prevent fall through*/;
                    case DistributionLogFieldType.CsMethod:
                        record._csMethod = DistributionLogRecord.ReadNextField(value, ref index); break/*tc - prevent fall through*/;
                    case DistributionLogFieldType.CsHost:
                        record._csHost = DistributionLogRecord.ReadNextField(value, ref index); break/*tc - prevent fall through*/;
                    case DistributionLogFieldType.CsUriStem:
                        // The path is URL-decoded, so percent-escapes in the logged stem become
                        // the characters they stand for. Encoded spaces therefore survive only
                        // after tokenizing has finished.
                        record._csUriStem = HttpUtility.UrlDecode(DistributionLogRecord.ReadNextField(value, ref index)); break/*tc - prevent fall through*/;
                    case DistributionLogFieldType.ScSattus:
                        // Convert.ToInt32 throws on a non-numeric status token in the same way.
                        record._scStatus = Convert.ToInt32(DistributionLogRecord.ReadNextField(value, ref index)); break/*tc - prevent fall through*/;
                    case DistributionLogFieldType.CsReferer:
                        // The referrer and user agent are decoded the same way; "+" also decodes
                        // to a space.
                        record._csReferer = HttpUtility.UrlDecode(DistributionLogRecord.ReadNextField(value, ref index)); break/*tc - prevent fall through*/;
                    case DistributionLogFieldType.CsUserAgent:
                        record._csUserAgent = HttpUtility.UrlDecode(DistributionLogRecord.ReadNextField(value, ref index)); break/*tc - prevent fall through*/;
                    // Every listed field must consume one token, even if it is ignored, or all
                    // later fields would shift by one position.
                    case DistributionLogFieldType.Unknown:
                    default:
                        DistributionLogRecord.ReadNextField(value, ref index);
                        break;                    
                }
            }

            // Date and time are read as separate fields and joined here, so a record missing
            // either field fails to parse. With AssumeUniversal, "2012-03-05 14:07:09" is taken as
            // UTC, and AdjustToUniversal keeps the result in UTC.
            bool parsed = DateTime.TryParseExact(date + " " + time, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out record._time);
            if (!parsed)
            {
                // A missing or malformed date or time never throws; it leaves Time at
                // DateTime.MinValue, so callers must check for that value rather than expect an
                // exception.
                record._time = System.DateTime.MinValue;
            }

            return record;
        }

        /// <summary>
        /// Skips any run of whitespace, then returns the characters up to the next whitespace and
        /// leaves index just past them. At the end of the line it returns an empty string.
        /// </summary>
        private static string ReadNextField(string value, ref int index)
        {
            string nextField = null;
            while (index < value.Length && char.IsWhiteSpace(value[index])) index++;
            int startIndex = index;
            while (index < value.Length && !char.IsWhiteSpace(value[index])) index++;
            // When the line holds fewer fields than the field list, this yields an empty string
            // instead of failing. Numeric fields then throw in Convert, while text fields stay
            // empty.
            nextField = value.Substring(startIndex, index - startIndex);
            return nextField;
        }
    }

    /// <summary>
    ///   W3C extended log file fields specific to distribution access log.
    /// </summary>
    /// <remarks>
    ///   The fields of logfile are described in <a
    ///   href="http://msdn.microsoft.com/en-us/library/system.diagnostics.iistracelogfields.aspx">http://msdn.microsoft.com/en-us/library/system.diagnostics.iistracelogfields.aspx</a>
    ///   and parsing algorithm is described in <a href="http://www.w3.org/TR/WD-logfile.html">http://www.w3.org/TR/WD-logfile.html</a>
    /// </remarks>
    [System.Reflection.Obfuscation]
    public enum DistributionLogFieldType
    {
        /// <summary>
        /// The order of these members has no effect on parsing; the order of the list passed to
        /// Parse decides the mapping.
        /// </summary>
        Date,
        Time,
        XEdgeLocation,
        ScBytes,
        CIP,
        CsMethod,
        CsHost,
        CsUriStem,
        ScSattus,
        CsReferer,
        CsUserAgent,
        Unknown
    }
}
