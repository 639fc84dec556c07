using System;

namespace TorbeRo.Base.Encryption
{
    /// <summary>A missing or wrong encryption password: the data cannot be decrypted with it.</summary>
    [Serializable]
    public class InvalidKeyException : Exception
    {
        public InvalidKeyException()
        {
        }

        public InvalidKeyException(string message)
            : base(message)
        {
        }

        public InvalidKeyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InvalidKeyException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
