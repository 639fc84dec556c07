/*
 * Specializes the shared S3-compatible connection for one provider. It presets the default service
 * host and fixes the CloudType name, which is kept out of XML because it never varies.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class ConnectriaConnection : S3CommonConnection
    {
        public ConnectriaConnection()
        {
            ServicePoint = "rs2.connectria.com";

        }

        [XmlIgnore]
        public override string CloudType
        {
            get { return "Connectria"; }
        }
        
        #region Overrides of BaseConnection

        public override BaseConnection CreateInstance()
        {
            return new ConnectriaConnection();
        }

        #endregion


        #region Overrides of S3CommonConnection

        /// <summary>
        /// Hands the S3 base class this provider's settings type as a new object on each call, so
        /// nothing is cached here.
        /// </summary>
        protected override S3SettingsBase GetSettingsIntance()
        {
            return new ConnectriaSettings();
        }

        #endregion


    }
}
