/*
 * Proxy settings page. PreInit copies EngineSettings.Instance.Proxer into the radio buttons and
 * text fields. The IsValid getter checks the manual-mode fields, and on failure it records an
 * error message and which field to focus; SetFocusToInvalidControl reads that choice. Validate
 * writes the chosen mode and values back to Proxer and saves them. Enabling is chained: the manual
 * radio button enables address, port and the authentication checkbox, and that checkbox's Checked
 * or Enabled change enables domain, user and password.
 */
namespace TorbeRo.Backup.Console.Controls.Options
{
    using System;
    using System.Windows.Forms;
    using System.Net;

    using Engine;
    using Engine.Utils.Options;
    using Properties;

    /// <summary>
    /// Provides controls for proxy settings management
    /// </summary>
    public partial class ProxyOptions : BaseOptions
    {
        /// <summary>
        /// Creates a new ProxyOptions object
        /// </summary>
        public ProxyOptions()
        {
            InitializeComponent();

            // Run once with nulls so the fields match the designer default of direct connection.
            // Disabling cmbAuth raises EnabledChanged, which also disables the credential fields.
            OnManualValueChanged(null, null);
        }

        /// <summary>
        /// Determines if an option control is initialized.
        /// If it isn't then run control initialization in a separate thread.
        /// </summary>
        public override bool IsInit
        {
            get { return true; }
        }

        /// <summary>
        /// Determines if an option control has unsaved data
        /// </summary>
        public override bool IsChanged
        {
            get { return true; }
        }

        /// <summary>
        /// Determines if an option control contains valid data
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Reset on every read so an earlier failure does not linger; the message and focus
                // target are only overwritten on failure.
                m_isValid = true;

                if (!rdbManual.Checked)
                {
                    return m_isValid;
                }

                // The address is trimmed, so an all-space entry counts as missing.
                if (string.IsNullOrEmpty(txtAddress.Text.Trim()))
                {
                    m_isValid = false;
                    m_errorMessage = Resources.strProxyAddressIsNotSpecified;
                    m_actionIfInvalid = ActionIfInvalidAddress;
                    return m_isValid;
                }

                if (string.IsNullOrEmpty(txtPort.Text))
                {
                    m_isValid = false;
                    m_errorMessage = Resources.strProxyPortIsNotSpecified;
                    m_actionIfInvalid = ActionIfInvalidPort;
                    return m_isValid;
                }

                int port;
                // Only parsing is checked here; a port such as "8080" passes.
                if (!Int32.TryParse(txtPort.Text, out port))
                {
                    m_isValid = false;
                    m_errorMessage = Resources.strProxyPortHasInvalidFormat;
                    m_actionIfInvalid = ActionIfInvalidPort;
                    return m_isValid;
                }

                try
                {
                    // The WebProxy built here is discarded; it serves only to reject an address it
                    // cannot turn into a URI, and its exception text becomes the error message.
                    new WebProxy(txtAddress.Text.Trim());
                }
                catch (Exception ex)
                {
                    m_isValid = false;
                    m_errorMessage = ex.Message;
                    m_actionIfInvalid = ActionIfInvalidAddress;
                    return m_isValid;
                }

                if (!cmbAuth.Checked)
                {
                    return m_isValid;
                }

                // Only the user name is required when authenticating; domain and password may stay
                // empty.
                if (string.IsNullOrEmpty(txtUser.Text))
                {
                    m_isValid = false;
                    m_errorMessage = Resources.strUserIsNotSpecified;
                    m_actionIfInvalid = ActionIfInvalidUser;
                }

