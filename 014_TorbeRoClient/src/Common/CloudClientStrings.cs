using TorbeRo.Base.StreamImpl;

namespace TorbeRo.Client.Common
{
    /// <summary>Messages of the storage clients (written plainly: each is its own name).</summary>
    public static class Errors
    {
        /// <summary>Takes the path as {0}.</summary>
        public static string strMessagePathNotFound
        {
            get { return "strMessagePathNotFound {0}"; }
        }

        public static string strMessageEmptyParent
        {
            get { return "strMessageEmptyParent"; }
        }
    }

    /// <summary>Formats of the storage clients.</summary>
    public static class Default
    {
        /// <summary>
        /// History path of an object backed up from a cloud: the cloud folder name, "\", the
        /// object's path (HistoryPathHelper reads such paths back by cutting the folder name and
        /// the "\" after it).
        /// </summary>
        public static string CloudHistoryFormat
        {
            get { return "{0}\\{1}"; }
        }
    }

    /// <summary>Selection of a cloud-to-cloud scan: every object, no filter.</summary>
    public class CloudScanOptions : ScanOptions
    {
    }
}
