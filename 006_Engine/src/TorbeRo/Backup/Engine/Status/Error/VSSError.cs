using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace TorbeRo.Backup.Engine.Status.Error
{
    /// <summary>
    /// VSS Error
    /// </summary>
    [DataContract]
    [Obfuscation]
    public class VSSError : BaseError
    {
        /// <summary>
        /// Redistributable name
        /// </summary>
        [DataMember]
        public string RedistributableName { get; set; }
        /// <summary>
        /// Gets or sets the redistributable download link.
        /// </summary>
        /// <value>
        /// The redistributable download link.
        /// </value>
        [DataMember]
        public string RedistributableDownloadLink { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VSSError"/> class.
        /// </summary>
        /// <param name="redistributableName">Name of the redistributable.</param>
        /// <param name="redistributableDownloadLink">The redistributable download link.</param>
        public VSSError(string redistributableName, string redistributableDownloadLink)
        {
            // The name and link are both data members, so they are kept along with the message
            // when the error is serialized.
            this.RedistributableName = redistributableName;
            this.RedistributableDownloadLink = redistributableDownloadLink;
            // The message is built here instead of through the base constructor, so a null name
            // gives " is not installed" and not an empty message.
            this.Message = String.Format("{0} is not installed", redistributableName);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VSSError"/> class.
        /// </summary>
        public VSSError() { }
    }
}
