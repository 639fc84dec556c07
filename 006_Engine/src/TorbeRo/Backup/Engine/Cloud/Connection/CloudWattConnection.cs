/*
 * Preset OpenStack connection for one provider. The constructor fixes the identity endpoint and
 * KeyStone tenant-name authentication. Settings come from a provider-specific settings type that
 * is filled by the shared OpenStack initialiser.
 */
using System;
using System.Xml.Serialization;

using TorbeRo.Client.Options;
using TorbeRo.Client.OpenStack;
using TorbeRo.Backup.Product;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class CloudWattConnection : OpenStackConnection
    {
        public CloudWattConnection() {
            AuthEndpoint = "https://identity.fr1.cloudwatt.com/v2.0";
            AuthType = OpenStackAuthType.KeyStoneTenantName;
        }

        [XmlIgnore]
        public override string CloudType
        {
            get
            {
                return "CloudWatt";
            }
        }

        public override BaseConnection CreateInstance()
        {
            return new CloudWattConnection();
        }

        /// <summary>
        /// Builds a new settings object on every call instead of using the base cache, so changes
        /// made to a returned object are gone by the next call.
        /// </summary>
        public override Settings GetSettings()
        {
            CloudWattSettings settings = new CloudWattSettings();
            InitOpenStackSettings(settings);
            return settings;
        }
    }
}
