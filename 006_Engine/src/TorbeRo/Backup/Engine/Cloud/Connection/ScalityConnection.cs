/*
 * Configures an S3-compatible connection by presetting a fixed default service point in the
 * constructor. The shared base does the real work, while the overrides supply the type name, fresh
 * instances for cloning and a provider-specific settings object.
 */
using System;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class ScalityConnection : S3CommonConnection
    {
        public ScalityConnection()
            : base()
        {
            ServicePoint = "demo.scality.com";
        }

        [System.Xml.Serialization.XmlIgnore]
        public override string CloudType
        {
            get { return "Scality"; }
        }

        public override BaseConnection CreateInstance()
        {
            return new ScalityConnection();
        }

        protected override TorbeRo.Client.Options.S3SettingsBase GetSettingsIntance()
        {
            return new TorbeRo.Client.Options.ScalitySettings();
        }
    }
}
