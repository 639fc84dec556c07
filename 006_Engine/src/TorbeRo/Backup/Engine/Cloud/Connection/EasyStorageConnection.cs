/*
 * Specializes the shared S3-compatible connection for one provider by presetting its default
 * service host. CloudType is a fixed, non-serialized name. CreateInstance and GetSettingsIntance
 * return a blank connection and the matching settings type.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class EasyStorageConnection : S3CommonConnection
    {
        public EasyStorageConnection()
        {
            ServicePoint = "es.tcloudbiz.com";
        }

        [XmlIgnore]
        public override string CloudType
        {
            get { return "EasyStorage"; }
        }
        
        #region Overrides of BaseConnection

        public override BaseConnection CreateInstance()
        {
            return new EasyStorageConnection();
        }

        #endregion

        protected override S3SettingsBase GetSettingsIntance()
        {
            return new EasyStorageSettings();
        }
    }
}
