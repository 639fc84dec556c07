/*
 * One selectable cloud provider row: a radio button showing the service name, a logo, and an
 * account combo box. SetCloudInfo fills the row and stores the CloudType in Tag, which
 * GetConnection and IsSelectionValid later unbox, so SetCloudInfo must run first. Checking the
 * radio button enables the combo box and raises the handlers added through AddSelectedHandler.
 * Changing the combo selection raises the handlers added through AddAccountChangedHandler. For
 * TordaFen the combo box is hidden and the connection comes from the engine settings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.Account;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Base;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace TorbeRo.Backup.Console.Wizard.Common
{
    public class SelectStorageItem : UserControl
    {
        /// <summary>
        /// Raised when the radio button becomes checked.
        /// </summary>
        private EventHandler accountSelected;
        /// <summary>
        /// Raised on each selection change in the account combo box.
        /// </summary>
        private EventHandler superAccountSelected;

        private IContainer components;
        private RadioButton rbName;
        private PictureBox cloudLogo;
        private SelectAccountComboBox acSelectAccount;

        public void AddSelectedHandler(EventHandler handler)
        {
            accountSelected += handler;
        }

        public void RemoveSelectedHandler(EventHandler handler)
        {
            accountSelected -= handler;
        }

        public void AddAccountChangedHandler(EventHandler handler)
        {
            superAccountSelected += handler;
        }

        public void RemoveAccountChangedHandler(EventHandler handler)
        {
            superAccountSelected -= handler;
        }

        /// <summary>
        /// TordaFen needs no account choice, so its combo box is hidden and the radio button is
        /// widened over its space.
        /// </summary>
        public void SetCloudInfo(ProviderRegistry.ProviderInfo co)
        {
             Tag = co.CloudType;
             Name = co.CloudType.ToString();
            cloudLogo.Image = co.LargeIcon;
            rbName.Text = co.ServiceName;
             acSelectAccount.AccountType = co.ConnectionType;
             acSelectAccount.SelectString = string.Format(Resources.strSelectAccount, co.ServiceName);
             if (co.CloudType == CloudType.TordaFen)
             {
                 acSelectAccount.Visible = false;
                 // Stretches the radio button to end where the hidden combo box ended.
                 rbName.Width = acSelectAccount.Right-rbName.Left;
             }
        }

        public bool IsChecked()
        {
            return rbName.Checked;
        }

        /// <summary>
        /// When the value changes, the radio button raises CheckedChanged, so checking from code
        /// also enables the combo box and notifies the accountSelected subscribers.
        /// </summary>
        public void SetChecked(bool value)
        {
            rbName.Checked = value;
        }

        /// <summary>
        /// TordaFen always uses the engine's own connection, whatever the combo box holds.
        /// </summary>
        public BaseConnection GetConnection()
        {
            if ((CloudType)Tag == CloudType.TordaFen)
                return EngineSettings.Instance.GetMBSConnection();

            return acSelectAccount.SelectedConnection;
        }

        public void SetConnection(BaseConnection value)
        {
            // Hidden for TordaFen, whose connection comes from GetConnection instead.
            if (!acSelectAccount.Visible)
                return;

            acSelectAccount.SelectedConnection = value;
        }

        /// <summary>
        /// TordaFen needs only the radio button checked; other providers also need an account
        /// chosen.
        /// </summary>
        public bool IsSelectionValid()
        {
            if (((CloudType) Tag) == CloudType.TordaFen && rbName.Checked)
                return true;

            return rbName.Checked && acSelectAccount.AccountIsSelected;
        }

        #region Constructors

        public SelectStorageItem()
        {
            InitializeComponent();
        }

        #endregion

        public void RefreshAccounts()
        {
            // A hidden combo box, as for TordaFen, is not reloaded.
            if (!acSelectAccount.Visible)
                return;

            acSelectAccount.LoadFromPersistent();
        }

        private void OnAccountSelected()
        {
            // Raising is skipped when there are no subscribers.
            if (accountSelected == null)
                return;

            accountSelected (this, EventArgs.Empty);
        }

        private void OnSuperAccountSelected()
        {
            if (superAccountSelected == null)
                return;

            superAccountSelected(this, EventArgs.Empty);
        }

        private void chkStorage_CheckedChanged(object sender, EventArgs e)
        {
            // The combo box is usable only while this row is checked, and unchecking raises no
            // event.
            acSelectAccount.Enabled = rbName.Checked;

            if (!rbName.Checked)
                return;

            OnAccountSelected();
        }

        private void acSelectAccount_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSuperAccountSelected();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout values come from the control's resources; the logo set here is replaced by
        /// SetCloudInfo, and the radio and combo events are wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectStorageItem));
            rbName = new RadioButton();
            cloudLogo = new PictureBox();
            acSelectAccount = new SelectAccountComboBox();
            ((ISupportInitialize)cloudLogo).BeginInit();
            SuspendLayout();
            // 
            // rbName
            // 
            rbName.AutoEllipsis = true;
            resources.ApplyResources(rbName, "rbName");
            rbName.Name = "rbName";
            rbName.UseVisualStyleBackColor = true;
            rbName.CheckedChanged += chkStorage_CheckedChanged;
            // 
            // cloudLogo
            // 
            cloudLogo.Image = Resources.amazon32;
            resources.ApplyResources(cloudLogo, "cloudLogo");
            cloudLogo.Name = "cloudLogo";
            cloudLogo.TabStop = false;
            // 
            // acSelectAccount
            // 
            resources.ApplyResources(acSelectAccount, "acSelectAccount");
            acSelectAccount.DropDownStyle = ComboBoxStyle.DropDownList;
            acSelectAccount.FormattingEnabled = true;
            acSelectAccount.Name = "acSelectAccount";
            acSelectAccount.SelectedIndexChanged += acSelectAccount_SelectedIndexChanged;
            // 
            // SelectStorageItem
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(rbName);
            Controls.Add(cloudLogo);
            Controls.Add(acSelectAccount);
            Name = "SelectStorageItem";
            ((ISupportInitialize)cloudLogo).EndInit();
            ResumeLayout(false);
        }
    }
}
