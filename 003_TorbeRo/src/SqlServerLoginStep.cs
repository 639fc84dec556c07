/*
 * Drives the wizard step where the user picks a SQL Server instance, an authentication mode and a
 * login, and checks that the connection works before the wizard moves on. The first activation
 * fills the instance list and seeds the controls, either from an instance passed in through
 * SelectedInstance or from the last instance saved in the registry store. Switching to Windows
 * authentication starts a background lookup of the service account name. Switching to SQL
 * authentication brings back the stored or previously typed login. MovedForward runs the
 * connection test inside a progress form and sets m_sqlInstance, which SaveSettings and the
 * SelectedInstance getter then read.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.ComponentModel;
using TorbeRo.Base;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using System.Threading;
using TorbeRo.Backup.Engine.Options;
using RemoteCredentials = TorbeRo.Backup.Engine.Remote.GlobalCredentials;
using TorbeRo.Backup.Engine.Remote;

public partial class SqlServerLoginStep : WizardStep
{
    /// <summary>
    /// Cached mode, so the authentication handler can skip SelectedIndexChanged events that leave
    /// the mode unchanged.
    /// </summary>
    private bool m_UseWindowsAuthentication;
    /// <summary>
    /// Login typed under SQL authentication, kept when switching to Windows mode so it can be
    /// restored if no stored settings exist.
    /// </summary>
    private string m_strUserLogin;
    private bool m_bSysadmin;
    private bool m_useMSSQLService;
    /// <summary>
    /// Set only by tryConnectToSqlServer, so it stays null until a connection attempt has run.
    /// </summary>
    private ServerConnection m_sqlInstance;
    /// <summary>
    /// Instance handed in by the caller; read only on the first activation, to preselect the
    /// instance and its credentials.
    /// </summary>
    private ServerConnection m_dummySqlInstance;
    /// <summary>
    /// True while the instance list is being filled, so the selection handler ignores the changes
    /// this causes.
    /// </summary>
    private bool m_fillingInstances;
    private bool m_firstActivation = true;
    /// <summary>
    /// Starts signalled; MovedForward resets it and a timer sets it after 300 ms. The connect
    /// worker waits on it, so the progress form stays up for at least that long even when the
    /// connection is immediate.
    /// </summary>
    readonly ManualResetEvent m_connectEvent = new ManualResetEvent(true);

    [Localizable(false)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(false)]
    public bool RestoreMode
    {
        set
        {
            // Replaces the {0} placeholder in the designer texts with the lower-cased action word,
            // for example "restore".
            string action = value ? Resources.strRestore : Resources.strBackup;
            action = action.ToLower();
            chkSqlDirectEquivalents.Text = string.Format(chkSqlDirectEquivalents.Text, action);
            lblNote.Text = string.Format(lblNote.Text, action);
            Description = value
                ? Resources.strSelectServerStepDescriptionForRestore
                : Resources.strSelectServerStepDescriptionForBackup;
        }
    }

    [Localizable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public ServerConnection SelectedInstance
    {
        // Returns the connection from the last connect attempt, not the value given to the setter;
        // the setter's value only seeds the controls in OnActivated.
        get
        {
            return m_sqlInstance;
        }
        set
        {
            m_dummySqlInstance = value;
        }
    }

    public override bool IsValid
    {
        // Fails when the instance selector is invalid, when the warning prompt is visible because
        // the Windows account lookup failed, or when SQL authentication is chosen with a login
        // that is empty after trimming (for example "  ").
        get
        {
            if(!cbInstances.IsValid)
            {
                return false;
            }

            if(wpUserLoginDomainAccount.Visible)
            {
                return false;
            }

            if(!cbInstanceHost.UseWindowsAuthentication && string.IsNullOrEmpty(cbLogin.Text.Trim()))
            {
                return false;
            }
            return true;
        }
    }

    public override string SummaryText
    {
        // Gives an instance line and an authentication line; a tab-indented login line is added
        // only for SQL authentication.
        get
        {
            string summary = string.Format(Resources.summarySqlServerInstance, cbInstances.Text);
            summary += Environment.NewLine;
            summary += string.Format(Resources.summaryAuthentication, cbInstanceHost.Text);
            if(!cbInstanceHost.UseWindowsAuthentication)
            {
                summary += Environment.NewLine;
                summary += string.Format("\t" + Resources.summaryLogin, cbLogin.Text);
            }
            return summary;
        }
    }

    public SqlServerLoginStep()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Save settings for selected (or newly created instance)
    /// </summary>
    public void SaveSettings()
    {
        // chkStorePassword is enabled only in SQL authentication mode. In that mode the checkbox
        // either saves the credentials or removes the stored entry. In Windows mode the stored
        // entry is left as it is.
        if(chkStorePassword.Enabled)
        {
            if(chkStorePassword.Checked)
            {
                // Relies on m_sqlInstance, so this must run after a successful MovedForward. Login
                // and password are saved only for SQL authentication; Windows authentication
                // stores empty strings.
                AppSettingsStore.GetRegistry().RememberInstance(m_sqlInstance.GetServerName(), !m_sqlInstance.GetIsWindowsAuthentication() ? m_sqlInstance.GetLogin() : string.Empty, !m_sqlInstance.GetIsWindowsAuthentication() ? m_sqlInstance.GetPassword() : string.Empty);
            }
            else
            {
                AppSettingsStore.GetRegistry().RemoveInstace(m_sqlInstance.GetServerName());
            }
        }

        AppSettingsStore.GetRegistry().LastSelectedInstanceName = m_sqlInstance.GetServerName();

        AppSettingsStore.Save();
    }

    public override void OnActivated()
    {
        base.OnActivated();

        // Later activations keep whatever the user has already entered.
        if(m_firstActivation == false)
        {
            return;
        }

        // The flag suppresses SelectSQLServer_SelectedValueChanged while the list is filled.
        m_fillingInstances = true;
        cbInstances.FillSqlInstances();
        m_fillingInstances = false;
        m_firstActivation = false;

        if(!cbInstances.IsValid)
        {
            // With no usable instance, every input except the instance list is disabled, and
            // IsValid stays false.
            cbInstanceHost.Text = string.Empty;
            cbInstanceHost.Enabled = false;
            lblLogin.Enabled = cbLogin.Enabled = lblPassword.Enabled = txtPassword.Enabled = false;
            chkStorePassword.Checked = chkStorePassword.Enabled = false;

            chkSqlDirectEquivalents.Enabled = lblNote.Enabled = false;
            return;
        }

        cbInstanceHost.PopulateAuthenticationItems();
        // Syncs the cache with the populated combo so the next real mode change is detected.
        m_UseWindowsAuthentication = cbInstanceHost.UseWindowsAuthentication;

        if(m_dummySqlInstance != null)
        {
            cbInstances.SelectedInstance = m_dummySqlInstance;
            cbInstanceHost.UseWindowsAuthentication = m_dummySqlInstance.GetIsWindowsAuthentication();
            cbLogin.Text = m_dummySqlInstance.GetLogin();
            txtPassword.Text = m_dummySqlInstance.GetPassword();
            // An instance passed in by the caller takes priority over the registry's last
            // selection.
            return;
        }

        //select last selected one
        InstanceSettings instance = AppSettingsStore.GetRegistry().LastSelectedInstance;
        if(instance != null)
        {
            cbInstances.SelectedInstance = new ServerConnection(instance.Name);
            // Called by hand because m_fillingInstances was false only after filling, and the
            // selection set here has to load its stored credentials.
            SelectSQLServer_SelectedValueChanged(this, EventArgs.Empty);
        }
    }

    public override void MovedForward(CancelEventArgs e)
    {
        // Runs tryConnectToSqlServer through the progress form. Argument holds a snapshot of the
        // control values, so the worker reads only that object.
        ProgressForm form = new ProgressForm();
        form.Text = Resources.strConnectingToMSSQLServer;
        form.DoWork = tryConnectToSqlServer;
        form.SetProgressStyle(ProgressBarStyle.Marquee);
        form.ForceCancel = true;
        form.Argument = new ConnectionArguments()
        {
            Instance = cbInstances.SelectedInstance,
            integratedAuth = cbInstanceHost.UseWindowsAuthentication,
            Login = cbLogin.Text,
            Password = txtPassword.Text
        };
        form.UpdateProgress(0, string.Format(Resources.strTryingToConnectTo, cbInstances.Text));
        // Flags from an earlier attempt are cleared first, so a stale sysadmin result or
        // connection cannot let this attempt pass.
        m_useMSSQLService = chkSqlDirectEquivalents.Checked;
        m_bSysadmin = false;
        m_sqlInstance = null;
        m_connectEvent.Reset();
        var callback = new TimerCallback(stateTimer_set);
        // A one-shot timer: due in 300 ms and never repeats. It is disposed once the form closes.
        var timer = new System.Threading.Timer(callback, new object(), 300, Timeout.Infinite);

        form.ShowProgress(this);
        timer.Dispose();

        if(form.Cancelled)
        {
            e.Cancel = true;
            return;
        }
        if(form.Error != null)
        {
            Log.ErrorWithException(MethodBase.GetCurrentMethod(), form.Error);
            ConsoleActions.ShowErrorMessageFor(m_wizardForm, form.Error.Message);
            e.Cancel = true;
            return;
        }

        // When direct equivalents are requested, the login must be sysadmin. tryConnectToSqlServer
        // sets m_bSysadmin only in that case.
        if (m_useMSSQLService && !m_bSysadmin)
        {
            ConsoleActions.ShowErrorMessageFor(m_wizardForm, string.Format(Resources.strLoginShouldBeSysadmin, cbLogin.Text));
            e.Cancel = true;
            return;
        }

        base.MovedForward(e);
    }

    private void _updateAuthContols()
    {
        // Stored settings for the selected server fill login and password, and the store checkbox
        // is ticked when a password was saved. With no stored settings, the login kept from before
        // the Windows-mode switch is restored.
        InstanceSettings instaceSettings = null;
        if(cbInstances.SelectedInstance != null)
        {
            instaceSettings = AppSettingsStore.GetRegistry().GetInstace(cbInstances.SelectedInstance.GetServerName());
        }

        if(instaceSettings != null)
        {
            cbLogin.Text = instaceSettings.Login;
            txtPassword.Text = instaceSettings.Password;
            chkStorePassword.Checked = !string.IsNullOrEmpty(instaceSettings.Password);
        }
        else
        {
            cbLogin.Text = m_strUserLogin;
        }
    }

    /// <summary>
    /// Called when Sql Server Instance Changed
    /// </summary>
    private void SelectSQLServer_SelectedValueChanged(object sender, EventArgs e)
    {
        // Ignores changes made while OnActivated fills the list, and a cleared selection.
        if(m_fillingInstances)
        {
            return;
        }
        if(cbInstances.SelectedInstance == null)
        {
            return;
        }

        InstanceSettings instaceSettings = AppSettingsStore.GetRegistry().GetInstace(cbInstances.SelectedInstance.GetServerName());

        // A server with no stored settings defaults to Windows authentication and returns without
        // calling OnChanged.
        if(instaceSettings == null)
        {
            cbInstanceHost.UseWindowsAuthentication = true;
            return;
        }

        // A stored non-empty login means the server was saved under SQL authentication.
        if(!string.IsNullOrEmpty(instaceSettings.Login))
        {
            cbInstanceHost.UseWindowsAuthentication = false;
            _updateAuthContols();
        }
        else
        {
            cbInstanceHost.UseWindowsAuthentication = true;
        }

        OnChanged();
    }

    /// <summary>
    /// Called when Sql Server Authentication method changed
    /// </summary>
    private void SelectSQLServer_AuthenticationChanged(object sender, EventArgs e)
    {
        // Compared with the cached mode so that repeated events for the same mode do nothing.
        if(cbInstanceHost.UseWindowsAuthentication == m_UseWindowsAuthentication)
        {
            return;
        }

        m_UseWindowsAuthentication = cbInstanceHost.UseWindowsAuthentication;

        if(cbInstanceHost.UseWindowsAuthentication)
        {
            // Windows mode: the login fields are disabled and the store option is cleared, because
            // SaveSettings only acts while the checkbox is enabled.
            lblLogin.Enabled = cbLogin.Enabled = lblPassword.Enabled = txtPassword.Enabled = false;
            chkStorePassword.Checked = chkStorePassword.Enabled = false;

            lblLogin.Text = Resources.labelUserName;

            // Keeps the typed SQL login before getUserName clears the combo, so _updateAuthContols
            // can restore it later.
            m_strUserLogin = cbLogin.Text;
            txtPassword.Text = string.Empty;

            //get user name 
            getUserName();
        }
        else
        {
            // A running account lookup is cancelled and dropped. Its completion handler sees
            // Cancelled, and with the mode check it does not overwrite the login.
            if(getWindowsTaskWorker != null && getWindowsTaskWorker.IsBusy)
            {
                getWindowsTaskWorker.CancelAsync();
                getWindowsTaskWorker = null;
            }
            lblLogin.Enabled = cbLogin.Enabled = lblPassword.Enabled = txtPassword.Enabled = true;
            chkStorePassword.Enabled = true;
            lblLogin.Text = Resources.labelLogin;
            // Hiding the warning removes that IsValid failure, which applies only to Windows mode.
            wpUserLoginDomainAccount.Visible = false;
            _updateAuthContols();
        }

        OnChanged();
    }

    private void SelectSQLServer_ValueChanged(object sender, EventArgs e)
    {
        OnChanged();
    }

    private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        Diagnostic.ShowDiagnostic(this);
    }

    private void getUserName()
    {
        // A busy worker is cancelled and replaced with a fresh one, because a BackgroundWorker
        // cannot be started again while it is running.
        if(getWindowsTaskWorker != null && getWindowsTaskWorker.IsBusy)
        {
            getWindowsTaskWorker.CancelAsync();
            getWindowsTaskWorker = null;
        }

        cbLogin.Text = string.Empty;

        getWindowsTaskWorker = new BackgroundWorker();
        getWindowsTaskWorker.WorkerSupportsCancellation = true;
        getWindowsTaskWorker.DoWork += getUserName_DoWork;
        getWindowsTaskWorker.RunWorkerCompleted += getUserName_RunWorkerCompleted;
        getWindowsTaskWorker.RunWorkerAsync();
    }

    private void getUserName_DoWork(object sender, DoWorkEventArgs e)
    {
        // Runs off the UI thread. The lookup itself cannot be interrupted, so cancellation is
        // checked only after it returns.
        RemoteCredentials credentials = ((IRemoteServer)IdentityProvider.GetInstance().GetRemoteServer()).GetRemoteCredentials();
        e.Result = credentials.GetUserName();

        var tWorker = (BackgroundWorker) sender;
        if(tWorker.CancellationPending)
        {
            e.Cancel = true;
        }
    }

    private void getUserName_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // Cancelled runs are dropped so that a superseded lookup leaves the login box alone.
        if(e.Cancelled)
        {
            return;
        }
        if(e.Error != null)
        {
            Log.ErrorWithException(MethodBase.GetCurrentMethod(), e.Error);
            // The warning and message are shown only if Windows mode is still selected. A visible
            // warning makes IsValid false until the user switches mode or a lookup succeeds.
            if(cbInstanceHost.UseWindowsAuthentication)
            {
                wpUserLoginDomainAccount.Visible = true;
                cbLogin.Text = Resources.strCannotGetServiceAccount;
            }

            return;
        }

        if(cbInstanceHost.UseWindowsAuthentication)
        {
            var user = e.Result.ToString();
            Log.InfoFormat4("Process Identity: {0}", user);
            wpUserLoginDomainAccount.Visible = false;
            cbLogin.Text = user;
        }
    }

    /// <summary>
    /// Runs as the progress form's DoWork. It configures the connection with the captured
    /// credentials, then reads the server version; a major version below 8 is rejected with the
    /// strMSSQL2000AndHigherSupported message.
    /// </summary>
    private void tryConnectToSqlServer(object sender, DoWorkEventArgs e)
    {
        try
        {
            ConnectionArguments arg = (ConnectionArguments)e.Argument;
            m_sqlInstance = arg.Instance;
            m_sqlInstance.SetIsWindowsAuthentication(arg.integratedAuth);
            m_sqlInstance.SetLogin(arg.Login);
            m_sqlInstance.SetPassword(arg.Password);
            m_sqlInstance.SetUsesWindowsCredentials(arg.integratedAuth);

            if(m_sqlInstance.GetCredentials().GetServerVersion().Major < 8)
            {
                throw new Exception(Resources.strMSSQL2000AndHigherSupported);
            }

            if(m_useMSSQLService)
            {
                // The sysadmin check runs only when MovedForward asked for direct equivalents.
                m_bSysadmin = m_sqlInstance.GetCredentials().IsSysadmin();
            }
        }
        catch
        {
            // Success and failure both wait for the 300 ms timer before leaving, so the progress
            // form stays visible for at least that long.
            m_connectEvent.WaitOne();
            throw;
        }

        m_connectEvent.WaitOne();
    }

    private void stateTimer_set(object obj)
    {
        m_connectEvent.Set();
    }

    /// <summary>
    /// Snapshot of the control values, taken on the UI thread, for the connect worker.
    /// </summary>
    private class ConnectionArguments
    {
        public ServerConnection Instance;
        public bool integratedAuth;
        public string Login;
        public string Password;
    }

    /// <summary>The restore wizard's name for SelectedInstance.</summary>
    public ServerConnection SQLInstance
    {
        // Alias that forwards to SelectedInstance, with the same split between the getter and the
        // setter.
        get { return SelectedInstance; }
        set { SelectedInstance = value; }
    }
}
