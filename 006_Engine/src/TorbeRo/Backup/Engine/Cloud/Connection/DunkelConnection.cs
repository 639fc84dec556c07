/*
 * Configures an S3-compatible connection for one provider. The constructor presets a fixed default
 * service point, and the overrides supply the constant type name, fresh instances and this
 * provider's own settings type.
 */
using System;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class DunkelConnection : S3CommonConnection
    {
        public DunkelConnection() : base()
		{
			ServicePoint = "dcs.dunkel.de";
		}

        [System.Xml.Serialization.XmlIgnore]
		public override string CloudType
		{
			get { return "Dunkel"; }
		}

        public override BaseConnection CreateInstance()
		{
			return new DunkelConnection();
		}

		protected override TorbeRo.Client.Options.S3SettingsBase GetSettingsIntance()
		{
			return new TorbeRo.Client.Options.DunkelSettings();
		}
    }
}
