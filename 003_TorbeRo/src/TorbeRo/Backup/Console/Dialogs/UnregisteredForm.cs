/*
 * Lets an unlicensed user start or continue a trial, activate a license key, buy, or go on in
 * restore-only mode once the trial has expired. The constructor reads the license status and may
 * retry a trial for a known email. It then sets the trial button and the expired label from the
 * result. Requests run on a thread-pool task, and continuations scheduled on the UI context handle
 * success and failure. While a request runs, SetIsLocked shows an overlay, removes tab stops,
 * swallows keys and cancels closing. Every completion path either unlocks, or clears m_isLocked
 * before closing with OK.
 */
namespace TorbeRo.Backup.Console.Dialogs {
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using TorbeRo.Backup.Console.Properties;
    using TorbeRo.Backup.Engine;

    public class UnregisteredForm : BaseDialogBanner {
		/// <summary>
		/// True while a trial or activation request is pending; read by the key overrides,
		/// OnFormClosing and OnActivateClick.
		/// </summary>
		private bool m_isLocked;
        /// <summary>
        /// Set only in the constructor, for TrialExpired or ServerError. It makes the trial button
        /// close the dialog instead of requesting a trial, and it prefills the feedback text.
        /// </summary>
        private bool m_isTrialExpired;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblEnterLicenseKey;
        private System.Windows.Forms.TextBox txtLicenseKey;
        private System.Windows.Forms.TextBox txtUserEmail;
        private System.Windows.Forms.Label lblUserEmail;
        private TorbeRo.Shared.Controls.BlockControl blockControl;
        protected System.Windows.Forms.LinkLabel lnkProxySetting;
        private System.Windows.Forms.Button btnTrial;
        private System.Windows.Forms.Button btnBuy;
        private System.Windows.Forms.Button btnActivate;
        private Label lblTrialHasExpired;
        private LinkLabel lnkReportIssue;

        public UnregisteredForm() {
            InitializeComponent();

            blockControl.BringToFront();

            // Prefills both fields from stored license data; an empty stored value leaves the
            // designer text.
            if (!string.IsNullOrEmpty(LicenseData.Instance.UserEmail)) {
                txtUserEmail.Text = LicenseData.Instance.UserEmail;
            }

            if (!string.IsNullOrEmpty(LicenseData.Instance.ActivateKey)) {
                txtLicenseKey.Text = LicenseData.Instance.ActivateKey;
            }

            // Default caption, kept for any status the switch below does not handle.
            btnTrial.Text = Resources.strStartTrial;
            var status = EditionInfo.GetStatus();

            // For an expired or used trial with a known email, one more trial request is made
            // silently. Any exception is swallowed and the status is re-read only if the call
            // returns, so a failure keeps the original status.
            if ((status == LicenseStatus.TrialExpired) || (status == LicenseStatus.TrialUsed)) {
                if (!string.IsNullOrEmpty(LicenseData.Instance.UserEmail)) {
                    try {
                        string message;
                        EditionInfo.GetTrialLicense(LicenseData.Instance.UserEmail, string.Empty, out message);
                        status = EditionInfo.GetStatus();
                    }
                    catch { }
                }
            }

            switch (status) {
                case LicenseStatus.TrialNotStarted:
                    btnTrial.Text = string.Format(Resources.strContinueTrialDaysLeft, EditionInfo.GetTrialDaysLeft());
                    Log.Info2(Resources.strTrialLicenseNotEntered);
                    break;
                case LicenseStatus.TrialUsed:
                    Log.Fatal2(Resources.strLicenseDataPointsToSameMachine);
                    btnTrial.Enabled = false;
                    break;
                case LicenseStatus.TrialExpired:
                case LicenseStatus.ServerError:
                    // ServerError first logs and shows the web client's last error. It then shares
                    // the expired handling, so the user can still continue in restore-only mode.
                    if (status == LicenseStatus.ServerError) {
                        Log.ErrorFormat4(Resources.strLicenseRequestFailed, AppSettingsStore.GetWebClientLastError());
                        MessageBox.Show(string.Format(Resources.strErrorOccurredOnGettingLicense, AppSettingsStore.GetWebClientLastError()));
                    }
                    Log.Fatal2(Resources.strTrialLicenseExpired);
                    m_isTrialExpired = true;
                    btnTrial.Text = Resources.strContinueWithRestoreOnly;
                    btnTrial.Enabled = true;
                    lblTrialHasExpired.Visible = true;
                    lnkReportIssue.Visible = FeatureFlags.IsDebugEnabled();
                    break;
            }

			// Runs the text handler once, so Activate starts enabled only if both prefilled fields
			// are non-blank.
			OnTxtChanged(null, EventArgs.Empty);
		}

