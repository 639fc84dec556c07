using System.Runtime.Serialization;
using System.Reflection;

namespace TorbeRo.Backup.Engine.Status.Error
{
    /// <summary>
    /// License Error
    /// </summary>
    [DataContract]
    [Obfuscation]
    public class LicenseError : ExpectedError
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LicenseError"/> is expired.
        /// </summary>
        /// <value>
        ///   <c>true</c> if expired; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public bool Expired { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseError"/> class.
        /// </summary>
        /// <param name="_message">The _message.</param>
        public LicenseError(string _message)
            : base(_message)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseError"/> class.
        /// </summary>
        public LicenseError()
        {           
        }
    }
}
