/*
 * Registration dialog that collects a user name, an email and a serial number, checks them locally
 * and offers two paths. The OK button saves the name and email to the license data, then asks the
 * license manager to validate the serial. The link instead builds a key request, encrypts it and
 * sends it to the registration web service asynchronously. While that call runs the form is
 * locked: a block control covers it, tab stops are removed, keystrokes are swallowed and closing
 * is cancelled. The completion handler unlocks the form and reports the outcome, and any text
 * change in the three boxes re-runs the button rules.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.WebService;
using TorbeRo.Backup.Engine.Options;

namespace TorbeRo.Backup.Console.Dialogs
{
    /// <summary>
    /// RegisterProduct form.
    /// </summary>
    public partial class RegisterProduct : TorbeRo.Backup.Console.Dialogs.BaseDialogBanner
    {
        #region -Private Fields-

        /// <summary>
        /// Created on the first key request and then reused, so its completion event is subscribed
        /// only once.
        /// </summary>
        private Engine.WebService.Registration m_registerWebService;
        /// <summary>
        /// True from the start of a web request until its completion handler runs. The key
        /// handlers, the link handler and FormClosing all check it.
        /// </summary>
        private bool m_isLocked;
        /// <summary>
        /// Set once the link is clicked so that EnableButtons stops toggling the link. Only a
        /// failed call clears it again.
        /// </summary>
        private bool m_getKeyLinkIsDisabled;

        #endregion

        #region -Public Properties-

        /// <summary>
        /// Displays the "Register later" button instead of cancel.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowRegisterLater
        {
            // Write-only. It relabels Cancel and moves OK to the left of it, keeping OK's height
            // and leaving a gap of twice Cancel's right margin.
            set
            {
                btnCancel.Text = value
                                     ? Resources.strRegisterProductRegisterLater
                                     : Resources.strCancel;
                // Example: Cancel at X 300, OK 75 wide, right margin 3 gives OK at 300 - 75 - 6 =
                // 219.
                btnOK.Location = new Point(btnCancel.Location.X - btnOK.Size.Width - 2*btnCancel.Margin.Right,
                                           btnOK.Location.Y);
            }
        }

        #endregion

        #region -Constructors-

        public RegisterProduct()
        {
            InitializeComponent();
            // Raises the overlay above the inputs so that, when LockControls shows it, it covers
            // them.
            blockControl.BringToFront();

            // Prefills the boxes from the stored license data. EnableButtons still runs below for
            // the case where no TextChanged event fired.
            txtUserName.Text = LicenseData.Instance.UserName;
            txtEmail.Text = LicenseData.Instance.UserEmail;
            noteControl.NoteText = Resources.strNoteRegistationKey;

            EnableButtons();
        }

        #endregion

        #region -Overrided Methods-

        /// <summary>
        /// Event is raised when the key is down.
        /// </summary>
        /// <param name="e">See System.Windows.Forms.KeyDown</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees each key before the focused control does. While
            // locked, the key is swallowed instead of passed on.
            if (m_isLocked)
            {
                // Prevent tab stop. 
                e.SuppressKeyPress = true;
                // Disable the KeyDown event. 
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Event is raised when the key is pressed.
        /// </summary>
        /// <param name="e">See System.Windows.Forms.KeyPressEventArgs</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // KeyPressEventArgs has no SuppressKeyPress, so only Handled is set while locked.
            if (m_isLocked)
            {
                // Disable the KeyPress event. 
                e.Handled = true;
            }
            else
            {
                base.OnKeyPress(e);
            }
        }

        /// <summary>
        /// Event is raised when the key is up.
        /// </summary>
        /// <param name="e">See System.Windows.Forms.KeyUp</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (m_isLocked)
            {
                // Prevent tab stop. 
                e.SuppressKeyPress = true;
                // Disable the KeyUp event. 
                e.Handled = true;
            }
            else
            {
                base.OnKeyUp(e);
            }
        }

        #endregion

        #region -Implementing Methods-

        /// <summary>
        /// Changes the state of buttons.
        /// </summary>
        /// <returns></returns>
        private bool EnableButtons()
        {
            // Starts with both controls disabled and enables them step by step. The link needs a
            // non-blank name and an email that is non-blank and contains '@'. OK also needs a
            // non-blank serial. Example: name "Ann", email "a@b" and an empty serial leave the
            // link enabled and OK disabled, and the method returns false. The link is only touched
            // while m_getKeyLinkIsDisabled is false.
            if (!m_getKeyLinkIsDisabled)
            {
                lnkGetKey.Enabled = false;
            }

            btnOK.Enabled = false;

            if (string.Equals(txtUserName.Text.Trim(), string.Empty))
            {
                return false;
            }
            // checks for a valid email
            if (string.Equals(txtEmail.Text.Trim(), string.Empty) || !txtEmail.Text.Contains("@"))
            {
                return false;
            }
            if (!m_getKeyLinkIsDisabled)
            {
                lnkGetKey.Enabled = true;
            }

            if (string.Equals(txtSerialNumber.Text.Trim(), string.Empty))
            {
                return false;
            }
            btnOK.Enabled = true;
            return true;
        }

        /// <summary>
        /// Locks/unlocks all the controls.
        /// </summary>
        /// <param name="islocked"></param>
        private void LockControls(bool islocked)
        {
            // Only the listed inputs and buttons lose their tab stops. The flag itself is what
            // blocks keys, link clicks and closing.
            m_isLocked = islocked;
            blockControl.Visible = islocked;
            txtUserName.TabStop = !islocked;
            txtEmail.TabStop = !islocked;
            txtSerialNumber.TabStop = !islocked;
            lnkGetKey.TabStop = !islocked;
            btnOK.TabStop = !islocked;
            btnCancel.TabStop = !islocked;
        }

        /// <summary>
        /// Requests a registration key from the registration web service.
        /// </summary>
        /// <param name="data">Url parameter that contains UserName and Email properties encrypted. </param>
        private void RequestRegisterKey(string data)
        {
            if (m_registerWebService == null)
            {
                m_registerWebService = new Registration();
                m_registerWebService.RegisterProduct2Completed +=
                    LnkGetKeyProcessRequestCompleted;
            }

            // Locks before starting so that no second request and no close can begin while this
            // one is pending. LnkGetKeyProcessRequestCompleted unlocks.
            LockControls(true);
            m_registerWebService.RegisterProduct2Async(data);
        }

        #endregion

        #region Events


        private void btnOK_Click(object sender, EventArgs e)
        {
            // The name and email are stored and saved before validation, so they persist even when
            // the serial is rejected.
            LicenseData.Instance.UserName = txtUserName.Text.Trim();
            LicenseData.Instance.UserEmail = txtEmail.Text.Trim();
            SettingsManager.SaveSettings();

            bool registered = LicenseManager.Register(txtUserName.Text.Trim(), txtEmail.Text.Trim(),
                                                      txtSerialNumber.Text.Trim());

            if (registered)
            {
                MessageBox.Show(this,
                                Resources.strProductRegisteredSuccessfully,
                                Text,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                // The key is stored only after success, and settings are saved a second time to
                // include it.
                LicenseData.Instance.RegisterKey = txtSerialNumber.Text.Trim();
                LicenseData.Free();
                SettingsManager.SaveSettings();

                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(this,
                                Resources.strRegisteredKeyIsNotValid,
                                Text,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                // None keeps the modal dialog open so the user can correct the serial.
                DialogResult = DialogResult.None;
            }
        }

        private void txtUserName_TextChanged(object sender, EventArgs e)
        {
            EnableButtons();
        }

        private void txtEmail_TextChanged(object sender, EventArgs e)
        {
            EnableButtons();
        }

        private void txtSerialNumber_TextChanged(object sender, EventArgs e)
        {
            EnableButtons();
        }

        private void lnkGetKey_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Ignores clicks while a request is pending.
            if (m_isLocked)
            {
                return;
            }

            // Saves the current name and email before the request is built from the same trimmed
            // values.
            LicenseData.Instance.UserName = txtUserName.Text.Trim();
            LicenseData.Instance.UserEmail = txtEmail.Text.Trim();
            LicenseData.Free();
            SettingsManager.SaveSettings();

            string request = LicenseManager.RegisteredKeyRequest(txtUserName.Text.Trim(), txtEmail.Text.Trim());

            //encrypt data for security
            byte[] key = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 }; //placeholder key for the client        
            byte[] IVbytes = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 }; //placeholder Initialization Vector value        
            // The request text, plus the line break from WriteLine, is DES-encrypted with the
            // fixed key and IV above. The cipher bytes are then Base64-encoded for transport.
            DESCryptoServiceProvider serviceProvider = new DESCryptoServiceProvider();
            serviceProvider.Key = key;
            serviceProvider.IV = IVbytes;

            MemoryStream memStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(memStream, serviceProvider.CreateEncryptor(), CryptoStreamMode.Write);
            StreamWriter sWriter = new StreamWriter(cStream);
            sWriter.WriteLine(request);
            // Closing the writer flushes the text and writes the final padded block. ToArray still
            // works after the MemoryStream is closed.
            sWriter.Close();
            cStream.Close();
            byte[] encrypted = memStream.ToArray();
            memStream.Close();

            string keyrequest = Convert.ToBase64String(encrypted);
            //encoding data in base64 for data transfer

            lnkGetKey.Enabled = false;
            // Keeps EnableButtons from re-enabling the link while the request is out.
            m_getKeyLinkIsDisabled = true;
            RequestRegisterKey(keyrequest);
        }

        private void LnkGetKeyProcessRequestCompleted(object sender, RegisterProduct2CompletedEventArgs e)
        {
            // Unlocks first so the message box and the form respond again.
            LockControls(false);
            bool isError = false;
            string message;

            // There are three outcomes. A call error shows its message with an error icon and
            // fully re-arms the link. A false result shows the message the service returned.
            // Success thanks the user at the email in the box. Only the error case clears
            // m_getKeyLinkIsDisabled, so after the other two, later edits no longer disable the
            // link.
            if (e.Error != null)
            {
                message = e.Error.Message;
                isError = true;
                lnkGetKey.Enabled = true;
                m_getKeyLinkIsDisabled = false;
            }
            else if (!e.Result)
            {
                message = e.message;
                lnkGetKey.Enabled = true;
            }
            else
            {
                message = string.Format(Resources.strThankYouForRegistration,
                                        txtEmail.Text.Trim());
                lnkGetKey.Enabled = true;
            }

            MessageBox.Show(this,
                            message,
                            Text,
                            MessageBoxButtons.OK,
                            isError ? MessageBoxIcon.Error : MessageBoxIcon.Information);
        }

        private void RegisterProduct_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancels any close attempt, including one from the dialog's own buttons, while a
            // request is pending.
            e.Cancel = m_isLocked;
        }

        #endregion
    }
}
