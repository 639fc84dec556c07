/*
 * Specializes the shared S3-compatible connection for one provider whose default host carries an
 * explicit port. CloudType is a fixed name excluded from XML. CreateInstance yields a blank
 * connection of this class, and GetSettingsIntance supplies the matching settings type.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class CloudianConnection : S3CommonConnection
    {
        public CloudianConnection()
        {

            ServicePoint = "s3.gemini-technologies.com:18080";
        }

        [XmlIgnore]
        public override string CloudType
        {
            get { return "Cloudian"; }
        }
        
        #region Overrides of BaseConnection

        public override BaseConnection CreateInstance()
        {
            return new CloudianConnection();
        }

        #endregion


        protected override S3SettingsBase GetSettingsIntance()
        {
            return new CloudianSettings();
        }
    }
}
