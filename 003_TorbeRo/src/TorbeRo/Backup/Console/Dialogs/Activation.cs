/*
 * Runs license activation in a modal dialog that takes an e-mail and key, saves them, and
 * validates them on a background task. While validation runs, m_isLocked and LockUi block keys,
 * tabbing and closing, and blockControl covers the form. Both continuations run on the UI context
 * captured in LicenseCheck. Success records OK and closes the form; a failed result or a faulted
 * task shows the message and unlocks the form for another try.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;


namespace TorbeRo.Backup.Console.Dialogs
{
    public partial class Activation : BaseDialogBanner
    {
        /// <summary>
        /// True from the start of a validation until its continuation runs; the key overrides,
        /// BtnOkClick and FormClosing all check it.
        /// </summary>
        private bool m_isLocked;

        public Activation()
        {
            InitializeComponent();

            // Bringing the overlay to the front lets it cover the inputs whenever LockUi makes it
            // visible.
            blockControl.BringToFront();
            // The fields are prefilled with the saved activation, and the OK state is set to
            // match.
            txtUserEmail.Text = LicenseData.Instance.UserEmail;
            txtLicenseKey.Text = LicenseData.Instance.ActivateKey;
            UpdateButton();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview is enabled in the designer, so the form sees keys before its controls;
            // marking them handled while locked keeps input out of the text boxes and buttons.
            if (m_isLocked)
            {
                e.SuppressKeyPress = true; 
                e.Handled = true;
                
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (m_isLocked)
            {
                e.Handled = true;

                return;
            }
            base.OnKeyPress(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (m_isLocked)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                
                return;
            }
            base.OnKeyUp(e);
        }

        private void LockUi(bool isLocked)
        {
            m_isLocked = isLocked;
            blockControl.Visible = m_isLocked;
            // Turning off TabStop stops keyboard focus from moving to inputs that sit under the
            // overlay.
            txtUserEmail.TabStop = !m_isLocked;
            txtLicenseKey.TabStop = !m_isLocked;
            btnOK.TabStop = !m_isLocked;
            btnCancel.TabStop = !m_isLocked;
        }

        private void LicenseCheck()
        {
            LockUi(true);

            // The scheduler has to be captured here on the UI thread so the continuations can
            // touch controls and show message boxes.
            var uiContext = TaskScheduler.FromCurrentSynchronizationContext();
            Func<Tuple<bool, string>> licenseValidationFunc = new Func<Tuple<bool, string>>(LicenseValidation);
            var task = Task<Tuple<bool, string>>.Factory.StartNew(licenseValidationFunc);

            // Exactly one of the two continuations runs: the first on normal completion, the
            // second only when LicenseValidation throws.
            task.ContinueWith(LicenseValidated, System.Threading.CancellationToken.None, TaskContinuationOptions.NotOnFaulted, uiContext);
            task.ContinueWith(LicenseValidatedWithError, System.Threading.CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, uiContext);
        }

        private void UpdateButton()
        {
            // OK is enabled only when both trimmed fields are non-empty; an e-mail of "  " trims
            // to length 0, so OK stays disabled.
            btnOK.Enabled = txtUserEmail.Text.Trim().Length > 0 && txtLicenseKey.Text.Trim().Length > 0;
        }

        private void TxtUserEmailTextChanged(object sender, EventArgs e)
        {
            UpdateButton();
        }

        private void TxtLicenseKeyTextChanged(object sender, EventArgs e)
        {
            UpdateButton();
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            if (m_isLocked)
            {
                return;
            }

            LicenseData.Instance.UserEmail = txtUserEmail.Text.Trim();
            LicenseData.Instance.ActivateKey = txtLicenseKey.Text.Trim();
            // The entered values are saved before validation, so they stay stored even if
            // activation fails.
            LicenseData.SaveActivation();

            // If the check returns false, no validation starts and only the environment details
            // are reported.
            if (EditionInfo.EnsureComIntegrationExtension())
            {
                LicenseCheck();
            }
            else
            {
                MessageBox.Show(this, string.Format(Resources.strErrorOnGettingEnvironmentDetails,AppSettingsStore.GetSystemEnvironment()), 
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Resetting the result keeps the dialog open after the click; only LicenseValidated
            // closes it.
            DialogResult = DialogResult.None;
        }

        private void ActivationFormClosing(object sender, FormClosingEventArgs e)
        {
            // While locked, closing by any route is cancelled, so the form stays until the task
            // finishes.
            e.Cancel = m_isLocked;
        }

        private void LnkProxySettingLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var onlineBackupOptions = new Options();
            // Opens Options restricted to the proxy tab as a modal child of this dialog.
            onlineBackupOptions.ShowOnlyTab(Options.TabKind.Proxy);
            onlineBackupOptions.ShowDialog(this);
        }

        private Tuple<bool, string> LicenseValidation()
        {
            string message = null;
            // Runs on a thread-pool thread and returns the validity flag together with the message
            // to show the user.
            bool isValid = EditionInfo.ValidateLicense(txtUserEmail.Text.Trim(), txtLicenseKey.Text.Trim(), out message);
            return new Tuple<bool, string>(isValid, message);
        }

        private void LicenseValidated(Task<Tuple<bool, string>> task)
        {
            if (task.Result.Item1)
            {
                Log.Info2("License activated successfully.");
                MessageBox.Show(this, task.Result.Item2, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The lock has to be cleared before Close, or ActivationFormClosing would cancel
                // the close.
                m_isLocked = false;
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            Log.ErrorFormat4("License activation failed: {0}", task.Result.Item2);
            MessageBox.Show(this, task.Result.Item2, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            LockUi(false);
        }

        private void LicenseValidatedWithError(Task<Tuple<bool, string>> task)
        {
            string message = "License activation failed.";
            if (task.Exception != null)
            {
                // The task's exception wraps the one that was thrown, so the inner message is
                // shown when there is one; the fixed text is used only if no exception is present.
                message = task.Exception.InnerException == null ? task.Exception.Message : task.Exception.InnerException.Message;
            }
            MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            LockUi(false);
        }
    }
}
