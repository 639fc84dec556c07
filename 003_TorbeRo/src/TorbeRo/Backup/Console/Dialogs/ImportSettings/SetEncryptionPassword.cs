/*
 * Shows the names of the plans that need an encryption password. OK is enabled only while
 * passwordControl reports a valid password. The caller fills the list with SetPlanNames before
 * ShowDialog, and reads the result with GetPassword after OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Dialogs.ImportSettings
{
    public partial class SetEncryptionPassword : BaseDialog
    {
        public SetEncryptionPassword()
        {
            InitializeComponent();
            passwordControl.SetPasswordChanged(new EventHandler(password_PasswordChanged));
        }

        private void password_PasswordChanged(object senter, EventArgs e)
        {
            // The OK button is re-evaluated after every password change.
            btnOK.Enabled = passwordControl.IsValid();
        }
        
        public void SetPlanNames(IEnumerable<string> planNames)
        {
            // The list is cleared first, so a repeated call replaces the names instead of
            // appending to them.
            lbPlanList.Items.Clear();
            foreach (var planName in planNames)
            {
                lbPlanList.Items.Add(planName);
            }
        }

        public string GetPassword()
        {
            return passwordControl.GetPassword();
        }

        private void passwordControl_PasswordChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = passwordControl.IsValid();
        }
    }
}
