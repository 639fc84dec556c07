namespace TorbeRo.Backup.Console.Wizard.Common
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using TorbeRo.Backup.Console.Properties;
    using TorbeRo.Wizard;

    /// <summary>
    /// Encryption password page: a check box that turns encryption on and a password with its
    /// confirmation. The restore wizard uses it as is; FilesForCompress builds on it and adds the
    /// algorithm, compression and storage options.
    /// </summary>
    public class Encryption : WizardStep
    {
        protected CheckBox chkEnableEncryption;
        protected Label lblPassword;
        protected TextBox txtPassword;
        protected Label lblConfirmPassword;
        protected TextBox txtConfirmPassword;

        public Encryption()
        {
            InitializeComponent();
            Title = Resources.strRestoreEncryptionTitle;
            // Not the virtual UpdateEncryptionControls: a subclass's override would run before its
            // own controls exist.
            SetPasswordControlsEnabled();
        }

        /// <summary>
        /// Encryption counts as chosen only while the check box is both ticked and enabled; a
        /// storage that cannot encrypt disables it.
        /// </summary>
        public bool EncryptionIsEnabled
        {
            get { return chkEnableEncryption.Checked && chkEnableEncryption.Enabled; }
            set { chkEnableEncryption.Checked = value; }
        }

        /// <summary>
        /// Setting the password fills both boxes, so a stored password is valid at once.
        /// </summary>
        public string Password
        {
            get { return txtPassword.Text; }
            set
            {
                txtPassword.Text = value ?? string.Empty;
                txtConfirmPassword.Text = value ?? string.Empty;
            }
        }

        public string CheckBoxText
        {
            get { return chkEnableEncryption.Text; }
            set { chkEnableEncryption.Text = value; }
        }

        /// <summary>
        /// With encryption on, the password must be given and typed the same way twice.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (!EncryptionIsEnabled)
                    return true;
                return txtPassword.Text.Length > 0 && txtPassword.Text == txtConfirmPassword.Text;
            }
        }

        protected virtual void UpdateEncryptionControls(object sender, EventArgs e)
        {
            SetPasswordControlsEnabled();
            OnChanged();
        }

        private void SetPasswordControlsEnabled()
        {
            bool enabled = chkEnableEncryption.Checked && chkEnableEncryption.Enabled;
            lblPassword.Enabled = enabled;
            txtPassword.Enabled = enabled;
            lblConfirmPassword.Enabled = enabled;
            txtConfirmPassword.Enabled = enabled;
        }

        private void Password_TextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void InitializeComponent()
        {
            this.chkEnableEncryption = new CheckBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.lblConfirmPassword = new Label();
            this.txtConfirmPassword = new TextBox();
            this.SuspendLayout();
            // 
            // chkEnableEncryption
            // 
            this.chkEnableEncryption.Location = new Point(20, 15);
            this.chkEnableEncryption.Size = new Size(300, 24);
            this.chkEnableEncryption.Name = "chkEnableEncryption";
            this.chkEnableEncryption.Text = "chkEnableEncryption";
            this.chkEnableEncryption.UseVisualStyleBackColor = true;
            this.chkEnableEncryption.CheckedChanged += new EventHandler(this.UpdateEncryptionControls);
            this.chkEnableEncryption.EnabledChanged += new EventHandler(this.UpdateEncryptionControls);
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new Point(40, 48);
            this.lblPassword.Size = new Size(120, 20);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "lblPassword";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new Point(170, 45);
            this.txtPassword.Size = new Size(200, 20);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.TextChanged += new EventHandler(this.Password_TextChanged);
            // 
            // lblConfirmPassword
            // 
            this.lblConfirmPassword.Location = new Point(40, 78);
            this.lblConfirmPassword.Size = new Size(120, 20);
            this.lblConfirmPassword.Name = "lblConfirmPassword";
            this.lblConfirmPassword.Text = "lblConfirmPassword";
            // 
            // txtConfirmPassword
            // 
            this.txtConfirmPassword.Location = new Point(170, 75);
            this.txtConfirmPassword.Size = new Size(200, 20);
            this.txtConfirmPassword.Name = "txtConfirmPassword";
            this.txtConfirmPassword.UseSystemPasswordChar = true;
            this.txtConfirmPassword.TextChanged += new EventHandler(this.Password_TextChanged);
            // 
            // Encryption
            // 
            this.Controls.Add(this.txtConfirmPassword);
            this.Controls.Add(this.lblConfirmPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.chkEnableEncryption);
            this.Name = "Encryption";
            this.Size = new Size(500, 314);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
