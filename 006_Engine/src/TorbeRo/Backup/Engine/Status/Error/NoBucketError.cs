using System.Reflection;
using System.Runtime.Serialization;
namespace TorbeRo.Backup.Engine.Status.Error
{
    /// <summary>
    /// No Bucket error
    /// </summary>
    [DataContract]
    [Obfuscation]
    public class NoBucketError : ExpectedError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoBucketError"/> class.
        /// </summary>
        /// <param name="_message">The _message.</param>
        public NoBucketError(string _message)
            : base(_message)
        {

        }


        /// <summary>
        /// Initializes a new instance of the <see cref="NoBucketError"/> class.
        /// </summary>
        public NoBucketError()
        {
        }



    }
}
