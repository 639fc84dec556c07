/*
 * Holds general console preferences with their defaults: tray behavior, update checks, restore
 * path, announcement flags and storage account choices. Most properties just read and write a
 * field. ShowInTray raises ShowInTrayChanged on a real change. The two account ID getters check
 * the stored ID against the accounts in EngineSettings, so a removed account reads as empty or as
 * a fallback. StorageTabAccount is derived from the tab ID on each read and is excluded from XML.
 */
namespace TorbeRo.Backup.Console.Options {
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// General application options.
    /// </summary>
    [Serializable()]
    [XmlType("GeneralOptions")]
    public class GeneralOptions {
        private string m_defaultRestorePath = string.Empty;
        private ShowInSystemTray m_showInSystemTray = ShowInSystemTray.WhenMinimized;
        private bool m_showConfirmationMessage;
        private bool m_checkForNewVersion = true;
        private bool m_showNewVersionDialog = true;
        private string m_lastAcceptedVersion = string.Empty;
        private Guid storageAccountId = Guid.Empty;
        private Guid m_defaultStorageTabAccount = Guid.Empty;
        private bool m_isShowVirtualDiskAnnouncement = true;
        private bool m_isShowRealTimeBackupAnnouncement = true;
        /// <summary>
        /// Enumeration of tray showing options.
        /// </summary>
        public enum ShowInSystemTray {
            Never = 0,
            WhenMinimized = 1,
            Always = 2
        }

        /// <summary>
        /// The auto-property has no initializer, so its default of true is set here.
        /// </summary>
        public GeneralOptions() {
            ShowRecoverDialogOnAccountCreation = true;
        }

        public string DefaultRestorePath {
            get {
                return m_defaultRestorePath;
            }
            set {
                m_defaultRestorePath = value;
            }
        }

        public ShowInSystemTray ShowInTray {
            get {
                return m_showInSystemTray;
            }
            set {
                // The event fires only when the value actually changes, and it passes null event
                // args. Assigning the same value raises nothing.
                if(m_showInSystemTray != value) {
                    m_showInSystemTray = value;
                    if(ShowInTrayChanged != null) {
                        ShowInTrayChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Fires the show option changed event.
        /// </summary>
        public event EventHandler ShowInTrayChanged;

        public bool ShowConfirmationMessage {
            get {
                return m_showConfirmationMessage;
            }
            set {
                m_showConfirmationMessage = value;
            }
        }

        public bool CheckForNewVersion {
            get {
                return m_checkForNewVersion;
            }
            set {
                m_checkForNewVersion = value;
            }
        }

        public bool ShowNewVersionDialog {
            get {
                return m_showNewVersionDialog;
            }
            set {
                m_showNewVersionDialog = value;
            }
        }

        public string LastAcceptedVersion {
            get {
                return m_lastAcceptedVersion;
            }
            set {
                m_lastAcceptedVersion = value;
            }
        }

        public Guid DefaultStorageAccount {
            get {
                // Returns Empty both when nothing was chosen and when the stored ID no longer
                // matches an account in EngineSettings.
                if(storageAccountId == Guid.Empty || Engine.EngineSettings.Instance.GetAccountByID(storageAccountId) == null) {
                    return Guid.Empty;
                }

                return storageAccountId;
            }
            set {
                storageAccountId = value;
            }
        }

        public Guid StorageTabAccountID {
            get {
                // A missing or stale ID falls back to the first account's ID, or to Empty when
                // there are no accounts. Example: the ID of a removed account, with two accounts
                // left, returns the first of those two.
                if(m_defaultStorageTabAccount == Guid.Empty || Engine.EngineSettings.Instance.GetAccountByID(m_defaultStorageTabAccount) == null) {
                    return Engine.EngineSettings.Instance.Accounts.Count > 0 ? Engine.EngineSettings.Instance.Accounts[0].ID : Guid.Empty;
                }
                return m_defaultStorageTabAccount;
            }
            set {
                m_defaultStorageTabAccount = value;
            }
        }

        /// <summary>
        /// Returns null when the tab ID resolves to Empty; otherwise it returns the first account
        /// with that ID. The ID getter is evaluated again for each account the query checks.
        /// </summary>
        [XmlIgnore]
        public Engine.Cloud.Connection.BaseConnection StorageTabAccount
        {
            get {
                if(StorageTabAccountID == Guid.Empty) {
                    return null;
                }

                return (from account in Engine.EngineSettings.Instance.Accounts where account.ID == StorageTabAccountID select account).FirstOrDefault();
            }
        }

        public bool ShowRecoverDialogOnAccountCreation { get; set; }

        public bool ShowVirtualDiskAnnouncement
        {
            get { return m_isShowVirtualDiskAnnouncement; }
            set { m_isShowVirtualDiskAnnouncement = value; }
        }

        public bool ShowRealTimeBackupAnnouncement
        {
            get { return m_isShowRealTimeBackupAnnouncement; }
            set { m_isShowRealTimeBackupAnnouncement = value; }
        }
    }
}
