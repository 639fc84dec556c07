using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;

namespace TorbeRo.Backup.Console.Controls.Account
{
    /// <summary>
    /// Drop-down of the saved storage accounts, optionally only those whose CloudType is listed in
    /// CloudTypes; AccountChanged is raised when another account is chosen.
    /// </summary>
    public class SelectStorageAccount : UserControl
    {
        private ComboBox cmbAccounts;
        private readonly List<BaseConnection> m_accounts = new List<BaseConnection>();

        public event EventHandler AccountChanged;

        public SelectStorageAccount()
        {
            InitializeComponent();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public List<string> CloudTypes { get; set; }

        /// <summary>
        /// Whether the date of the account's last repository update is wanted beside the list; the
        /// engine keeps that date internal to its history database, so nothing is shown yet.
        /// </summary>
        [DefaultValue(false)]
        public bool IsShowLastUpdateDate { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public BaseConnection SelectedAccount
        {
            get
            {
                int index = cmbAccounts.SelectedIndex;
                return index < 0 ? null : m_accounts[index];
            }
            set
            {
                // An account that is not listed (or null) clears the selection.
                cmbAccounts.SelectedIndex = value == null ? -1 : m_accounts.FindIndex(a => a.IsEqual(value));
            }
        }

        /// <summary>Fills the list from the saved accounts and selects the first one.</summary>
        public void Initialize()
        {
            m_accounts.Clear();
            cmbAccounts.BeginUpdate();
            cmbAccounts.Items.Clear();
            foreach (BaseConnection account in EngineSettings.Instance.Accounts)
            {
                if (CloudTypes != null && !CloudTypes.Contains(account.CloudType))
                    continue;
                m_accounts.Add(account);
                cmbAccounts.Items.Add(account.DisplayName);
            }
            cmbAccounts.EndUpdate();
            cmbAccounts.SelectedIndex = m_accounts.Count > 0 ? 0 : -1;
        }

        private void cmbAccounts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AccountChanged != null)
                AccountChanged(this, EventArgs.Empty);
        }

        private void InitializeComponent()
        {
            cmbAccounts = new ComboBox();
            SuspendLayout();
            cmbAccounts.Dock = DockStyle.Top;
            cmbAccounts.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbAccounts.Name = "cmbAccounts";
            cmbAccounts.SelectedIndexChanged += cmbAccounts_SelectedIndexChanged;
            Controls.Add(cmbAccounts);
            Name = "SelectStorageAccount";
            Size = new Size(300, 24);
            ResumeLayout(false);
        }

        public void AddAccountChanged(EventHandler handler) => AccountChanged += handler;
    }
}
