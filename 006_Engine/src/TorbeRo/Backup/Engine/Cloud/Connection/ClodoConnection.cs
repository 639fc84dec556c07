using System.Xml.Serialization;
using System.Reflection;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    using TorbeRo.Client.Options;

    /// <summary>
    /// Connection settings for Clodo
    /// </summary>
    [System.Serializable]
    [Obfuscation]
    public class ClodoConnection : OpenStackConnection
    {
        /// <summary>
        /// Cloud Type
        /// </summary>
        [XmlIgnore()]
        public override string CloudType { get { return "Clodo"; } }

        /// <summary>
        /// Initializes a new instance of the ClodoConnection class.
        /// </summary>
        public ClodoConnection()
        {
            // Each new instance starts with this provider's fixed authentication endpoint.
            AuthEndpoint = "https://api.clodo.ru/";            
        }
        
        /// <summary>
        /// Returns settings for remote storage client
        /// </summary>
        public override Settings GetSettings()
        {
            // The provider-specific settings object is filled in by the shared OpenStack
            // initialization.
            var settings = new ClodoSettings();
            InitOpenStackSettings(settings);
            return settings;
        }

        /// <summary>
        /// Creates clone of current instance
        /// </summary>
        public override BaseConnection CreateInstance()
        {
            // This returns a fresh default instance, not a copy. Its only non-default value is the
            // endpoint set by the constructor.
            return new ClodoConnection();
        }
    }
}
