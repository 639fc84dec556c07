/*
 * Modal warning dialog with link labels, shown by the static Show method, which lays out the
 * links, plays the asterisk sound and blocks until the dialog closes. NotSupportedVMware shows
 * either linkLabel2 or the linkLabel3 trial request, depending on whether a trial was used. The
 * trial request runs EditionInfo.RequestTrial in a background task and reports the outcome through
 * continuations that run on the UI thread.
 */
using System;
using System.Media;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Dialogs
{
    [Obfuscation]
    public class NotSupportedForm : Form
    {
        System.ComponentModel.IContainer components;
        PictureBox pictureBox;
        protected LinkLabel linkLabel1;
        protected LinkLabel linkLabel2;
        protected LinkLabel linkLabel3;
        protected FlowLayoutPanel flowLayoutPanel1;
        protected Button button;

        /// <summary>Initializes a new instance of the <see cref="NotSupportedForm" /> class.</summary>
        public NotSupportedForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the dialog. 
        /// </summary>
        /// <param name="owner">A window to display the dialog in front of.</param>
        public static void Show(IWin32Window owner)
        {
            var notSupportedForm = new NotSupportedForm();

            // Must run after construction and before ShowDialog, so the links are already in the
            // flow panel when the dialog first lays out.
            notSupportedForm.MyInitializeComponents();

            SystemSounds.Asterisk.Play();
            notSupportedForm.ShowDialog(owner);
        }

        public void MyInitializeComponents() {
            // When LinkOpener is disabled, the links stay where the designer put them and the
            // title keeps its resource text.
            if (LinkOpener.IsDisabled())
            {
                return;
            }
            OrganizeFlowLayout();

            this.Text = EngineSettings.ProductName;
        }

        protected virtual void OrganizeFlowLayout() {
            // Adding a control to another container removes it from the form's own Controls, so
            // the three labels end up only inside the panel, in this order.
            flowLayoutPanel1.Controls.Add(linkLabel1);
            flowLayoutPanel1.Controls.Add(linkLabel2);
            flowLayoutPanel1.Controls.Add(linkLabel3);

            // The break after linkLabel1 starts linkLabel2 and linkLabel3 on a new line.
            flowLayoutPanel1.SetFlowBreak(linkLabel1, true);
        }

        protected virtual void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            LinkOpener.Open("http://www.vendor.example/?page=backup-enterprise");
        }

        protected virtual void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            LinkOpener.Open("http://www.vendor.example/sql-backup-amazon-s3-azure.aspx");
        }

        #region Windows Form Designer generated code

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>The designer method to init components.</summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotSupportedForm));
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.button = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.linkLabel3 = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::TorbeRo.Backup.Console.Properties.Resources.Warning_32x32;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // button
            // 
            this.button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.button, "button");
            this.button.Name = "button";
            this.button.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.Name = "linkLabel1";
            // 
            // linkLabel2
            // 
            resources.ApplyResources(this.linkLabel2, "linkLabel2");
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.TabStop = true;
            this.linkLabel2.UseCompatibleTextRendering = true;
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // linkLabel3
            // 
            resources.ApplyResources(this.linkLabel3, "linkLabel3");
            this.linkLabel3.Name = "linkLabel3";
            this.linkLabel3.TabStop = true;
            this.linkLabel3.UseCompatibleTextRendering = true;
            this.linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel3_LinkClicked);
            // 
            // NotSupportedForm
            // 
            this.AcceptButton = this.button;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.linkLabel3);
            this.Controls.Add(this.linkLabel2);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.button);
            this.Controls.Add(this.pictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NotSupportedForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }

    /// <summary>NotSupportedVMware</summary>
    public class NotSupportedVMware : NotSupportedForm {
        System.ComponentModel.IContainer components;

        #region Constructors
        /// <summary>Constructor</summary>
        public NotSupportedVMware() {
            // Runs after the base constructor's designer code and reapplies this type's resources
            // over the same links and form.
            InitializeComponent();

            // Exactly one of linkLabel2 and linkLabel3 is visible.
            if (EditionInfo.IsTrialUsed()) {
                linkLabel2.Visible = true;
                linkLabel3.Visible = false;
            } else {
                linkLabel2.Visible = false;
                linkLabel3.Visible = true;
            }
        }

        #endregion // Constructors

        protected override void linkLabel3_LinkClicked(object obj, LinkLabelLinkClickedEventArgs e) {
            // Captured here, on the UI thread, so both continuations can show message boxes and
            // close the form.
            var ui = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
            // The trial request runs in a background task, so the dialog stays responsive while it
            // waits.
            System.Threading.Tasks.Task<System.Tuple<bool, string>> task = System.Threading.Tasks.Task<System.Tuple<bool, string>>.Factory.StartNew(() => {
                String message;

                Boolean result = EditionInfo.RequestTrial(Engine.LicenseData.Instance.UserEmail, Localization.ResourceKeys.TrialProductCode(), out message);

                return new Tuple<Boolean, String>(result, message);
            });

            // Runs only if the request did not throw; Item1 says whether the trial was granted,
            // and Item2 carries the message shown when it was not.
            task.ContinueWith(t => {
                if (t.Result.Item1) {
                    MessageBox.Show(this, Resources.strTrialLicenseActivated, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Setting DialogResult to OK before Close lets the ShowDialog caller see that
                    // the trial was activated.
                    this.DialogResult = DialogResult.OK;
                    Close();
                } else {
                    MessageBox.Show(this, t.Result.Item2, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskContinuationOptions.NotOnFaulted, ui);

            // Runs only if the request threw; the inner exception's message is preferred because
            // the task wraps the thrown exception in an AggregateException.
            task.ContinueWith(t => {
                var messageText = Localization.ResourceKeys.UnknownErrorText();

                if (t.Exception != null) {
                    messageText = t.Exception.InnerException == null ? t.Exception.Message : t.Exception.InnerException.Message;
                }

                Log.ErrorFormat4(Localization.ResourceKeys.TrialRequestErrorFormat(), messageText);
                MessageBox.Show(this, String.Format(Resources.strTrialRequestFailed, AppSettingsStore.SupportAddress()), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted, ui);
        }

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Private Methods

        void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotSupportedVMware));
            SuspendLayout();
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            resources.ApplyResources(this.linkLabel2, "linkLabel2");
            resources.ApplyResources(this.linkLabel3, "linkLabel3");
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "NotSupportedForm";
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
