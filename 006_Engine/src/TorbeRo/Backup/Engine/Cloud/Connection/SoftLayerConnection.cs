/*
 * Preset OpenStack connection for another provider. It sets no default endpoint or authentication
 * type and differs only in its type name and settings class. Its settings are built fresh on each
 * call.
 */
using System;
using System.Xml.Serialization;

using TorbeRo.Client.Options;
using TorbeRo.Client.OpenStack;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class SoftLayerConnection : OpenStackConnection
    {
        public SoftLayerConnection() {}

        [XmlIgnore]
        public override string CloudType
        {
            get
            {
                return "SoftLayer";
            }
        }

        public override BaseConnection CreateInstance()
        {
            return new SoftLayerConnection();
        }

        public override Settings GetSettings()
        {
            // A new settings object on every call, filled by the shared OpenStack initialiser, so
            // nothing is cached between calls.
            SoftLayerSettings settings = new SoftLayerSettings();
            InitOpenStackSettings(settings);
            return settings;
        }
    }
}
