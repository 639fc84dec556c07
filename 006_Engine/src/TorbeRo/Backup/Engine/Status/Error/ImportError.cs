using System.Runtime.Serialization;
using System.Reflection;

namespace TorbeRo.Backup.Engine.Status.Error
{
    /// <summary>
    /// Import Accounts Or Plans Error Info
    /// </summary>
    [DataContract]
    [Obfuscation]
    public class ImportError : BaseError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportError"/> class.
        /// </summary>
        public ImportError()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportError"/> class.
        /// </summary>
        /// <param name="_message">The _message.</param>
        public ImportError(string _message)
            : base(_message)
        {
        }
    }
}
