/*
 * Lets the user pick a storage account and run a synchronization on a BackgroundWorker, with
 * progress shown in a status label and progress bar. Progress arrives through a static
 * SyncEventHub subscription that the constructor adds and FormClosing removes. m_updateInProgress
 * and m_syncHelper are the state shared between the click handler, the worker callbacks and the
 * closing handler. The success path and the error path both re-enable the account selector and the
 * sync button and restore the arrow image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.Account;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
namespace TorbeRo.Backup.Console.Dialogs {
  public partial class UpdateRepository : BaseDialog {

    /// <summary>
    /// Set to true when a run starts and back to false when it succeeds or fails. FormClosing reads
    /// it to decide whether to ask the user before closing.
    /// </summary>
    bool m_updateInProgress = false;
    /// <summary>
    /// A new hub is created on each click, its Synchronize runs on the worker thread, and
    /// FormClosing releases it.
    /// </summary>
    SyncEventHub m_syncHelper;

#pragma warning disable 1591
    /// <summary>
    /// Passing null makes the main constructor fall back to the account saved in
    /// StorageTabAccountID.
    /// </summary>
    public UpdateRepository() : this((BaseConnection) null) { }
#pragma warning restore 1591

    /// <summary>
    /// Updateing databse window
    /// </summary>
    public UpdateRepository(BaseConnection selectedAccount) {
      InitializeComponent();

      selectStorageAccount.Initialize();

      // The resource text of the link contains a format placeholder that is filled with
      // AppSettingsStore.D().
      lnkDescription.Text = string.Format(lnkDescription.Text, AppSettingsStore.D());
      // The link keeps its start position from the resources, and its length is set to the length
      // of the inserted value. For example, with a start of 10 and an 8-character value,
      // characters 10 to 17 are clickable.
      lnkDescription.LinkArea = new LinkArea(lnkDescription.LinkArea.Start, AppSettingsStore.D().Length);
      selectStorageAccount.SelectedAccount = selectedAccount ?? EngineSettings.Instance.GetAccountByID(AppSettingsStore.Instance.StorageTabAccountID);

      // Called directly so that the sync button state and the cloud image match the initial
      // selection.
      selectStorageAccount_Changed(null, null);
      selectStorageAccount.Select();
      // Paired with the Unsubscribe call in UpdateRepository_FormClosing.
      SyncEventHub.Subscribe(OnSynchronizerSyncMsgChanged);
    }

    void OnSyncMessageChanged(SyncStatus msg) {
      lblCurrentStatus.Text = msg.GetDescription();

      // Initializing shows a marquee bar. Downloading, Comparing and Updating show percentage
      // blocks. Any other phase updates only the status text and leaves the bar as it is.
      switch (msg.GetPhase()) {
        case SyncPhase.Initializing:
          progressBar.Style = ProgressBarStyle.Marquee;
          break;
        case SyncPhase.Downloading:
        case SyncPhase.Comparing:
        case SyncPhase.Updating:
          if (progressBar.Style != ProgressBarStyle.Blocks) {
            progressBar.Style = ProgressBarStyle.Blocks;
          }

          // ProgressBar throws if the value is outside Minimum..Maximum (0..100 by default). Such
          // an exception is caught and logged in OnSynchronizerSyncMsgChanged.
          progressBar.Value = msg.GetPercent();
          break;
        default:
          return;
      }
    }

    /// <summary>
    /// Runs on the UI thread from RunWorkerCompleted. It restores the same controls as the success
    /// path but does not reset the progress bar.
    /// </summary>
    void OnSyncError(Exception ex) {
      MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
      lblCurrentStatus.Text = Resources.strErrorDuringUpdating;
      selectStorageAccount.Enabled = true;
      btnSynchronize.Enabled = true;
      pictureBoxArrow.Image = Resources.update_arrow;
      m_updateInProgress = false;
    }

    private void lnkDescription_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      // The address is the fixed site root with AppSettingsStore.D() appended. A failure to launch
      // is only logged and is not shown to the user.
      String url = "https://www.torbero.com/"+ AppSettingsStore.D();
      try {
        System.Diagnostics.Process.Start(url);
      }
      catch(Exception ex) {
        Log.ErrorWithException("Process.Start:", ex);
      }
    }

    /// <summary>
    /// When the selection is cleared, only the button is disabled and the previous cloud image
    /// stays.
    /// </summary>
    private void selectStorageAccount_Changed(object sender, EventArgs e) {
      if (null == selectStorageAccount.SelectedAccount) {
        btnSynchronize.Enabled = false;
      } else {
        btnSynchronize.Enabled = true;
        pictureBoxCloud.Image = ProviderRegistry.GetCloudImage(selectStorageAccount.SelectedAccount);
      }
    }

    private void btnUpdate_Click(object sender, EventArgs e) {
      try {
        ConsoleDatabases.SuppressBackupRepositoryRefresh(false);
        m_syncHelper = new SyncEventHub(selectStorageAccount.SelectedAccount, null);

        BackgroundWorker backgroundWorker = new BackgroundWorker();
        m_updateInProgress = true;

        // Controls are disabled before the worker starts, so a second click cannot start another
        // run while one is active.
        selectStorageAccount.Enabled = false;
        btnSynchronize.Enabled = false;
        pictureBoxArrow.Image = Resources.update_In_progress;
        progressBar.Style = ProgressBarStyle.Marquee;
        lblCurrentStatus.Visible = true;
        progressBar.Visible = true;

        backgroundWorker.DoWork += backgroundWorker_DoWork;
        backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
        backgroundWorker.RunWorkerAsync();
      } catch (Exception ex) {
        Log.ErrorWithException("btnUpdate_Click", ex);
        MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Exceptions are stored in e.Result instead of being rethrown. A null result means success.
    /// </summary>
    private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
      try {
        StartupInitializer.ApplyProxySettings();

        m_syncHelper.Synchronize();
        e.Result = null;
      } catch (Exception ex) {
        Log.ErrorWithException("backgroundWorkerDoWork", ex);
        e.Result = ex;
      }
    }

    private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
      // Any result that is not an Exception counts as success, and the bar is forced to a full
      // 100.
      if (e.Result != null && e.Result is Exception) {
        OnSyncError((Exception) e.Result);
        return;
      }
      lblCurrentStatus.Text = Resources.strUpdatingIsCompleted;
      progressBar.Style = ProgressBarStyle.Blocks;
      progressBar.Value = 100;
      selectStorageAccount.Enabled = true;
      btnSynchronize.Enabled = true;
      pictureBoxArrow.Image = Resources.update_arrow;
      m_updateInProgress = false;
    }

    void OnSynchronizerSyncMsgChanged(object sender, SyncStatus e) {
      MethodInvoker action = null;
      try {
        if (this.InvokeRequired) {
          action = (() => OnSyncMessageChanged(e));
          this.Invoke(action);
        } else {
          // On the UI thread, a message is shown only if it carries no connection or its
          // connection equals the selected account.
          if (e.GetConnection() == null || selectStorageAccount.SelectedAccount.IsEqual(e.GetConnection())) {
            OnSyncMessageChanged(e);
          }
        }
      } catch (Exception ex) {
        // Exceptions, including those passed back through Invoke, are logged at debug level and
        // swallowed so that they do not propagate to the caller that raised the message.
        Log.DebugWithException("OnSynchronizerSyncMsgChanged", ex);
      }
    }

    private void UpdateRepository_FormClosing(object sender, FormClosingEventArgs e) {
      // During a run the user gets a Yes/No warning with No as the default button. Answering No
      // cancels the close and the run continues.
      if (m_updateInProgress && (System.Windows.Forms.DialogResult.No ==
                                          MessageBox.Show(this, Resources.strUpdatingWillStopped,
                                                                 Text,
                                                                 MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                                                 MessageBoxDefaultButton.Button2))) {
        e.Cancel = true;
        return;
      }
      // m_syncHelper is null if no run was ever started, and it is cleared after Release.
      if (null != m_syncHelper) {
        m_syncHelper.Release();
        m_syncHelper = null;
      }

      SyncEventHub.Unsubscribe(OnSynchronizerSyncMsgChanged);

    }
  }
}
