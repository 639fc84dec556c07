/*
 * Adapts the shared S3-compatible connection to one provider. The constructor presets the default
 * host. The overrides give a fixed CloudType, a blank instance of this class, and a fresh
 * provider-specific settings object for the S3 base class.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class ConstantConnection : S3CommonConnection
    {
        public ConstantConnection()
        {

            ServicePoint = "s3.constant.com";
        }

        [XmlIgnore]
        public override string CloudType
        {
            get { return "Constant"; }
        }
        
        #region Overrides of BaseConnection

        public override BaseConnection CreateInstance()
        {
            return new ConstantConnection();
        }

        #endregion

        #region Overrides of S3CommonConnection

        protected override S3SettingsBase GetSettingsIntance()
        {
            return new ConstantSettings();
        }

        #endregion
    }
}
