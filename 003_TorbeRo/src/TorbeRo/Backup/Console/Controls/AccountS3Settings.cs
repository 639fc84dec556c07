/*
 * User control with access-key and secret-key text boxes, read and written through AccessKey and
 * SecretKey, and a caption for the access-key label that can be set. A text change in either box
 * is passed on as one change notification to handlers added through AddChanged or the
 * AccountSettingsChanged event, with the control itself as sender. Layout and captions come from
 * the control's resources in InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls
{
    public class AccountS3Settings : UserControl
    {
        /// <summary>
        /// Backing delegate for AccountSettingsChanged; null while no handler is registered.
        /// </summary>
        private EventHandler OnChanged;

        private IContainer components;

        private TextBox txtSecretKey;

        private Label lblSecretKey;

        private TextBox txtAccessKey;

        private Label lblAccessKey;

        /// <summary>
        /// Write-only; overrides the label text loaded from resources.
        /// </summary>
        public String AccessKeyLabel
        {
            set
            {
                lblAccessKey.Text = value;
            }
        }

        public string AccessKey
        {
            get { return txtAccessKey.Text; }
            set { txtAccessKey.Text = value; }
        }

        public string SecretKey
        {
            get { return txtSecretKey.Text; }
            set { txtSecretKey.Text = value; }
        }

        public void AddChanged(EventHandler handler)
        {
            OnChanged += handler;
        }

        public void RemoveChanged(EventHandler handler)
        {
            OnChanged -= handler;
        }

        public AccountS3Settings()
        {
            InitializeComponent();
        }

        public void SelectAccessKey()
        {
            // Unlike FocusAccessKey, this selects the text without moving focus.
            txtAccessKey.SelectAll();
        }

        /// <summary>
        /// Focuses the access key box and selects its text.
        /// </summary>
        public void FocusAccessKey()
        {
            txtAccessKey.Focus();
            txtAccessKey.SelectAll();
        }

        public void FocusSecretKey()
        {
            txtSecretKey.Focus();
            txtSecretKey.SelectAll();
        }

        /// <summary>
        /// Both text boxes share this handler, so listeners cannot tell which key changed.
        /// </summary>
        private void textbox_TextChanged(object sender, EventArgs e)
        {
            if (OnChanged != null)
            {
                OnChanged(this, EventArgs.Empty);
            }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AccountS3Settings));
            txtSecretKey = new TextBox();
            lblSecretKey = new Label();
            txtAccessKey = new TextBox();
            lblAccessKey = new Label();
            SuspendLayout();
            resources.ApplyResources(txtSecretKey, Localization.ResourceKeys.bZ());
            txtSecretKey.Name = Localization.ResourceKeys.bZ();
            txtSecretKey.TextChanged += new EventHandler(textbox_TextChanged);
            resources.ApplyResources(lblSecretKey, Localization.ResourceKeys.bz());
            lblSecretKey.Name = Localization.ResourceKeys.bz();
            resources.ApplyResources(txtAccessKey, Localization.ResourceKeys.CA());
            txtAccessKey.Name = Localization.ResourceKeys.CA();
            txtAccessKey.TextChanged += new EventHandler(textbox_TextChanged);
            resources.ApplyResources(lblAccessKey, Localization.ResourceKeys.Ca());
            lblAccessKey.Name = Localization.ResourceKeys.Ca();
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(txtSecretKey);
            Controls.Add(lblSecretKey);
            Controls.Add(txtAccessKey);
            Controls.Add(lblAccessKey);
            resources.ApplyResources(this, "$this");
            ForeColor = SystemColors.ControlText;
            Name = Localization.ResourceKeys.CB();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Routes through AddChanged and RemoveChanged, so the event and the methods share one
        /// delegate.
        /// </summary>
        public event EventHandler AccountSettingsChanged { add { AddChanged(value); } remove { RemoveChanged(value); } }
    }
}