		/// <summary>
		/// KeyPreview is on, so the form sees keys before its controls; while locked they are
		/// marked handled and suppressed.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			if (m_isLocked) {
				e.SuppressKeyPress = true;
				e.Handled = true;
				return;
			}
			base.OnKeyDown(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e) {
			if (m_isLocked) {
				e.Handled = true;
				return;
			}
			base.OnKeyPress(e);
		}

		protected override void OnKeyUp(KeyEventArgs e) {
			if (m_isLocked) {
				e.SuppressKeyPress = true;
				e.Handled = true;
				return;
			}
			base.OnKeyUp(e);
		}

		/// <summary>
		/// The overlay was brought to front in the constructor, so showing it covers the inputs;
		/// cleared tab stops keep keyboard focus from moving.
		/// </summary>
		void SetIsLocked(bool value) {
            this.blockControl.Visible = value;
            this.m_isLocked = value;
			txtUserEmail.TabStop = !m_isLocked;
			txtLicenseKey.TabStop = !m_isLocked;
			btnActivate.TabStop = !m_isLocked;
            this.lnkReportIssue.TabStop = !m_isLocked;
            this.lnkProxySetting.TabStop = !m_isLocked;
            this.btnTrial.TabStop = !m_isLocked;
            this.btnBuy.TabStop = !m_isLocked;
            this.btnOK.TabStop = !m_isLocked;
            this.btnCancel.TabStop = !m_isLocked;
        }

		private void OnTxtChanged(object sender, EventArgs e) {
			// Whitespace-only input counts as empty: an email of "  " keeps the button disabled.
			btnActivate.Enabled = txtUserEmail.Text.Trim().Length > 0 && txtLicenseKey.Text.Trim().Length > 0;
		}

        private void OnFormClosing(object sender, FormClosingEventArgs e) {
			// Blocks every close while a request is pending, so completion handlers must clear the
			// lock before calling Close.
			e.Cancel = m_isLocked;
        }

		private void OnFormLoad(object sender, EventArgs e) {
			Activate();
		}

        private void OnLinkReportIssue(object sender, LinkLabelLinkClickedEventArgs e) {
            string messageText;
            if (m_isTrialExpired) {
                messageText = Resources.strTrialPeriodExpired;
            } else {
                messageText = string.Empty;
            }
            // After an expired trial the feedback message is prefilled with the expiry text.
            var form = new FeedbackForm() { MessageText = messageText, IsHideCheckboxes = true};
            form.ShowDialog(this);
        }

		private void OnLinkProxySetting(object sender, LinkLabelLinkClickedEventArgs e) {
			Options opt = new Options();
			opt.ShowOnlyTab(Options.TabKind.ProxySettings);
			opt.ShowDialog(this);
		}

