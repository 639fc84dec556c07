using System.Reflection;
using System.Runtime.Serialization;

namespace TorbeRo.Backup.Engine.Status.Error
{
    /// <summary>
    ///Restore Error
    /// </summary>
    [DataContract]
    [Obfuscation]
    public class RestoreError : BaseError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreError"/> class.
        /// </summary>
        public RestoreError()
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreError"/> class.
        /// </summary>
        /// <param name="_message">The _message.</param>
        public RestoreError(string _message) :
                base(_message)
        {            
        }        
    }
}
