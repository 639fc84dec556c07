using System;
using System.IO;

namespace TorbeRo.Base
{
    /// <summary>Names for temporary files.</summary>
    public static class TempPath
    {
        /// <summary>A new, unused file name in the user's temporary folder; the file is not created.</summary>
        public static string GetFileName()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }
    }

    /// <summary>
    /// A file stream over a temporary file. With FileOptions.DeleteOnClose the file is gone after
    /// the stream is closed, also where the system does not remove it by itself.
    /// </summary>
    public class TempFileStream : FileStream
    {
        private readonly string path;
        private readonly bool deleteOnClose;

        public TempFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options)
            : base(path, mode, access, share, bufferSize, options)
        {
            this.path = path;
            deleteOnClose = (options & FileOptions.DeleteOnClose) != 0;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (deleteOnClose)
            {
                try
                {
                    if (File.Exists(path))
                        File.Delete(path);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }

    /// <summary>
    /// The facts of a file whose path may be longer than the classic limit: on Windows such a path
    /// is read through its \\?\ form.
    /// </summary>
    public class LongFileInfo
    {
        private const int ClassicMaxPath = 260;
        private readonly FileInfo info;

        public LongFileInfo(string path)
        {
            info = new FileInfo(ToSystemPath(path));
        }

        public long Length
        {
            get { return info.Length; }
        }

        private static string ToSystemPath(string path)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT || path == null || path.Length < ClassicMaxPath || path.StartsWith(@"\\?\"))
                return path;
            return path.StartsWith(@"\\") ? @"\\?\UNC\" + path.Substring(2) : @"\\?\" + path;
        }
    }
}
