/*
 * Sets up an S3-compatible connection whose service point the user must supply. Unlike providers
 * with a preset host, the constructor leaves ServicePoint unset, so validity also requires it. The
 * account identity is the access key, and equality demands the same concrete type.
 */
using System;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class WalrusConnection : S3CommonConnection
    {
        public WalrusConnection()
            : base()
        { }

        [System.Xml.Serialization.XmlIgnore]
        public override string AccountID
        {
            get { return Key; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override string CloudType
        {
            get { return "Walrus"; }
        }

        public override bool IsCloudAccountValid()
        {
            if (string.IsNullOrEmpty(Key))
                return false;

            if (string.IsNullOrEmpty(SecretKey))
                return false;

            if (string.IsNullOrEmpty(ServicePoint))
                return false;

            return true;
        }

        protected override TorbeRo.Client.Options.S3SettingsBase GetSettingsIntance()
        {
            return new TorbeRo.Client.Options.WalrusSettings();
        }

        public override BaseConnection CreateInstance()
        {
            return new WalrusConnection();
        }

        /// <summary>
        /// The type test comes first, so a connection of another S3-compatible kind with equal base
        /// fields is still unequal.
        /// </summary>
        public override bool IsEqual(BaseConnection con)
        {
            if (!(con is WalrusConnection))
                return false;

            return base.IsEqual(con);
        }
    }
}
