using System.Runtime.Serialization;
using System.Reflection;

namespace TorbeRo.Backup.Engine.Status.Error
{
    /// <summary>
    /// Account not defined error
    /// </summary>
    [DataContract]
    [Obfuscation]
    public class AccountNotDefinedError : ExpectedError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountNotDefinedError"/> class.
        /// </summary>
        public AccountNotDefinedError()
        {
            // The parameterless constructor fills the message from resources, because it does not
            // go through the base constructor that swaps null for an empty string.
            Message = Properties.Resources.strErrorAccountIsNotDefined;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountNotDefinedError"/> class.
        /// </summary>
        /// <param name="_message">The _message.</param>
        public AccountNotDefinedError(string _message)
            : base(_message)
        {
        }
    }
}
