/*
 * Asks for the account a service runs under and its password, or for the local system account
 * instead. With isChangeAccount the account box is editable, and the starting mode comes from
 * GetExchangeServiceAccountName. Otherwise the current user name is shown and the mode cannot
 * change. OK starts disabled and becomes enabled on any edit or mode switch. When the dialog
 * closes with any result other than Cancel, OnClosing checks the input, cancels the close on a
 * problem, and settles the value that Account returns.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace TorbeRo.Backup.Console.Dialogs
{
	using AccountPrivileges = ServiceAccountManager;
	public class ServicePassword : BaseDialog
	{
        private IContainer components;
        private TextBox txtPassword;
        private Label lblPassword;
        private TextBox txtAccount;
        protected Label lblDescription;
        protected Label line;
        protected PictureBox pictureBox;
        private CheckBox checkShow;
        private RadioButton rblLocalSystemAccount;
        private RadioButton rblThisAcount;
        private Label lblConfirmPassword;
        private TextBox txtConfirmPassword;

        public string Password
        {
            get { return txtPassword.Text; }
            set { txtPassword.Text = value; }
        }

        public string Account
        {
            get { return accountName; }
            set 
            { 
                txtAccount.Text = value;
                accountName = value;
            }
        }

        public bool IsLocalSystem
        {
            get { return rblLocalSystemAccount.Checked; }
        }

        /// <summary>
        /// Starts as the displayed local-system text. OnClosing replaces it with
        /// StringLiterals.LocalSystemAccount in local-system mode or with the typed account
        /// otherwise, so Account can differ from what the box shows.
        /// </summary>
        protected string accountName = StringLiterals.LocalSystemAccountDisplayed;

        public ServicePassword(bool isChangeAccount)
		{
			InitializeComponent();
            Text = string.Format(Text, TorbeRo.Backup.Engine.EngineSettings.ServiceName);

            if (isChangeAccount)
            {
                txtAccount.TabStop = true;
                txtAccount.ReadOnly = false;   
                txtAccount.Text = string.Empty;
       

                // Only a true result selects local system. False and null both start in
                // this-account mode.
                bool? isLocalSystemNeeded;
                accountName = AccountPrivileges.GetExchangeServiceAccountName(out isLocalSystemNeeded);
                txtAccount.Text = isLocalSystemNeeded == true ? StringLiterals.LocalSystemAccountDisplayed : accountName;
                ApplyLocalSystemState(isLocalSystemNeeded == true);
            }
            else
            {
                accountName = AccountPrivileges.GetUserName();

                txtAccount.Text = accountName;
                ApplyLocalSystemState(false);

                rblLocalSystemAccount.Enabled = false;
                rblThisAcount.Enabled = false;
            }

            // Disabled last because the Text and Checked changes above raise handlers that call
            // EnableOkButton.
            btnOK.Enabled = false;

            // Applies the checkbox's starting state to the masking of both password boxes.
            checkShow_CheckedChanged(null, System.EventArgs.Empty);

            
		}

        private void checkShow_CheckedChanged(object sender, System.EventArgs e)
        {
            txtPassword.UseSystemPasswordChar = txtConfirmPassword.UseSystemPasswordChar = !checkShow.Checked;
        }

        private void rblLocalSystemAccount_CheckedChanged(object sender, System.EventArgs e)
        {
            ApplyLocalSystemState(rblLocalSystemAccount.Checked);

            EnableOkButton();
        }

        private void rblThisAcount_CheckedChanged(object sender, System.EventArgs e)
        {
            EnableOkButton();
        }

        /// <summary>
        /// Keeps the radio pair and the input boxes consistent. In local-system mode the account
        /// box, both password boxes and the show checkbox are disabled.
        /// </summary>
        protected void ApplyLocalSystemState(bool isLocalSystem)
        {
            rblLocalSystemAccount.Checked = isLocalSystem;
            rblThisAcount.Checked = !isLocalSystem;

            txtAccount.Enabled = !isLocalSystem;
            txtPassword.Enabled = !isLocalSystem;
            txtConfirmPassword.Enabled = !isLocalSystem;
            checkShow.Enabled = !isLocalSystem;
        }

        /// <summary>
        /// Runs after base.OnClosing, so Closing subscribers see the event before these checks.
        /// Both checks can fail together and show two warnings. Two empty passwords match and pass.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (DialogResult == DialogResult.Cancel)
                return;
            if (!IsLocalSystem)
            {
                accountName = txtAccount.Text;

                if (txtPassword.Text != txtConfirmPassword.Text)
                {
                    MessageBox.Show(Properties.Resources.strPasswordsDoNotMatch, TorbeRo.Backup.Engine.EngineSettings.ServiceName, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    e.Cancel = true;
                }

                if (string.IsNullOrEmpty(accountName))
                {
                    MessageBox.Show(Properties.Resources.strAccountNameRequired, TorbeRo.Backup.Engine.EngineSettings.ServiceName, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    e.Cancel = true;
                }
            }
            else
            {
                accountName = StringLiterals.LocalSystemAccount;
            }
        }

        private void txtAccount_TextChanged(object sender, System.EventArgs e)
        {
            EnableOkButton();
        }

        private void txtPassword_TextChanged(object sender, System.EventArgs e)
        {
            EnableOkButton();
        }

        /// <summary>
        /// Only ever enables OK. Nothing in this class disables it again after the constructor.
        /// </summary>
        protected void EnableOkButton()
        {
            btnOK.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ServicePassword));
            txtPassword = new TextBox();
            lblPassword = new Label();
            txtAccount = new TextBox();
            lblDescription = new Label();
            line = new Label();
            pictureBox = new PictureBox();
            checkShow = new CheckBox();
            rblLocalSystemAccount = new RadioButton();
            rblThisAcount = new RadioButton();
            lblConfirmPassword = new Label();
            txtConfirmPassword = new TextBox();
            ButtonsPanel.SuspendLayout();
            ((ISupportInitialize)pictureBox).BeginInit();
            SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            // 
            // bottomLine
            // 
            resources.ApplyResources(bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(ButtonsPanel, "ButtonsPanel");
            // 
            // txtPassword
            // 
            resources.ApplyResources(txtPassword, "txtPassword");
            txtPassword.Name = "txtPassword";
            txtPassword.UseSystemPasswordChar = true;
            txtPassword.TextChanged += txtPassword_TextChanged;
            // 
            // lblPassword
            // 
            resources.ApplyResources(lblPassword, "lblPassword");
            lblPassword.Name = "lblPassword";
            // 
            // txtAccount
            // 
            resources.ApplyResources(txtAccount, "txtAccount");
            txtAccount.Name = "txtAccount";
            txtAccount.ReadOnly = true;
            txtAccount.TabStop = false;
            txtAccount.TextChanged += txtAccount_TextChanged;
            // 
            // lblDescription
            // 
            resources.ApplyResources(lblDescription, "lblDescription");
            lblDescription.Name = "lblDescription";
            // 
            // line
            // 
            resources.ApplyResources(line, "line");
            line.BorderStyle = BorderStyle.Fixed3D;
            line.Name = "line";
            // 
            // pictureBox
            // 
            pictureBox.Image = Properties.Resources.user_group32;
            resources.ApplyResources(pictureBox, "pictureBox");
            pictureBox.Name = "pictureBox";
            pictureBox.TabStop = false;
            // 
            // checkShow
            // 
            resources.ApplyResources(checkShow, "checkShow");
            checkShow.Name = "checkShow";
            checkShow.UseVisualStyleBackColor = true;
            checkShow.CheckedChanged += checkShow_CheckedChanged;
            // 
            // rblLocalSystemAccount
            // 
            resources.ApplyResources(rblLocalSystemAccount, "rblLocalSystemAccount");
            rblLocalSystemAccount.Name = "rblLocalSystemAccount";
            rblLocalSystemAccount.TabStop = true;
            rblLocalSystemAccount.UseVisualStyleBackColor = true;
            rblLocalSystemAccount.CheckedChanged += rblLocalSystemAccount_CheckedChanged;
            // 
            // rblThisAcount
            // 
            resources.ApplyResources(rblThisAcount, "rblThisAcount");
            rblThisAcount.Name = "rblThisAcount";
            rblThisAcount.TabStop = true;
            rblThisAcount.UseVisualStyleBackColor = true;
            rblThisAcount.CheckedChanged += rblThisAcount_CheckedChanged;
            // 
            // lblConfirmPassword
            // 
            resources.ApplyResources(lblConfirmPassword, "lblConfirmPassword");
            lblConfirmPassword.Name = "lblConfirmPassword";
            // 
            // txtConfirmPassword
            // 
            resources.ApplyResources(txtConfirmPassword, "txtConfirmPassword");
            txtConfirmPassword.Name = "txtConfirmPassword";
            txtConfirmPassword.UseSystemPasswordChar = true;
            // 
            // ServicePassword
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(txtConfirmPassword);
            Controls.Add(lblConfirmPassword);
            Controls.Add(rblThisAcount);
            Controls.Add(rblLocalSystemAccount);
            Controls.Add(checkShow);
            Controls.Add(lblDescription);
            Controls.Add(line);
            Controls.Add(pictureBox);
            Controls.Add(txtPassword);
            Controls.Add(lblPassword);
            Controls.Add(txtAccount);
            Name = "ServicePassword";
            Controls.SetChildIndex(ButtonsPanel, 0);
            Controls.SetChildIndex(txtAccount, 0);
            Controls.SetChildIndex(lblPassword, 0);
            Controls.SetChildIndex(txtPassword, 0);
            Controls.SetChildIndex(pictureBox, 0);
            Controls.SetChildIndex(line, 0);
            Controls.SetChildIndex(lblDescription, 0);
            Controls.SetChildIndex(checkShow, 0);
            Controls.SetChildIndex(rblLocalSystemAccount, 0);
            Controls.SetChildIndex(rblThisAcount, 0);
            Controls.SetChildIndex(lblConfirmPassword, 0);
            Controls.SetChildIndex(txtConfirmPassword, 0);
            ButtonsPanel.ResumeLayout(false);
            ((ISupportInitialize)pictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

    }
}
