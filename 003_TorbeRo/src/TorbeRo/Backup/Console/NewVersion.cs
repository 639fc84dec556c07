/*
 * Checks for a newer product version on a background worker and, unless silent, shows a modal
 * progress form while the check runs. CheckForUpdates sets m_isSilentMode and builds the form
 * before starting the worker, and worker_DoWork reads both. The worker reports errors into that
 * form or closes it by setting its DialogResult, and it updates the blinking icon on a ConsoleForm
 * parent. When an update exists, it may show the new-version dialog and open the product website.
 * Every UI step from the worker is marshalled to the parent's thread with Invoke.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console
{
    public class NewVersion
    {
        private readonly Control m_parent;
        private ErrorForm m_progressForm;
        /// <summary>
        /// Created lazily by Worker with only DoWork attached, so no completion handler runs.
        /// </summary>
        private BackgroundWorker m_worker;

        protected BackgroundWorker Worker
        {
            get
            {
                if (m_worker == null)
                {
                    m_worker = new BackgroundWorker();
                    m_worker.DoWork += worker_DoWork;
                }

                return m_worker;
            }
        }

        public NewVersion(Control parent)
        {
            // The premium button is wired only when the parent is a ConsoleForm.
            if (parent is ConsoleForm) {
                ((ConsoleForm) parent).OnGoPremiumClick += new EventHandler(btnGoPremiumClick);    
            }
            m_parent = parent;
        }

        private bool m_isSilentMode;

        public void CheckForUpdates(bool isSilentMode)
        {
            // A call made while a check is still running does nothing and keeps the first call's
            // form and silent flag.
            if (Worker.IsBusy) {
                return;
            }
            
            // Set before RunWorkerAsync so the worker sees this run's value.
            m_isSilentMode = isSilentMode;
            
            // The form is built even in silent mode, but the worker touches it only when not
            // silent.
            m_progressForm = new ErrorForm();
            m_progressForm.Picture = Resources.checkingForUpdate;
            m_progressForm.MessageText = Resources.strCheckingForUpdate;
            m_progressForm.ShowProgressBar = true;
            m_progressForm.ShowDetailsButton = false;
            m_progressForm.ShowCloseButton = false;
            m_progressForm.AbortButtonText = Resources.strCancel;
            m_progressForm.CloseButtonText = Resources.strClose;
            m_progressForm.UpdateView();

            Worker.RunWorkerAsync();
            			
			if (!m_isSilentMode) {
                  // Yes means an update was found and the worker shows its own dialog, and No
                  // means none was found. Any other result, such as closing after an error,
                  // returns with no message.
                  switch (m_progressForm.ShowDialog(m_parent)) {
                    case DialogResult.Yes:
                        return;
                    case DialogResult.No:
                        {
                            MessageBox.Show(m_parent, Resources.strNoNewVersions, EngineSettings.ProductName, 
								MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        return;
                }
            }
        }
        
        /// <summary>CheckForUpdates; captionState is its silent mode.</summary>
        public void CheckForNewVersion(bool captionState)
        {
            CheckForUpdates(captionState);
        }

        private void GetPremiumViaWeb ()
        {
            try {
                // Partner editions get a fixed referral query, and others get the edition
                // comparison page with the escaped product ID. Both start a query string, so the
                // later parameters are appended with "&".
                var sUrl = EngineSettings.Website;
                if (FeatureFlags.IsPartnerEdition())
                    sUrl += "?ref=acronis";
                else
                    sUrl += @"pricing/edition-comparison/?ref=" + Uri.EscapeDataString(EngineSettings.ProductID);
                if (m_parent is ConsoleForm && ((ConsoleForm)m_parent).isRegistered) {
                    
                    var userName = EngineSettings.Instance.NotificationSettings.UserName;
                    var email = LicenseData.Instance.UserEmail;
                    sUrl += @"&username=" + Uri.EscapeDataString(userName);
                    sUrl += @"&email=" + Uri.EscapeDataString(email);
                }
                // The URL is handed to the shell's default handler, and any failure here is
                // swallowed without notice.
                System.Diagnostics.Process.Start(sUrl);
            } catch {
            }
        }

        
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread before every check.
            StartupInitializer.Initialize();
			
            try 
            {
                Log.Info2("Backup File Version: ");
                UpdateChecker.Instance.CheckForUpdate();
            }
            catch (Exception ex)
            {
				Log.ErrorWithException("Can't check for updates.", ex);
				
				if (!m_isSilentMode) {
					// The error is shown inside the progress dialog, which is still open, with the
					// progress bar swapped for details and close buttons.
					MethodInvoker showError = () =>
					{
                        m_progressForm.Picture = Resources.error_37x36;
                        m_progressForm.ShowProgressBar = false;
                        m_progressForm.ShowDetailsButton = true;
                        m_progressForm.ShowCloseButton = true;
                        m_progressForm.ShowAbortButton = false;
                        // The inner exception is passed as details when present, otherwise the
                        // exception itself.
                        m_progressForm.AddMessage(ex.Message, ex.InnerException ?? ex);
					};
					if (m_parent.InvokeRequired) {
						m_parent.Invoke(showError);
					} else {
						showError();
					}
				}
                
                // DialogResult is not set, so the form stays open until the user closes it.
                return;
            }
            
            Log.Info2("UpdateHelper.Instance.IsRightToUpdate = " + UpdateChecker.Instance.IsRightToUpdate);
            Log.Info2("isSilentMode = " + m_isSilentMode);
            Log.Info2("Backup Update version = " + UpdateChecker.Instance.BackupUpdateVersion);
            Log.Info2("Update Server Version = " + UpdateChecker.Instance.UpdateServerVersion);

            // The icon is updated only when IsRightToUpdate is true, and it is shown or hidden
            // according to IsUpdateAvailable.
            if (UpdateChecker.Instance.IsRightToUpdate) {
                ShowUpdateBlinker(UpdateChecker.Instance.UpdateInfo, UpdateChecker.Instance.IsUpdateAvailable);
            }

            if (!m_isSilentMode) {
                // Setting DialogResult on the shown modal form closes it and returns this value
                // from ShowDialog in CheckForUpdates.
                // The call is marshalled to the parent's thread, whose posted messages are only
                // processed once the modal loop of ShowDialog is running.
                var checkResult = UpdateChecker.Instance.IsUpdateAvailable ?
                                                  DialogResult.Yes : DialogResult.No;
                MethodInvoker closeProgress = () => { m_progressForm.DialogResult = checkResult; };
                if (m_parent.InvokeRequired) {
                    m_parent.Invoke(closeProgress);
                } else {
                    closeProgress();
                }
            }
            
            if (!UpdateChecker.Instance.IsUpdateAvailable) return;
            
            // This reads as (right to update and (dialog enabled or server version differs from
            // the last accepted one)) or not silent. A manual check with an update always shows
            // the dialog, while a silent check with the dialog turned off shows it again only for
            // a different version.
            if (UpdateChecker.Instance.IsRightToUpdate &&
                (AppSettingsStore.Instance.ShowNewVersionDialog ||
                 !UpdateChecker.Instance.UpdateServerVersion.Equals(AppSettingsStore.Instance.LastAcceptedVersion)) ||
                !m_isSilentMode) {
                var userResult = DialogResult.None;
                var donotShowAnyMore = false;
                // Invoke blocks until the dialog closes, so userResult and donotShowAnyMore are
                // set before they are read below.
                MethodInvoker showDialog = () =>
                                                 {
                                                     userResult = Dialogs.NewVersion.ShowNewVersion(m_parent, UpdateChecker.Instance.UpdateServerVersion,
                                                         m_isSilentMode, out donotShowAnyMore, UpdateChecker.Instance.UpdateInfo);
                                                 };
                if (m_parent.InvokeRequired) {
                    m_parent.Invoke(showDialog);
                } else {
                    showDialog();
                }
                if (userResult == DialogResult.Yes) {
                    GetPremiumViaWeb();
                }
                
                // Only silent checks save the choice. Opting out records the current server
                // version, so that version stays quiet and a newer one is offered again.
                if (m_isSilentMode) {
                    AppSettingsStore.Instance.ShowNewVersionDialog = !donotShowAnyMore;
                    if (donotShowAnyMore) { 
                        AppSettingsStore.Instance.LastAcceptedVersion = UpdateChecker.Instance.UpdateServerVersion;
                    }
                    AppSettingsStore.Save();
                }
            }
        }

        private void ShowUpdateBlinker(string ver, bool blinkingVisible)
        {
            // Does nothing unless the parent is a ConsoleForm that is not being disposed.
            if (!(m_parent is ConsoleForm) || m_parent.Disposing) {
                return;
            }

            // The version text is set only when an update is available, while the icon's
            // visibility is set either way, which hides it when there is none.
            if (blinkingVisible) {
                ((ConsoleForm) m_parent).SetupNewVersionInfo(ver);
            }

            if (m_parent.InvokeRequired) {
                m_parent.Invoke((MethodInvoker) (() => ((ConsoleForm) m_parent).BlinkingIconVisible = blinkingVisible));
            }
            else
             ((ConsoleForm) m_parent).BlinkingIconVisible = blinkingVisible;
        }

        /// <summary>
        /// Handler for the ConsoleForm premium click wired in the constructor.
        /// </summary>
        private void btnGoPremiumClick (object sender, EventArgs a) { GetPremiumViaWeb(); }

        public void AutoCheck(bool isSilentMode) { CheckForUpdates(isSilentMode); }
    }
}
