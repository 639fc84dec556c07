/*
 * Specializes the OpenStack connection for one provider. It presets an auth endpoint, uses its own
 * settings type filled by InitOpenStackSettings, and turns off empty-folder backup.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class HaylixConnection : OpenStackConnection
    {
        #region Overrides of BaseConnection

        [XmlIgnore]
        public override string CloudType
        {
            get { return "Haylix"; }
        }

        public HaylixConnection()
        {
            AuthEndpoint = "https://api.s.mel.secureinf.net/auth/v0";
        }

        /// <summary>
        /// Settings are rebuilt on each call from the current OpenStack fields.
        /// </summary>
        public override Settings GetSettings()
        {
            var settings = new HaylixSettings();

            InitOpenStackSettings(settings);

            return settings;
        }

        #endregion

        #region Overrides of BaseConnection

        public override BaseConnection CreateInstance()
        {
            return new HaylixConnection();
        }

        #endregion

        #region Overrides of BaseConnection

        public override bool IsSupportBackupEmptyFolders
        {
            get {  return false; }
        }


        #endregion

    }
}
