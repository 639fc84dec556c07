/*
 * Root error type holding one message string that ToString returns; its attributes let both
 * serializers round-trip derived errors through a BaseError-typed value.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.Status.Error
{
    /// <summary>
    /// Both attribute lists name the same nine subclasses, and a subclass missing from either fails
    /// to serialize through a BaseError reference.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ExpectedError))]
    [KnownType(typeof(NoBucketError))]
    [KnownType(typeof(LicenseError))]
    [KnownType(typeof(GeneralError))]
    [KnownType(typeof(AccountNotDefinedError))]
    [KnownType(typeof(RestoreError))]
    [KnownType(typeof(RestoreErrorInvalidPassword))]
    [KnownType(typeof(VSSError))]
    [KnownType(typeof(ImportError))]
    [System.Reflection.Obfuscation]
    [XmlInclude(typeof(ExpectedError))]
    [XmlInclude(typeof(NoBucketError))]
    [XmlInclude(typeof(ImportError))]
    [XmlInclude(typeof(LicenseError))]
    [XmlInclude(typeof(GeneralError))]
    [XmlInclude(typeof(AccountNotDefinedError))]
    [XmlInclude(typeof(VSSError))]
    [XmlInclude(typeof(RestoreError))]
    [XmlInclude(typeof(RestoreErrorInvalidPassword))]
    public class BaseError
    {
        /// <summary>
        /// Error message
        /// </summary>
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseError"/> class.
        /// </summary>
        public BaseError()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseError"/> class.
        /// </summary>
        /// <param name="_message">The _message.</param>
        public BaseError(string _message)
        {
            // Null becomes empty here, yet the parameterless constructor and the public setter can
            // still leave Message null, so ToString may return null.
            this.Message = _message ?? string.Empty;
        }

        public override string ToString()
        {
            return Message;
        }
    }

}
