/*
 * Wizard step that lists the databases of an Exchange server and lets the user tick the ones to
 * back up. When the step is shown from Next and no ExchangeInstance is loaded yet, it starts a
 * BackgroundWorker. That worker connects, applies any major version forced in EngineSettings, and
 * builds one ListViewItem per database with the entry stored in Tag, pre-ticking the items that
 * match PreSelectedDatabases. The completion handler runs on the UI thread, where it replaces the
 * placeholder row with these items and turns checkboxes on. SelectedDatabases, IsValid and
 * SummaryText all read the ticked items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using TorbeRo.Backup.Exchange;
using TorbeRo.Backup.Exchange.Exceptions;
using TorbeRo.Backup.Engine.Plan.Exchange;
using TorbeRo.Backup.Engine;
using TorbeRo.Wizard;

namespace TorbeRo.Backup.Console.Wizard.BackupExchange {
    using ExchangeInstance = ExchangeContext;
    using ExchangeDatabaseEntry = ExchangeEntry;
    using MailboxDatabaseEntry = ExchangeSummary;
    using PublicFolderDatabaseEntry = RangedEntry;
    using FatalExchangeException = TorbeRo.Backup.Exchange.Exceptions.ExchangeNotFoundException;
    using CancelToken = QueryOptions;
    [System.Reflection.Obfuscation]
    public partial class SelectExchangeDatabases : TorbeRo.Wizard.WizardStep {
        /// <summary>
        /// Stays null until a background load has run, and is reset after a failed one, which is why
        /// OnShowFromNext starts a load only then.
        /// </summary>
        private ExchangeInstance m_exchInstance;
        public ExchangeInstance ExchInstance {
            get {
                return m_exchInstance;
            }
        }

        /// <summary>
        /// Written on the worker thread once the load reaches the server-info call; it stays null
        /// until then.
        /// </summary>
        public Version ExchangeVersion {
            get;
            private set;
        }

        /// <summary>
        /// Rebuilt from the list on every read, in list order, from each ticked item's Tag. While
        /// only the placeholder row is shown nothing is ticked, so the result is empty.
        /// </summary>
        public List<ExchangeDatabaseEntry> SelectedDatabases {
            get {
                List<ExchangeDatabaseEntry> dbs = new List<ExchangeDatabaseEntry>();
                foreach (ListViewItem item in lstDatabases.Items) {
                    if (item.Checked) {
                        dbs.Add((ExchangeDatabaseEntry)item.Tag);
                    }
                }
                return dbs;
            }
        }

        public List<Database> PreSelectedDatabases { get; set; }

        /// <summary>
        /// Gives a header line, then one tab-indented line per ticked database, such as "\tDB1". It
        /// uses Name alone, without the storage-group suffix that the list shows.
        /// </summary>
        public override string SummaryText {
            get {
                string result = Properties.Resources.summaryBackupDatabases + Environment.NewLine;
                foreach (ExchangeDatabaseEntry db in SelectedDatabases) {
                    result += "\t" + db.Name + Environment.NewLine;
                }

                return result;
            }
        }

        public override bool IsValid {
            get {
                // CheckBoxes is false while the placeholder row is shown and after a failed load,
                // so the step cannot pass until a load succeeds.
                if (!lstDatabases.CheckBoxes) {
                    return false;
                }
                return SelectedDatabases.Count > 0;
            }
        }

        public SelectExchangeDatabases() {
            InitializeComponent();           

            // With CheckBoxes on, the ListView draws state image 0 for unchecked and 1 for
            // checked, so the order of these two adds matters.
            ImageList state = new ImageList();
            state.ColorDepth = ColorDepth.Depth32Bit;
            state.ImageSize = new Size(16, 16);
            state.TransparentColor = Color.Transparent;
            state.Images.Add(Properties.Resources.uncheck);
            state.Images.Add(Properties.Resources.check);
            lstDatabases.StateImageList = state;
            lstDatabases.SmallImageList = IconProvider.GetImageListSmall();
        }

        public override void OnShowFromNext(BaseWizardForm form) {
            // After a successful load m_exchInstance stays set, so going Back and then Next again
            // keeps the user's ticks instead of reloading.
            if (m_exchInstance == null) {
                FillDatabases();
            }
            base.OnShowFromNext(form);
        }

        private string GetRetrievingMessage() {
            return Properties.Resources.strGettingDatabases;
        }

        private void FillDatabases() {
            // A running worker is asked to cancel and is dropped; its completion handler returns
            // early whenever the run reports Cancelled.
            if (getDatabasesWorker.IsBusy) {
                getDatabasesWorker.CancelAsync();
                getDatabasesWorker = null;
            }
            // Turning checkboxes off before showing the placeholder keeps IsValid false until the
            // results arrive.
            lstDatabases.CheckBoxes = false;
            lstDatabases.Items.Clear();
            lstDatabases.Items.Add(GetRetrievingMessage());

            // A fresh worker is built each time with the same handlers the designer attaches,
            // because RunWorkerAsync cannot be called again on a worker that is still busy.
            getDatabasesWorker = new BackgroundWorker();
            getDatabasesWorker.WorkerSupportsCancellation = true;
            getDatabasesWorker.DoWork += new DoWorkEventHandler(getDatabasesWorker_DoWork);
            getDatabasesWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(getDatabasesWorker_RunWorkerCompleted);
            getDatabasesWorker.RunWorkerAsync();
        }

        private void lstDatabases_KeyDown(object sender, KeyEventArgs e) {
            // Ctrl+A highlights every row; it does not tick them.
            if (e.KeyCode == Keys.A && e.Control) {
                foreach (ListViewItem item in lstDatabases.Items) {
                    item.Selected = true;
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so it only builds ListViewItems and leaves adding them to
        /// the control to the completion handler.
        /// </summary>
        private void getDatabasesWorker_DoWork(object sender, DoWorkEventArgs e) {
            var worker = (BackgroundWorker)sender;
            try {
                 m_exchInstance = ExchangeContext.Create(new SnapInConfigurationProvider());
            } catch (FatalExchangeException) {
                // Manual mode is switched on and saved before the exception is rethrown, so the
                // completion handler still receives it as e.Error.
                EngineSettings.Instance.ExchangeManualMode = true;
                EngineSettings.Save();
                throw;
            }

            // Only "2010" and "2013" map to a version; any other non-empty value passes null to
            // SetExchangeMajorVersion.
            if (!String.IsNullOrEmpty(EngineSettings.Instance.ForceExchangeVersion)) {
                ExchangeServers? forcedVersion = null;
                switch (EngineSettings.Instance.ForceExchangeVersion) {
                    case "2010":
                        forcedVersion = ExchangeServers.Exchange2010;
                        break;
                    case "2013":
                        forcedVersion = ExchangeServers.Exchange2013;
                        break;
                    default:
                        break;
                }                                
                m_exchInstance.SetExchangeMajorVersion(forcedVersion);
            }

            List<ListViewItem> items = new List<ListViewItem>();

            // One token is shared by GetDatabases and every GetExName call below.
            CancelToken token = new CancelToken();
            ExchangeVersion = m_exchInstance.GetServerInfo().GetVersion();
            foreach (ExchangeDatabaseEntry item in m_exchInstance.GetDatabases(token)) {
                ListViewItem lvi = new ListViewItem();
                string storageGroupName = null;
                // Only entries that implement IExchangeStorageGroupItem get a group; for example,
                // "DB1" in group "SG1" is shown as "DB1 (SG1)", and an entry with no group is
                // shown as just "DB1".
                IExchangeStorageGroupItem exchangeStorageGroup = item as IExchangeStorageGroupItem;
                if (exchangeStorageGroup != null) {
                    storageGroupName = exchangeStorageGroup.GetExName(token).Name;
                }
                string text = item.Name;
                if (!String.IsNullOrEmpty(storageGroupName)) {
                    text += String.Format(" ({0})", storageGroupName);
                }

                lvi.Tag = item;
                lvi.Text = text;

                // 15 and 16 are indexes into IconProvider's small image list, picked by whether
                // the entry is a MailboxDatabaseEntry.
                if (item is MailboxDatabaseEntry) {
                    lvi.ImageIndex = 15;
                } else {
                    lvi.ImageIndex = 16;
                }

                if (PreSelectedDatabases != null) {
                    // A saved database with no storage group matches on name alone, while one with
                    // a group must match both: saved ("DB1", "SG1") matches "DB1 (SG1)" but not
                    // "DB1 (SG2)". Find returns the first match.
                    Database foundDatabase = PreSelectedDatabases.Find(delegate(Database db) {
                        if (string.IsNullOrEmpty(db.StorageGroupName)) {
                            return db.Name == item.Name;
                        } else {
                            return db.Name == item.Name && db.StorageGroupName == storageGroupName;
                        }
                    });

                    // A name match ticks the item only if its saved DatabaseType agrees with the
                    // entry's kind; a saved entry of the other kind leaves the item unticked.
                    if (foundDatabase != null) {
                        if (item is MailboxDatabaseEntry && foundDatabase.DatabaseType == DatabaseTypes.Mailbox) {
                            lvi.Checked = true;
                        }
                        else if (item is PublicFolderDatabaseEntry && foundDatabase.DatabaseType == DatabaseTypes.PublicFolder) {
                            lvi.Checked = true;
                        }
                    }
                }

                items.Add(lvi);

                // Checked after each item, so a cancel request stops the loop and returns without
                // setting e.Result. The completion handler returns on Cancelled before it would
                // read the result.
                if (worker.CancellationPending) {
                    e.Cancel = true;
                    return;
                }
            }
            
            e.Result = items;

            // e.Result is already set at this point, but a cancelled run still reports Cancelled,
            // so the handler skips it.
            if (worker.CancellationPending) {
                e.Cancel = true;
                return;
            }
        }

        private void getDatabasesWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // On a cancelled run the list is left as the newer FillDatabases call set it.
            if (e.Cancelled) {
                return;
            }
            // Clearing m_exchInstance makes the next OnShowFromNext try again. The list is emptied
            // and checkboxes stay off, so the step remains invalid.
            if (null != e.Error) {
                Log.ErrorWithException("SelectDatabases step error", e.Error);
                m_exchInstance = null;
                lstDatabases.Items.Clear();
                ConsoleActions.ShowErrorMessageFor(m_wizardForm, e.Error.Message);
                return;
            }

            // BeginUpdate and EndUpdate batch the redraws. Checkboxes are turned on before the
            // items are added, so each item's preset Checked state shows as a tick.
            lstDatabases.BeginUpdate();
            lstDatabases.CheckBoxes = true;
            lstDatabases.Items.Clear();
            foreach (ListViewItem item in (List<ListViewItem>)e.Result) {
                lstDatabases.Items.Add(item);
            }
            lstDatabases.EndUpdate();
            lstDatabases.Enabled = true;
            // Lets the wizard read IsValid again now that pre-ticked items may be present.
            OnChanged();
        }

        private void lstDatabases_ItemChecked(object sender, ItemCheckedEventArgs e) {
            OnChanged();
        }
    }
}
