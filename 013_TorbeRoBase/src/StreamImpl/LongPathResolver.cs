using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace TorbeRo.Base.StreamImpl
{
    /// <summary>
    /// Turns a path that may hold short (8.3) names into its long form, so two spellings of one
    /// file compare equal. Where the system has no short names the path is returned as it is.
    /// </summary>
    public static class LongPathResolver
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint GetLongPathName(string shortPath, StringBuilder longPath, uint bufferLength);

        public static string ResolveLongPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return path;
            var buffer = new StringBuilder(1024);
            uint length = GetLongPathName(path, buffer, (uint)buffer.Capacity);
            if (length > buffer.Capacity)
            {
                buffer = new StringBuilder((int)length);
                length = GetLongPathName(path, buffer, (uint)buffer.Capacity);
            }
            return length == 0 ? path : buffer.ToString();
        }
    }
}
