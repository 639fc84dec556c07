using System.Reflection;
using System.Runtime.Serialization;
namespace TorbeRo.Backup.Engine.Status.Error
{
    /// <summary>
    /// Expected Error
    /// </summary>
    [DataContract]
    [Obfuscation]
    public class ExpectedError : BaseError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpectedError"/> class.
        /// </summary>
        /// <param name="_message">The _message.</param>
        public ExpectedError(string _message)
            : base(_message)
        {

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpectedError"/> class.
        /// </summary>
        public ExpectedError()
        {

        }

    }
}
