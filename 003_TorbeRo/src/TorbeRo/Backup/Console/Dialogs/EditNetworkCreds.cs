/*
 * Dialog for editing the share path, login and password used to reach a network share. Every text
 * change reruns `CheckButtons`, which enables OK and Test only when the input looks usable. The
 * `Credentials` getter builds settings from the trimmed text boxes and prefixes a bare user name
 * with the share's host. Test reads those settings on the UI thread and runs `ConnectionTester` on
 * a `BackgroundWorker` while a modal `ErrorForm` shows progress. When the worker finishes, the
 * completion handler reports either the failure message or success on that form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Console.Dialogs
{
    /// <summary>
    /// Edit network access settings
    /// </summary>
    public partial class EditNetworkCreds : BaseDialog
    {
        /// <summary>
        /// Recreated on every Test click and finished by `WorkerThreadRunWorkerComplete`.
        /// </summary>
        private ErrorForm m_errorForm;
        /// <summary>
        /// Replaced on every Test click; if the previous worker is still busy it is asked to cancel
        /// first.
        /// </summary>
        private BackgroundWorker m_testConnWorker;
        /// <summary>
        /// The getter writes into this same object on every read, so the instance last passed to
        /// the setter is the one updated.
        /// </summary>
        private NetworkCredentialsSettings m_networkCredentialsSettings;

        /// <summary>
        /// Share path
        /// </summary>
        private string SharePath
        {
            // Trimmed so surrounding spaces neither break the `\\` prefix check in `CheckButtons`
            // nor reach the saved settings.
            get { return txtSharePath.Text.Trim(); }
            set { txtSharePath.Text = value; }
        }

        /// <summary>
        /// Username
        /// </summary>
        private string Username
        {
            get { return txtUsername.Text.Trim(); }
            set { txtUsername.Text = value; }
        }

        /// <summary>
        /// Returns the password
        /// </summary>
        public string GetPassword()
        {
            return txtPassword.Text;
        }

        /// <summary>
        /// Sets the password
        /// </summary>
        public void SetPassword(string value)
        {
            txtPassword.Text = value;
        }


        /// <summary>
        /// Network access settings
        /// </summary>
        [DefaultValue(null)]
        public NetworkCredentialsSettings Credentials
        {
            get
            {
                // Created on demand when the setter was never called or was given null.
                if (m_networkCredentialsSettings == null)
                {
                    m_networkCredentialsSettings = new NetworkCredentialsSettings();
                }

                m_networkCredentialsSettings.Password = GetPassword();
                m_networkCredentialsSettings.Share = SharePath;
                // A login already qualified, such as `DOMAIN\bob` or `bob@domain`, is kept
                // unchanged. A bare `bob` becomes the value returned by
                // `PathHelper.GetHostFromPath(SharePath)`, a backslash, then `bob`.
                if (Username.Contains(@"\") || Username.Contains(@"@"))
                    m_networkCredentialsSettings.Login = Username;
                else
                    m_networkCredentialsSettings.Login = String.Format(@"{0}\{1}", PathHelper.GetHostFromPath(SharePath),
                                                             Username);

                return m_networkCredentialsSettings;
            }
            set
            {
                // Null clears all three boxes; each text change fires `TextChanged`, which
                // refreshes the buttons.
                SharePath = (value == null ? "" : value.Share);
                Username = (value == null ? "" : value.Login);
                SetPassword(value == null ? "" : value.Password);
                m_networkCredentialsSettings = value;
            }
        }

        /// <summary>
        /// Allows editing of the share path
        /// </summary>
        [Localizable(false)]
        public bool Editable
        {
            set
            {
                // A read-only share path also lifts the `\\` prefix requirement in `CheckButtons`.
                txtSharePath.ReadOnly = !value;
                btnBrowse.Enabled = value;
            }
        }


        /// <summary>
        /// The constructor of the EditNetworkCreds
        /// </summary>
        public EditNetworkCreds()
        {
            InitializeComponent();
            // With empty boxes the user name is empty, so OK and Test start disabled.
            CheckButtons();
        }

        private void EditTextBoxes(object sender, EventArgs e)
        {
            string.IsNullOrEmpty(txtSharePath.Text);
        }

        private void EditNetworksOnTextChanged(object sender, EventArgs e)
        {
            CheckButtons();
        }

        private void CheckButtons()
        {
            // For example, share `\\srv\data` with user `bob` enables both buttons. An editable
            // share `C:\data` disables them, and an empty user name always disables them.
            btnTestConn.Enabled = btnOK.Enabled = ((SharePath.StartsWith(@"\\") || txtSharePath.ReadOnly) && !String.IsNullOrEmpty(Username));
            
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                var openFolderDialog = new PathPickerDialog();
                openFolderDialog.SelectedPath = SharePath;
                if (openFolderDialog.ShowDialog() == DialogResult.OK)
                {
                    SharePath = openFolderDialog.SelectedPath;
                }
            }
            catch (Exception exception)
            {
                // Failures from the picker are logged only; the share path keeps its previous
                // text.
                Log.ErrorWithException(Resources.strUnexpectedError, exception);
            }
        }

        private void btnTestConn_Click(object sender, EventArgs e)
        {
            m_errorForm = new ErrorForm();
            m_errorForm.Text = Resources.strTestConnection;
            m_errorForm.Picture = LinkOpener.ClientForum;
            m_errorForm.MessageText = Resources.strAttemptToConnect;
            m_errorForm.ShowProgressBar = true;
            m_errorForm.ShowDetailsButton = false;
            m_errorForm.ShowAbortButton = false;
            m_errorForm.CloseButtonText = Resources.strCancel;
            m_errorForm.Start();
            // Only a cancellation request is sent; the old worker's completion handler then sees
            // `Cancelled` and skips reporting.
            if (m_testConnWorker != null && m_testConnWorker.IsBusy)
            {
                m_testConnWorker.CancelAsync();
            }

            m_testConnWorker = new BackgroundWorker();
            m_testConnWorker.DoWork += RunConnectionTest;
            m_testConnWorker.WorkerSupportsCancellation = true;
            m_testConnWorker.RunWorkerCompleted += WorkerThreadRunWorkerComplete;

            // `Credentials` is evaluated here on the UI thread, so the worker never reads the
            // controls.
            m_testConnWorker.RunWorkerAsync(Credentials);
            // This call blocks until the form is closed; the completion handler fills in the
            // result meanwhile.
            m_errorForm.ShowDialog(this);
        }

        private void WorkerThreadRunWorkerComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
                return;
            // The worker stores failures in `Result` instead of rethrowing, so `e.Error` stays
            // unused.
            if (e.Result is Exception)
            {
                m_errorForm.Finish(((Exception) e.Result).Message, null);
            }
            else
            {
                m_errorForm.Finish(Resources.strOperationCompletedSuccessfully);
            }
        }

        /// <summary>
        /// Tests the connection to the network share.
        /// </summary>
        protected void RunConnectionTest(object sender, DoWorkEventArgs e)
        {
            var worker = (BackgroundWorker) sender;
            try
            {
                var nCreds = ((NetworkCredentialsSettings)e.Argument);

                string result = ConnectionTester.TestNetworkConnection(
                    nCreds.Share, 
                    nCreds.Login,
                    nCreds.Password, true, EngineSettings.FileName);

                // A non-empty string from the tester counts as a failure and becomes the message
                // shown.
                if (!String.IsNullOrEmpty(result))
                {
                    throw new Exception(result);
                }
            }
            catch (Exception exception)
            {
                e.Result = exception;
            }

            // Cancellation is checked only after the test returns, so a cancelled run still
            // completes the test but reports nothing.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
        }
    }
}
