using System;

namespace TorbeRo.Base
{
    /// <summary>
    /// Request options made only to follow one part of a transfer (compressing, one chunk): the
    /// caller adds a progress handler and hands it to the copy, and cancels it when the whole
    /// transfer is cancelled.
    /// </summary>
    public class ProgressEvents : RequestOptions
    {
    }

    /// <summary>One progress report: the percent done and the position out of the length.</summary>
    public class ProgressInfo : EventArgs
    {
        private readonly int percent;
        private readonly long position;
        private readonly long length;

        private ProgressInfo(int percent, long position, long length)
        {
            this.percent = percent;
            this.position = position;
            this.length = length;
        }

        public static ProgressInfo Create(int percent, long position, long length)
        {
            return new ProgressInfo(percent, position, length);
        }

        public int Percent
        {
            get { return percent; }
        }

        public long Position
        {
            get { return position; }
        }

        public long Length
        {
            get { return length; }
        }
    }
}
