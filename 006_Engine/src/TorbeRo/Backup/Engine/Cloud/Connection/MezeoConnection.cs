/*
 * Adapts the shared S3-compatible connection to one provider whose defaults are a preset host and
 * SSL switched on. CloudType is fixed and kept out of XML. The overrides supply a blank instance
 * and the provider's settings type.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class MezeoConnection : S3CommonConnection
    {
        public MezeoConnection()
        {
            ServicePoint = "iopbam.mezeo.net";
            UseSSL = true;
        }

        [XmlIgnore]
        public override string CloudType
        {
            get { return "Mezeo"; }
        }

        #region Overrides of BaseConnection

        public override BaseConnection CreateInstance()
        {
            return new MezeoConnection();
        }

        #endregion

        protected override S3SettingsBase GetSettingsIntance()
        {
            return new MezeoSettings();
        }
    }
}