        /// <summary>
        /// Handles the trial button, which is also the AcceptButton, so Enter lands here too. A
        /// changed, trimmed email is saved before any branch.
        /// </summary>
        private void OnOKClick(object sender, EventArgs e) {
			if (string.CompareOrdinal(LicenseData.Instance.UserEmail, txtUserEmail.Text.Trim()) != 0) {
                LicenseData.Instance.UserEmail = txtUserEmail.Text.Trim();
                LicenseData.Save();
			}

			// Restore-only and not-yet-started trials just close with OK; only other statuses
			// request a new trial.
			if (m_isTrialExpired) {
				DialogResult = DialogResult.OK;
				Close();
			}
            else if (EditionInfo.GetStatus() == LicenseStatus.TrialNotStarted) {
				DialogResult = DialogResult.OK;
				Close();
			}
			else {
                // Environment details must be gathered first; the lock is not yet taken, so a
                // failed check needs no undoing.
                if (!EditionInfo.BuildFromEnvironment()) {
                    Log.Error2(Resources.strErrorOnGettingEnvironmentDetails);
                    MessageBox.Show(this, string.Format(Resources.strErrorOnGettingEnvironmentDetails, AppSettingsStore.GetWebClientLastError()), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
				if (string.IsNullOrEmpty(txtUserEmail.Text.Trim()) || !EditionInfo.IsValidEmail(txtUserEmail.Text.Trim())) {
                    MessageBox.Show(this, Resources.strEnterValidEmailAddress, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					txtUserEmail.Focus();
					txtUserEmail.SelectAll();
					return;
				}

				btnTrial.Image = Resources.process4;
				btnTrial.Text = Resources.strRequestingTrial;
				SetIsLocked(true);
				// Clears any result so the modal dialog stays open while the request runs.
				DialogResult = DialogResult.None;
                // Captured on the UI thread so both continuations run there and may touch
                // controls.
                var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
                var requestTask = Task.Factory.StartNew<Tuple<bool, string>>(()=> {
                                                               string message;
                                                               var result = EditionInfo.GetTrialLicense(txtUserEmail.Text.Trim(), string.Empty, out message);
                                                               return new Tuple<bool, string>(result, message);
                                                           });
                // A returned tuple goes to DoneRequestTrial; an exception thrown by the request
                // goes to FailRequestTrial.
                requestTask.ContinueWith(DoneRequestTrial, CancellationToken.None, TaskContinuationOptions.NotOnFaulted, scheduler);
                requestTask.ContinueWith(FailRequestTrial, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, scheduler);
            }
		}

		private void OnActivateClick(object sender, EventArgs e) {
            // The environment check comes before everything else. The entered email and key are
            // then saved before the request, so they persist whether or not activation succeeds.
            if (!EditionInfo.BuildFromEnvironment()) {
                MessageBox.Show(this, string.Format(Resources.strErrorOnGettingEnvironmentDetails, AppSettingsStore.GetWebClientLastError()), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
			if (m_isLocked) return;
            LicenseData.Instance.UserEmail = txtUserEmail.Text.Trim();
            LicenseData.Instance.ActivateKey = txtLicenseKey.Text.Trim();
            LicenseData.Save();
			SetIsLocked(true);
			btnActivate.Image = Resources.process4;
			btnActivate.Text = Resources.strActivating;
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            var activateTask = Task.Factory.StartNew<Tuple<bool, string>>(()=> {
                                                           string message;
                                                           var result = EditionInfo.Activate(txtUserEmail.Text.Trim(), txtLicenseKey.Text.Trim(), out message);
                                                           return new Tuple<bool, string>(result, message);
                                                       });
            activateTask.ContinueWith(DoneActivate, CancellationToken.None, TaskContinuationOptions.NotOnFaulted, scheduler);
            activateTask.ContinueWith(FailActivate, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, scheduler);
        }

        private void OnLinkBuyNow(object sender, EventArgs e) {
            LinkOpener.ShowUrlInDefaultBrowser(EditionInfo.BuyNowLink());
        }

        private void OnHideTrialText(object sender, EventArgs e) {
        }
        
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(UnregisteredForm));
            this.lblEnterLicenseKey = new System.Windows.Forms.Label();
            this.txtLicenseKey = new System.Windows.Forms.TextBox();
            this.txtUserEmail = new System.Windows.Forms.TextBox();
            this.lblUserEmail = new System.Windows.Forms.Label();
            this.blockControl = new TorbeRo.Shared.Controls.BlockControl();
            this.lnkProxySetting = new System.Windows.Forms.LinkLabel();
            this.btnTrial = new System.Windows.Forms.Button();
            this.btnBuy = new System.Windows.Forms.Button();
            this.btnActivate = new System.Windows.Forms.Button();
            this.lblTrialHasExpired = new System.Windows.Forms.Label();
            this.lnkReportIssue = new System.Windows.Forms.LinkLabel();
            this.ButtonsPanel.SuspendLayout();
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
            // lblEnterLicenseKey
            // 
            resources.ApplyResources(this.lblEnterLicenseKey, "lblEnterLicenseKey");
            this.lblEnterLicenseKey.Name = "lblEnterLicenseKey";
            // 
            // txtLicenseKey
            // 
            resources.ApplyResources(this.txtLicenseKey, "txtLicenseKey");
            this.txtLicenseKey.Name = "txtLicenseKey";
            this.txtLicenseKey.TextChanged += new System.EventHandler(this.OnTxtChanged);
            // 
            // txtUserEmail
            // 
            resources.ApplyResources(this.txtUserEmail, "txtUserEmail");
            this.txtUserEmail.Name = "txtUserEmail";
            this.txtUserEmail.TextChanged += new System.EventHandler(this.OnTxtChanged);
            // 
            // lblUserEmail
            // 
            resources.ApplyResources(this.lblUserEmail, "lblUserEmail");
            this.lblUserEmail.Name = "lblUserEmail";
            // 
            // blockControl
            // 
            this.blockControl.BackColor = System.Drawing.SystemColors.Control;
            this.blockControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            resources.ApplyResources(this.blockControl, "blockControl");
            this.blockControl.Name = "blockControl";
            this.blockControl.TabStop = false;
            this.blockControl.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.blockControl.Click += new System.EventHandler(this.OnHideTrialText);
            // 
            // lnkProxySetting
            // 
            resources.ApplyResources(this.lnkProxySetting, "lnkProxySetting");
            this.lnkProxySetting.Name = "lnkProxySetting";
            this.lnkProxySetting.TabStop = true;
            this.lnkProxySetting.UseCompatibleTextRendering = true;
            this.lnkProxySetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkProxySetting);
            // 
            // btnTrial
            // 
            resources.ApplyResources(this.btnTrial, "btnTrial");
            this.btnTrial.ForeColor = System.Drawing.Color.Blue;
            this.btnTrial.Name = "btnTrial";
            this.btnTrial.UseVisualStyleBackColor = true;
            this.btnTrial.Click += new System.EventHandler(this.OnOKClick);
            // 
            // btnBuy
            // 
            resources.ApplyResources(this.btnBuy, "btnBuy");
            this.btnBuy.Name = "btnBuy";
            this.btnBuy.UseVisualStyleBackColor = true;
            this.btnBuy.Click += new System.EventHandler(this.OnLinkBuyNow);
            // 
            // btnActivate
            // 
            resources.ApplyResources(this.btnActivate, "btnActivate");
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.UseVisualStyleBackColor = true;
            this.btnActivate.Click += new System.EventHandler(this.OnActivateClick);
            // 
            // lblTrialHasExpired
            // 
            resources.ApplyResources(this.lblTrialHasExpired, "lblTrialHasExpired");
            this.lblTrialHasExpired.ForeColor = System.Drawing.Color.Red;
            this.lblTrialHasExpired.Name = "lblTrialHasExpired";
            // 
            // lnkReportIssue
            // 
            resources.ApplyResources(this.lnkReportIssue, "lnkReportIssue");
            this.lnkReportIssue.Name = "lnkReportIssue";
            this.lnkReportIssue.TabStop = true;
            this.lnkReportIssue.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkReportIssue);
            // 
            // UnregisteredForm
            // 
            this.AcceptButton = this.btnTrial;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lnkReportIssue);
            this.Controls.Add(this.lblTrialHasExpired);
            this.Controls.Add(this.btnActivate);
            this.Controls.Add(this.btnBuy);
            this.Controls.Add(this.btnTrial);
            this.Controls.Add(this.lnkProxySetting);
            this.Controls.Add(this.txtLicenseKey);
            this.Controls.Add(this.txtUserEmail);
            this.Controls.Add(this.lblUserEmail);
            this.Controls.Add(this.lblEnterLicenseKey);
            this.Controls.Add(this.blockControl);
            this.KeyPreview = true;
            this.Name = "UnregisteredForm";
            this.ShowInTaskbar = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.Controls.SetChildIndex(this.blockControl, 0);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.bannerPanel, 0);
            this.Controls.SetChildIndex(this.lblEnterLicenseKey, 0);
            this.Controls.SetChildIndex(this.lblUserEmail, 0);
            this.Controls.SetChildIndex(this.txtUserEmail, 0);
            this.Controls.SetChildIndex(this.txtLicenseKey, 0);
            this.Controls.SetChildIndex(this.lnkProxySetting, 0);
            this.Controls.SetChildIndex(this.btnTrial, 0);
            this.Controls.SetChildIndex(this.btnBuy, 0);
            this.Controls.SetChildIndex(this.btnActivate, 0);
            this.Controls.SetChildIndex(this.lblTrialHasExpired, 0);
            this.Controls.SetChildIndex(this.lnkReportIssue, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
#endregion
        /// <summary>
        /// Unlocks before Close, since OnFormClosing would otherwise cancel it; a false result
        /// keeps the dialog open and shows the returned message.
        /// </summary>
        private void DoneRequestTrial(Task<Tuple<bool, string>> task) {
            btnTrial.Image = null;
            btnTrial.Text = Resources.strStartTrial;
            SetIsLocked(false);
            if (task.Result.Item1) {
                DialogResult = DialogResult.OK;
                Close();
            }
            else {
                MessageBox.Show(this, task.Result.Item2, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A faulted task's Exception is an AggregateException, and its inner exception's message
        /// is preferred. That text goes only to the log; the message box shows the web client's
        /// last error.
        /// </summary>
        private void FailRequestTrial(Task<Tuple<bool, string>> task) {
            btnTrial.Image = null;
            btnTrial.Text = Resources.strStartTrial;
            string errorString = Resources.strEmptyResult;
            if (task.Exception != null) {
                errorString = task.Exception.InnerException == null ? task.Exception.Message : task.Exception.InnerException.Message;
            }
            Log.ErrorFormat4(Resources.strTrialRequestFailed, errorString);
            MessageBox.Show(this, string.Format(Resources.strTrialRequestFailed, AppSettingsStore.GetWebClientLastError()), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            SetIsLocked(false);
        }

        /// <summary>
        /// On success only the flag is cleared, not SetIsLocked, so the overlay stays while the
        /// dialog closes with OK. On failure a full unlock re-enables input for another try.
        /// </summary>
        private void DoneActivate(Task<Tuple<bool, string>> task) {
            btnActivate.Image = null;
            btnActivate.Text = Resources.strActivate;

            if (task.Result.Item1) {
                Log.Info2(Resources.strLicenseKeyActivationSucceed);
                MessageBox.Show(this, task.Result.Item2, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                m_isLocked = false;
                DialogResult = DialogResult.OK;
                Close();
            }
            else {
                Log.ErrorFormat4(Resources.strLicenseKeyActivationFailed, task.Result.Item2);
                MessageBox.Show(this, task.Result.Item2, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetIsLocked(false);
            }
        }

        /// <summary>
        /// Shows the inner exception's message, falling back to the outer one or to the
        /// empty-result text, then unlocks so the user can retry.
        /// </summary>
        private void FailActivate(Task<Tuple<bool, string>> task) {
            btnActivate.Image = null;
            btnActivate.Text = Resources.strActivate;
            string errorString = Resources.strEmptyResult;
            if (task.Exception != null) {
                errorString = task.Exception.InnerException == null ? task.Exception.Message : task.Exception.InnerException.Message;
            }
            MessageBox.Show(this, errorString, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            SetIsLocked(false);
        }
    }
}