                return m_isValid;
            }
        }

        /// <summary>
        /// Initializes an option control
        /// </summary>
        public override void PreInit()
        {
            InitControlValues(EngineSettings.Instance.Proxer);
        }

        /// <summary>
        /// Saves data from an option control to a settings object.
        /// </summary>
        /// <returns>true if data is valid and saved</returns>
        public override bool Validate()
        {
            // 80 is kept unless manual mode is selected; if parsing fails, TryParse sets port to
            // 0, e.g. "abc" is stored as 0.
            var port = 80;
            if (rdbManual.Checked)
            {
                Int32.TryParse(txtPort.Text, out port);
            }

            // Direct gives UseProxy false; auto-detect gives UseProxy and UseDefault true; manual
            // gives UseProxy true and UseDefault false.
            EngineSettings.Instance.Proxer.UseProxy = (rdbManual.Checked ||  rdbAutoDetect.Checked);
            EngineSettings.Instance.Proxer.UseDefault = rdbAutoDetect.Checked;
            // Outside manual mode the stored address, port and credentials are left as they were,
            // and credentials are also kept when authentication is unchecked.
            if (rdbManual.Checked)
            {
                EngineSettings.Instance.Proxer.Address = txtAddress.Text.Trim();
                EngineSettings.Instance.Proxer.Port = port;
                EngineSettings.Instance.Proxer.UseAuthentication = cmbAuth.Checked;
                if (cmbAuth.Checked)
                {
                    EngineSettings.Instance.Proxer.Domain = txtDomen.Text;
                    EngineSettings.Instance.Proxer.User = txtUser.Text;
                    EngineSettings.Instance.Proxer.Password = txtPassword.Text;
                }
            }
            EngineSettings.Instance.Proxer.Save();

            return true;
        }

        /// <summary>
        /// Sets focus to a control with wrong data
        /// </summary>
        public override void SetFocusToInvalidControl()
        {
            // Uses the target set by the last IsValid read; any other value leaves focus
            // unchanged.
            switch (m_actionIfInvalid)
            {
                case ActionIfInvalidAddress:
                    {
                        txtAddress.Focus();
                        // Selecting the text lets the user overwrite the bad value directly.
                        txtAddress.SelectAll();
                        break;
                    }
                case ActionIfInvalidPort:
                    {
                        txtPort.Focus();
                        txtPort.SelectAll();
                        break;
                    }
                case ActionIfInvalidDomen:
                    {
                        txtDomen.Focus();
                        break;
                    }
                case ActionIfInvalidUser:
                    {
                        txtUser.Focus();
                        break;
                    }
            }
        }

        private void InitControlValues(Proxer proxer)
        {
            // With UseProxy false no radio button is set, so the designer default of direct
            // connection stays. Checking rdbManual fires OnManualValueChanged, so enabling follows
            // the loaded mode.
            if (proxer.UseProxy)
            {
                if (proxer.UseDefault)
                {
                    rdbAutoDetect.Checked = true;
                }
                else
                {
                    rdbManual.Checked = true;
                }
            }
            // Fields are filled in every mode, so switching to manual later shows the stored
            // values.
            txtAddress.Text = proxer.Address;
            txtPort.Text = proxer.Port.ToString();
            cmbAuth.Checked = proxer.UseAuthentication;
            txtDomen.Text = proxer.Domain;
            txtUser.Text = proxer.User;
            txtPassword.Text = proxer.Password;
        }

        private void OnManualValueChanged(object sender, EventArgs e)
        {
            lblAddress.Enabled = txtAddress.Enabled = rdbManual.Checked;
            lblPort.Enabled = txtPort.Enabled = rdbManual.Checked;
            cmbAuth.Enabled = rdbManual.Checked;
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            // Requiring Enabled as well keeps the credentials disabled outside manual mode even
            // while the box stays checked.
            lblDomain.Enabled = txtDomen.Enabled = cmbAuth.Checked && cmbAuth.Enabled;
            lblUser.Enabled = txtUser.Enabled = cmbAuth.Checked && cmbAuth.Enabled;
            lblPassword.Enabled = txtPassword.Enabled = cmbAuth.Checked && cmbAuth.Enabled;
        }
    }
}
