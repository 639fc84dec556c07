/*
 * Specializes the OpenStack connection for one provider. It defaults to the version 2 identity
 * endpoint with tenant-id authentication and builds HPCloudSettings filled by the shared OpenStack
 * initializer.
 */
using System;
using TorbeRo.Client.Options;
using TorbeRo.Client;
using TorbeRo.Client.OpenStack;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class HPCloudConnection : OpenStackConnection
    {
        /// <summary>
        /// Identity endpoints for the two auth versions; the constructor picks EndpointV2.
        /// </summary>
        public const string EndpointV1 = "https://region-a.geo-1.identity.hpcloudsvc.com:35357/v1.0";
        public const string EndpointV2 = "https://region-a.geo-1.identity.hpcloudsvc.com:35357/v2.0";

        #region Overrides of BaseConnection

        [System.Xml.Serialization.XmlIgnore]
        public override string CloudType
        {
            get { return "HPCloud"; }
        }

        public HPCloudConnection()
        {
            AuthEndpoint = EndpointV2;
            AuthType = OpenStackAuthType.KeyStoneTenantID;
        }

        /// <summary>
        /// The cast holds because GetSettings below always returns HPCloudSettings.
        /// </summary>
        public override CloudClient CreateCloudInstance()
        {
            return new HPCloudServer((HPCloudSettings)GetSettings());
        }

        public override Settings GetSettings()
        {
            var settings = new HPCloudSettings();

            InitOpenStackSettings(settings);

            return settings;
        }
        #endregion

        #region Overrides of BaseConnection

        public override BaseConnection CreateInstance()
        {
            return new HPCloudConnection();
        }

        #endregion

    }
}
