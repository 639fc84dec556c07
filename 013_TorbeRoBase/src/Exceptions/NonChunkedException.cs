using System;
using System.Runtime.Serialization;

namespace TorbeRo.Base.Exceptions
{
    /// <summary>A stored object was taken for one kept as chunks, and is not.</summary>
    [Serializable]
    public class NonChunkedException : ClientLibException
    {
        public NonChunkedException(string message) : base(message) { }
        protected NonChunkedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
