using System;

namespace TorbeRo.Base.StreamImpl
{
    /// <summary>A text reported while an operation runs or retries (status lines, process output).</summary>
    public class RetryEventArgs : EventArgs
    {
        private readonly string message;

        public RetryEventArgs(string message)
        {
            this.message = message;
        }

        public string Message
        {
            get { return message; }
        }

        public string GetDescription() { return Message; }
    }
}
