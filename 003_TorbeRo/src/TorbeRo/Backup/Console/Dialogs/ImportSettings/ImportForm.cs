/*
 * Replaces the stored plans with those read from a file the user picks. If reading fails, it
 * restores the plans that were there before. After a good import, it asks once for a password for
 * every plan that uses encryption but has no password. It then warns about accounts whose
 * BackupPath does not match this machine's name. PlanStore.InvokeOnUpdated runs in the finally
 * block, so listeners are notified after success, failure and rollback alike.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;
using PlanStore = PlanRepository;
using Importer = SettingsImporter;

namespace TorbeRo.Backup.Console.Dialogs.ImportSettings
{
    public partial class ImportForm : BaseDialog
    {
        public ImportForm() 
        {
            InitializeComponent();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // Only a confirmed selection updates the path and enables OK. btnOK_Click reads
            // dOpen.FileName, not txtPath.
            if (dOpen.ShowDialog() == DialogResult.OK)
            {
                txtPath.Text = dOpen.FileName;
                btnOK.Enabled = true;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // The plans are copied into a list before RemoveAllPlans runs, so the rollback
                // still has them after the store is cleared.
                List<BasePlan> previousPlans = PlanStore.GetPlans().Cast<BasePlan>().ToList();
                // The store is emptied first, so the imported plans replace the existing ones
                // instead of being merged with them.
                AppSettingsStore.RemoveAllPlans();
                try
                {
                    Importer.ReadFile(dOpen.FileName, false);
                }
                catch
                {
                    // Anything the failed read already added is removed before the snapshot is
                    // re-added. The bare throw then passes the original exception to the outer
                    // catch.
                    AppSettingsStore.RemoveAllPlans();
                    foreach (BasePlan previousPlan in previousPlans)
                    {
                        PlanStore.AddPlan(previousPlan);
                    }
                    throw;
                }
                Cursor = Cursors.Default;
                List<BasePlan> plansList = new List<BasePlan>();
                // This picks out plans that use encryption but have a null or empty password, such
                // as plans exported without their passwords.
                foreach (BasePlan plan in PlanStore.GetPlans())
                {
                    if (plan.UseEncryption && string.IsNullOrEmpty(plan.EncryptionPassword))
                    {
                        plansList.Add(plan);
                    }
                }
                if (plansList.Count > 0)
                {
                    var planNames = new List<string>();
                    foreach (BasePlan backupPlan in plansList)
                    {
                        planNames.Add(backupPlan.Name);
                    }
                    var frmPassword = new SetEncryptionPassword();
                    frmPassword.SetPlanNames(planNames);

                    // If the user cancels, these plans keep their empty passwords and are not
                    // passed to AddPlan again.
                    if (frmPassword.ShowDialog(this) == DialogResult.OK)
                    {
                        foreach (BasePlan backupPlan in plansList)
                        {
                            // All listed plans get the same password. Each plan is then passed
                            // back to PlanStore.AddPlan.
                            backupPlan.EncryptionPassword = frmPassword.GetPassword();
                            PlanStore.AddPlan(backupPlan);
                        }
                    }
                }

                var accountList = new List<String>();
                foreach (BaseConnection connection in EngineSettings.Instance.Accounts)
                {
                    // The comparison ignores case, so a BackupPath of "OFFICE-PC" on a machine
                    // named "office-pc" counts as a match and is not listed.
                    if (String.Compare(connection.BackupPath, Environment.MachineName, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        accountList.Add(connection.DisplayName);
                    }
                }

                if(accountList.Count > 0)
                {
                    // The names of all mismatched accounts are joined into one string for a single
                    // warning message.
                    var accountListStrnig = string.Join(Localization.ResourceKeys.ListSeparator(), accountList);
                    MessageBox.Show(this,String.Format(Resources.message_ImportForm_ConfigurationImported_PrefixWarning, accountListStrnig),
                        Text,MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(this, Resources.message_ImportForm_ConfigurationSuccessfullyImported, Text,
                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                Log.ErrorWithException(Localization.ResourceKeys.ImportFailedMessage(), ex);
                ConsoleActions.ShowError(ex);
                // DialogResult is set to None so the dialog stays open after a failed import.
                DialogResult = DialogResult.None;
            }
            finally
            {
                PlanStore.InvokeOnUpdated(true);
            }
        }
    }
}
