/*
 * Adapts the shared S3-compatible connection to one provider. It presets the host, fixes
 * CloudType, returns its own settings type, and switches off empty-folder backup.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class GreenQloudConnection : S3CommonConnection
    {                                   
        [XmlIgnore]
        public override string CloudType
        {
            get
            {
                return "GreenQloud";
            }
        }                                         
                             
        public GreenQloudConnection()
        {
            ServicePoint = "s.greenqloud.com";
        }

        #region Overrides of S3CommonConnection

        protected override S3SettingsBase GetSettingsIntance()
        {
            return new GreenQloudSettings();
        }

        #endregion

        #region Overrides of BaseConnection

        public override TorbeRo.Client.Options.Settings GetSettings()
        {
            TorbeRo.Client.Options.GreenQloudSettings settings = (TorbeRo.Client.Options.GreenQloudSettings)base.GetSettings();

            settings.ServicePoint = ServicePoint.StartsWith("http://")? ServicePoint.Substring("http://".Length) : ServicePoint;

            return settings;
        }

        #endregion

        #region Overrides of BaseConnection

        public override BaseConnection CreateInstance()
        {
            return new GreenQloudConnection();
        }

        #endregion


        #region Overrides of BaseConnection

        /// <summary>
        /// Empty folders are not backed up for this provider.
        /// </summary>
        public override bool IsSupportBackupEmptyFolders
        {
            get { return false;}
        }

        #endregion
    }
}
