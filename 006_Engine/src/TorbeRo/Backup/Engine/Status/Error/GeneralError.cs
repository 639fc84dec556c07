using System.Reflection;
using System.Runtime.Serialization;
namespace TorbeRo.Backup.Engine.Status.Error
{
    /// <summary>
    /// General Error Info
    /// </summary>
    [DataContract]
    [Obfuscation]
    public class GeneralError : BaseError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralError"/> class.
        /// </summary>
        /// <param name="_message">The _message.</param>
        public GeneralError(string _message)
            : base(_message)
        {            
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralError"/> class.
        /// </summary>
        public GeneralError()
        {           
        }
    }
}
