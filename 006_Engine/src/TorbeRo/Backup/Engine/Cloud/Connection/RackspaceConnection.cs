/*
 * Specializes the OpenStack connection for one provider whose identity endpoint depends on
 * AccountType. The constructor sets tenant-name authentication but no endpoint. SetCurrentEndpoint
 * picks one through GetEndpoint from AccountType and IsKeyStone, and must be called again whenever
 * either changes. AccountType also flows into the settings and takes part in copying and equality.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Client.Options;
using TorbeRo.Client;
using TorbeRo.Client.OpenStack;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class RackspaceConnection : OpenStackConnection
    {
        /// <summary>
        /// Region of the account; CopyTo and IsEqual carry it alongside the OpenStack fields.
        /// </summary>
        public AccountType AccountType { get; set; }

        public RackspaceConnection()
        {
            AuthType = OpenStackAuthType.KeyStoneTenantName;
        }

        #region Overrides of BaseConnection

        [XmlIgnore]
        public override string CloudType
        {
            get { return "Rackspace"; }
        }

        /// <summary>
        /// AccountType is set first, then InitOpenStackSettings fills the shared fields.
        /// </summary>
        public override Settings GetSettings()
        {
            var settings = new RackSpaceSettings();
            settings.AccountType = AccountType;

            InitOpenStackSettings(settings);

            return settings;
        }

        #endregion

        #region Overrides of BaseConnection

        public override BaseConnection CreateInstance()
        {
            return new RackspaceConnection();
        }

        #endregion

        #region Overrides of BaseConnection

        public override CloudClient CreateCloudInstance()
        {
            return new RackspaceServer((RackSpaceSettings)GetSettings());
        }

        /// <summary>
        /// con must be a RackspaceConnection, or the cast throws.
        /// </summary>
        public override void CopyTo(BaseConnection con)
        {
            ((RackspaceConnection)con).AccountType = AccountType;
            base.CopyTo(con);
        }

        public override bool IsEqual(BaseConnection con)
        {
            RackspaceConnection con1 = con as RackspaceConnection;
            if (con1 == null) return false;
            if (con1.AccountType != AccountType) return false;
            return base.IsEqual(con);
        }

        /// <summary>
        /// Only updates AuthEndpoint when called; changing AccountType alone leaves the old
        /// endpoint in place.
        /// </summary>
        public void SetCurrentEndpoint()
        {
            AuthEndpoint = GetEndpoint(AccountType, IsKeyStone);
        }

        #endregion
        /// <summary>
        /// Chooses among four endpoints: UK or US, each with a version 2.0 URL when useKeyStone is
        /// true and 1.0 otherwise. Any other account type returns an empty string.
        /// </summary>
        public static string GetEndpoint(AccountType accountType,bool useKeyStone)
        {
            switch (accountType)
            {
                case AccountType.UK:

                    if (useKeyStone)
                    {
                        return "https://lon.identity.api.rackspacecloud.com/v2.0";
                    }

                    return "https://lon.identity.api.rackspacecloud.com/v1.0";

                case AccountType.US:

                    if (useKeyStone)
                    {
                        return "https://identity.api.rackspacecloud.com/v2.0";
                    }

                    return "https://identity.api.rackspacecloud.com/v1.0";


                default:
                    return string.Empty;
            }

        }
    }
}
