/*
 * Sets up an S3-compatible connection for a provider whose default service point is fixed at
 * construction. Everything else comes from the shared base, apart from the constant type name, new
 * instances and the matching settings type.
 */
using System;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class SeewebConnection : S3CommonConnection
    {
        public SeewebConnection()
            : base()
        {
            ServicePoint = "seewebstorage.it";
        }

        [System.Xml.Serialization.XmlIgnore]
        public override string CloudType
        {
            get { return "Seeweb"; }
        }

        public override BaseConnection CreateInstance()
        {
            return new SeewebConnection();
        }

        protected override TorbeRo.Client.Options.S3SettingsBase GetSettingsIntance()
        {
            return new TorbeRo.Client.Options.SeewebSettings();
        }
    }
}
