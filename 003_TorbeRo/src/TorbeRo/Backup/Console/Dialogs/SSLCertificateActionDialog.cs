/*
 * Modal dialog that lists a server's certificate problems and lets the user open the certificate
 * itself. The caller should set Host before Issues, because the Issues setter builds the error
 * text at once and formats Host into the address-mismatch message. Certificate must be set before
 * the link is clicked, since the handler passes it to CertificateViewer.ShowCertificate. btnIgnore
 * closes the dialog with DialogResult.OK and btnRetry with DialogResult.Ignore, so the value
 * ShowDialog returns tells which button was pressed.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Dialogs
{
    public class SSLCertificateActionDialog : BaseDialog
    {

        /// <summary>
        /// Список с описанием ошибок в сертификате.
        /// </summary>
        private System.Collections.Generic.List<CertificateIssue> _certificateErrors;
        private IContainer components;
        private LinkLabel linkShowCertificate;
        private Button btnIgnore;
        private Label lblErrorTitle;
        private TextBox txtErrors;
        private PictureBox picWarring;
        private Label label6;
        private Button btnRetry;
        private X509Certificate _cert;
        private string _serverAdress;

        /// <summary>
        /// ctor
        /// </summary>
        public SSLCertificateActionDialog()
        {
            InitializeComponent();
        }

        public X509Certificate Certificate
        {
            get
            {
                return _cert;
            }
            set
            {
                _cert = value;
            }
        }

        public string Host
        {
            get { return _serverAdress; }
            set { _serverAdress = value; }
        }

        public System.Collections.Generic.List<CertificateIssue> Issues
        {
            get
            {
                return _certificateErrors;
            }
            set
            {
                _certificateErrors = value;
                // Each issue adds its message, if it matches one of the two known values, followed
                // by two line breaks. For example, [NotTrustedCertificateAuthority,
                // ServerAddressesNotMatch] gives message one, a blank line, message two with the
                // host, and a blank line. An empty list clears txtErrors, and a null list throws
                // in the loop after the field is already assigned.
                string _fullDescription = string.Empty;
                foreach (CertificateIssue _ce in value)
                {
                    if (_ce == CertificateIssue.NotTrustedCertificateAuthority)
                    {
                        _fullDescription += Resources.strNotATrustedCertificateAuthority;
                    }
                    if (_ce == CertificateIssue.ServerAddressesNotMatch)
                    {
                        // Host is read only at this moment, so changing it later leaves the text
                        // as it is.
                        _fullDescription += String.Format(Resources.strDifferentAddressCertificate,Host);
                    }
                    _fullDescription += Environment.NewLine;
                    _fullDescription += Environment.NewLine;
                }
                txtErrors.Text = _fullDescription;
            }

        }

        private void linkShowCertificate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // ShowCertificate reads Certificate.Handle, so clicking while Certificate is null
            // throws.
            CertificateViewer.ShowCertificate(Certificate, "strViewCert");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every SetChildIndex call moves its control to index 0, so ButtonsPanel, moved last, ends
        /// up at the front of the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SSLCertificateActionDialog));
            this.linkShowCertificate = new System.Windows.Forms.LinkLabel();
            this.btnIgnore = new System.Windows.Forms.Button();
            this.lblErrorTitle = new System.Windows.Forms.Label();
            this.txtErrors = new System.Windows.Forms.TextBox();
            this.picWarring = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.btnRetry = new System.Windows.Forms.Button();
            this.ButtonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picWarring)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // linkShowCertificate
            // 
            resources.ApplyResources(this.linkShowCertificate, "linkShowCertificate");
            this.linkShowCertificate.Name = "linkShowCertificate";
            this.linkShowCertificate.TabStop = true;
            this.linkShowCertificate.UseCompatibleTextRendering = true;
            this.linkShowCertificate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkShowCertificate_LinkClicked);
            // 
            // btnIgnore
            // 
            resources.ApplyResources(this.btnIgnore, "btnIgnore");
            this.btnIgnore.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnIgnore.Name = "btnIgnore";
            this.btnIgnore.UseVisualStyleBackColor = true;
            // 
            // lblErrorTitle
            // 
            resources.ApplyResources(this.lblErrorTitle, "lblErrorTitle");
            this.lblErrorTitle.Name = "lblErrorTitle";
            // 
            // txtErrors
            // 
            resources.ApplyResources(this.txtErrors, "txtErrors");
            this.txtErrors.Name = "txtErrors";
            this.txtErrors.ReadOnly = true;
            // 
            // picWarring
            // 
            this.picWarring.Image = global::TorbeRo.Backup.Console.Properties.Resources.Warning_32x32;
            resources.ApplyResources(this.picWarring, "picWarring");
            this.picWarring.Name = "picWarring";
            this.picWarring.TabStop = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label6.Name = "label6";
            // 
            // btnRetry
            // 
            resources.ApplyResources(this.btnRetry, "btnRetry");
            this.btnRetry.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.UseVisualStyleBackColor = true;
            // 
            // SSLCertificateActionDialog
            // 
            this.AcceptButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnRetry);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.picWarring);
            this.Controls.Add(this.txtErrors);
            this.Controls.Add(this.lblErrorTitle);
            this.Controls.Add(this.btnIgnore);
            this.Controls.Add(this.linkShowCertificate);
            this.Name = "SSLCertificateActionDialog";
            this.TopMost = true;
            this.Controls.SetChildIndex(this.linkShowCertificate, 0);
            this.Controls.SetChildIndex(this.btnIgnore, 0);
            this.Controls.SetChildIndex(this.lblErrorTitle, 0);
            this.Controls.SetChildIndex(this.txtErrors, 0);
            this.Controls.SetChildIndex(this.picWarring, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.btnRetry, 0);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.ButtonsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picWarring)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

}
