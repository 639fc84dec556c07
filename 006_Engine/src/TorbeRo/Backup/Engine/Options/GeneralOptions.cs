/*
 * User-level console options, serialized to XML as part of Serializer. Plain flags and strings
 * round-trip through their properties, with defaults set by field initializers and the
 * constructor. The account getters check stored IDs against EngineSettings.Instance and fall back
 * when the account is gone. The instance, last-instance and VMware host getters return null unless
 * a product check passes. Instances and Logins are case-insensitive, name-keyed lists managed
 * through Remember, Get and Remove methods that update matching entries in place.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Product;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.Options
{
	[System.Serializable]
	[System.Xml.Serialization.XmlType("GeneralOptions")]
	[System.Reflection.Obfuscation]
	public class GeneralOptions
	{
	    /// <summary>
	    /// Starts at the enum's default value unless the constructor sets Never for VLicensing;
	    /// changes go through ShowInTray so the event fires.
	    /// </summary>
	    private ShowInSystemTray m_showInSystemTray;
		private string m_defaultRestorePath = String.Empty;
		private bool m_showConfirmationMessage;
		private System.Boolean m_checkForNewVersion = true;
		private System.Boolean m_showNewVersionDialog = true;
		private System.String m_lastAcceptedVersion = String.Empty;
        /// <summary>
        /// Raw stored IDs; the getters below return them only while a matching account still
        /// exists.
        /// </summary>
        private System.Guid storageAccountId = System.Guid.Empty;
        private System.Guid m_defaultStorageTabAccount = System.Guid.Empty;
		private bool m_isShowBackupToGlacierAnnouncement = true;
		private bool m_isShowCloudBackupAnnouncement = true;
		private bool m_isShowBlockLevelBackup = true;
        private string m_lastSelectedInstanceName;
        private string m_lastSelectedVMwareHostName;

		/// <summary>
		/// Raised by the ShowInTray setter with null event arguments, and only when the value
		/// actually changes.
		/// </summary>
		public event EventHandler ShowInTrayChanged;

        /// <summary>
        /// Both lists start empty, so the lookup methods can loop without a null check unless a
        /// setter assigns null.
        /// </summary>
        private List<InstanceSettings> m_instances = new List<InstanceSettings>();
        private List<LoginPassword> m_logins = new List<LoginPassword>();

        public GeneralOptions() {
			ShowRecoverDialogOnAccountCreation = true;
            // Overrides the field initializer's true with the product resource value.
            m_isShowBlockLevelBackup = TorbeRo.Backup.Product.Resources.AllowBlockLevel;

			//For VLicensing we set tray icon setting to never
			if (TorbeRo.Backup.Product.Resources.VLicensing)
			{
				m_showInSystemTray = ShowInSystemTray.Never;
			}
		}

		public string DefaultRestorePath
		{
			get { return m_defaultRestorePath; }
			set { m_defaultRestorePath = value; }
		}

        public ShowInSystemTray ShowInTray
		{
            get { return m_showInSystemTray; }
            set { 
                // Assigning the current value again does nothing and raises no event.
                if (m_showInSystemTray != value)
                {
                    m_showInSystemTray = value;
                    if (ShowInTrayChanged != null)
                    {
                        ShowInTrayChanged(this, null);
                    }
                }
            }
		}

        /// <value>
		///     Shows confirmation message
		/// </value>
		public bool ShowConfirmationMessage
		{
			get { return m_showConfirmationMessage; }
			set { m_showConfirmationMessage = value; }
		}

		public bool CheckForNewVersion
		{
			get { return m_checkForNewVersion; }
			set { m_checkForNewVersion = value; }
		}

		public bool ShowNewVersionDialog
		{
			get { return m_showNewVersionDialog; }
			set { m_showNewVersionDialog = value; }
		}

		public string LastAcceptedVersion
		{
			get { return m_lastAcceptedVersion; }
			set { m_lastAcceptedVersion = value; }
		}

		public string MasterPassword { get; set; }

        /// <summary>
        /// Gets or sets the last selected storage account in the backup plan
        /// </summary>
        public System.Guid DefaultStorageAccount
        {
            get
            {
                // An empty ID, or an ID with no matching account in EngineSettings, reads as
                // Guid.Empty, so a deleted account looks like no selection; the stored field
                // itself is kept.
                if (storageAccountId == System.Guid.Empty || EngineSettings.Instance.GetAccountByID(storageAccountId) == null)
                    return System.Guid.Empty;
                else
                    return storageAccountId;
            }
            set
            {
                storageAccountId = value;
            }
        }

        /// <summary>
        /// Gets or sets the account ID selected in the Storage tab
        /// </summary>
        public System.Guid StorageTabAccountID
        {
            get
            {
                if (m_defaultStorageTabAccount == System.Guid.Empty || EngineSettings.Instance.GetAccountByID(m_defaultStorageTabAccount) == null)
                {
                    // Fallback when the stored account is missing: the first configured account,
                    // or Guid.Empty when there are none. Example: a removed account's ID with two
                    // accounts configured returns the first account's ID.
                    if (EngineSettings.Instance.Accounts.Count > 0)
                        return EngineSettings.Instance.Accounts[0].ID;
                    return System.Guid.Empty;
                }
                else
                    return m_defaultStorageTabAccount;
            }
            set
            {
                 m_defaultStorageTabAccount = value;
            }
        }

        /// <summary>
        /// Gets the account selected in the Storage tab
        /// </summary>
        [XmlIgnore]
        public BaseConnection StorageTabAccount
        {
            // Built on StorageTabAccountID, so it follows the same first-account fallback;
            // XmlIgnore keeps the connection object out of the saved file.
            get
            {
                if (StorageTabAccountID == System.Guid.Empty)
                    return null;

                // StorageTabAccountID is evaluated again on every iteration, checking the account
                // list each time.
                foreach (BaseConnection account in EngineSettings.Instance.Accounts)
                {
                    if (account.ID == StorageTabAccountID)
                        return account;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the value of ShowRecoverDialogOnAccountCreation option.
        /// </summary>
        public bool ShowRecoverDialogOnAccountCreation { get; set; }

        /// <summary>
        /// Gets or sets the value of ShowRequestCountersInDiagnostic option.
        /// </summary>
        public string ShowRequestCountersInDiagnostic { get; set; }

        /// <summary>
        /// Gets or sets the value of ShowAllComputersOnBackupStorage option.
        /// </summary>
        public string ShowAllComputersOnBackupStorage { get; set; }
        
        /// <summary>
        /// Gets or sets the value of ShowNavigationInWizard option
        /// </summary>
        public string ShowNavigationInWizard { get; set; }

        public bool ShowBlockLevelBackup
        {
            get { return m_isShowBlockLevelBackup; }
            set { m_isShowBlockLevelBackup = value; }
        }

		public bool ShowBackupToGlacierAnnouncement
		{
			get { return m_isShowBackupToGlacierAnnouncement; }
			set { m_isShowBackupToGlacierAnnouncement = value; }
		}

		public bool ShowCloudBackupAnnouncement
		{
			get { return m_isShowCloudBackupAnnouncement; }
			set { m_isShowCloudBackupAnnouncement = value; }
		}

        /// <summary>
        /// Gets or sets the value of Instances option
        /// </summary>
        public List<InstanceSettings> Instances
        {
            get
            {
                // When the product check fails, callers get null while the field keeps its list;
                // the Get, Remember and Remove methods below use the field directly and are not
                // gated.
                if (ProductFeatures.IsProductTypeF())
                    return this.m_instances;
                else
                    return null;
            }
            set { m_instances = value; }
        }

        public string LastSelectedInstanceName
        {
            get 
            {
                // Same product gate as Instances; the setter always stores the value.
                if (ProductFeatures.IsProductTypeF())
                    return this.m_lastSelectedInstanceName;
                else
                    return null;
            }
            set { this.m_lastSelectedInstanceName = value; }
        }

        [XmlIgnore]
        public InstanceSettings LastSelectedInstance
        {
            get
            {
                if (string.IsNullOrEmpty(LastSelectedInstanceName))
                    return null;
                // Searches m_instances directly, ignoring case: a last name "SQL01" finds an entry
                // named "sql01".
                foreach (InstanceSettings instanceSettings in m_instances)
                {
                    if (instanceSettings.Name.Equals(LastSelectedInstanceName, StringComparison.InvariantCultureIgnoreCase))
                        return instanceSettings;
                }
                // Placeholder carrying only Name; it is not added to m_instances, so edits to it
                // are not kept.
                return new InstanceSettings {Name = LastSelectedInstanceName};
            }
        }

        /// <summary>
        /// Returns null for a null or empty name and for no match; unlike LastSelectedInstance it
        /// never creates a placeholder.
        /// </summary>
        public InstanceSettings GetInstace(string instanceName)
        {
            if (string.IsNullOrEmpty(instanceName))
                return null;
            foreach (InstanceSettings instanceSettings in m_instances)
            {
                if (instanceSettings.Name.Equals(instanceName, StringComparison.InvariantCultureIgnoreCase))
                    return instanceSettings;
            }
            return null;
        }

        /// <summary>
        /// Updates the first entry whose name matches case-insensitively or appends a new one, then
        /// overwrites name, login and password and marks the instance as last selected. Example:
        /// remembering "sql01" over a stored "SQL01" keeps a single entry, now named "sql01".
        /// </summary>
        public void RememberInstance(string instanceName, string login, string password)
        {
            if (string.IsNullOrEmpty(instanceName))
                return;
            InstanceSettings instancePassword = null;
            foreach (InstanceSettings ip in m_instances)
            {
                if (ip.Name.Equals(instanceName, StringComparison.InvariantCultureIgnoreCase))
                {
                    instancePassword = ip;
                    break;
                }
            }
            if (instancePassword == null)
            {
                instancePassword = new InstanceSettings();
                m_instances.Add(instancePassword);
            }
            instancePassword.Name = instanceName;
            instancePassword.Login = login;
            instancePassword.Password = password;
            m_lastSelectedInstanceName = instanceName;
        }

        public void RemoveInstace(string instanceName)
        {
            if (string.IsNullOrEmpty(instanceName))
                return;
            foreach (InstanceSettings ip in m_instances)
            {
                if (ip.Name.Equals(instanceName, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Removing inside foreach works only because the loop breaks right after;
                    // continuing would make the enumerator throw InvalidOperationException. Only
                    // the first case-insensitive match is removed.
                    m_instances.Remove(ip);
                    break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of Logins
        /// </summary>
        public List<LoginPassword> Logins
        {
            // Unlike Instances, this list is returned without any product check.
            get { return m_logins; }
            set { m_logins = value; }
        }

        /// <summary>
        /// Gets the LoginPassword object corresponding to the provided login
        /// </summary>
        /// <param name="loginName">Login</param>
        /// <returns>LoginPassword object</returns>
        public LoginPassword GetLoginPassword(string loginName)
        {
            if (string.IsNullOrEmpty(loginName))
                return null;
            // Comparison ignores case with the invariant culture, so "Admin" finds "admin"; the
            // first match wins.
            foreach (LoginPassword loginPassword in m_logins)
            {
                if (loginPassword.Login.Equals(loginName, StringComparison.InvariantCultureIgnoreCase))
                    return loginPassword;
            }
            return null;
        }

        /// <summary>
        /// Remembers provided login password
        /// </summary>
        /// <param name="login">Login</param>
        /// <param name="password">Password</param>
        public void RememberLoginPassword(string login, string password)
        {
            if (string.IsNullOrEmpty(login))
                return;
            LoginPassword loginPassword = null;
            // Same upsert as RememberInstance but with no last-selected bookkeeping; the stored
            // login takes the casing passed in this call.
            foreach (LoginPassword lp in m_logins)
            {
                if (lp.Login.Equals(login, StringComparison.InvariantCultureIgnoreCase))
                {
                    loginPassword = lp;
                    break;
                }
            }
            if (loginPassword == null)
            {
                loginPassword = new LoginPassword();
                m_logins.Add(loginPassword);
            }
            loginPassword.Login = login;
            loginPassword.Password = password;
        }

        /// <summary>
        /// Removes login password from options
        /// </summary>
        /// <param name="loginName">Login</param>
        public void RemoveLoginPassword(string loginName)
        {
            if (string.IsNullOrEmpty(loginName))
                return;
            foreach (LoginPassword lp in m_logins)
            {
                if (lp.Login.Equals(loginName, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Same rule as RemoveInstace: removing during the loop works only because the
                    // loop ends at once.
                    m_logins.Remove(lp);
                    break;
                }
            }
        }

        public string LastSelectedVMwareHostName
        {
            get
            {
                // Gated by ProductFeatures.IsFeatureOff, a different check from the instance
                // properties; otherwise null, while the setter always stores the value.
                if (ProductFeatures.IsFeatureOff())
                    return this.m_lastSelectedVMwareHostName;
                else
                    return null;
            }
            set { this.m_lastSelectedVMwareHostName = value; }
        }
	}	
}
