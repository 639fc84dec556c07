/*
 * Fills an About dialog from license state and shows or hides its license, trial, module and
 * buy-link rows. The constructor reads EditionInfo, LicenseData, EngineSettings and PlanStore and
 * sets text and visibility in a fixed order, so later steps overwrite earlier ones. The
 * shell-extension block comes last and replaces the user and expiry shown. The three link handlers
 * open the website, a local license page or the registration URL.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using PlanStore = PlanRepository;

namespace TorbeRo.Backup.Console.Dialogs
{
    public partial class About : BaseDialogBanner
    {
        public About()
        {
            InitializeComponent();
            // The version comes from the executing assembly's own version number, not from a
            // setting.
            lblVersion.Text = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            Text = string.Format(Resources.strAbout, EngineSettings.ProductName);
            lblProductName.Text = EngineSettings.ProductName;
            lblCopyright.Text = TorbeRo.Backup.Product.Resources.CopyrightText;
            // The read-only TextBoxes are given the form's background so they look like labels
            // while their text stays selectable.
            textLicense.BackColor = BackColor;
            lblLicensedToValue.BackColor = BackColor;
            lblLicenseExpiresOnValue.BackColor = BackColor;
            textNotForResell.BackColor = BackColor;
            textModulesValue.BackColor = BackColor;
            // Only OK is meant to be seen, so it takes the Cancel button's place; the designer
            // also makes OK the CancelButton, so Escape closes the dialog.
            btnOK.Location = btnCancel.Location;
            lnkWebsite.Text = EngineSettings.Website;

            // This value, read once here, decides the license-key row, the module source and the
            // buy-link visibility further down.
            var licensed = EditionInfo.IsLicenseRegistered();
            lblLicensedTo.Visible = true;
            if (EditionInfo.IsLicenseRegistered())
            {
                // A registered license with no expiry date hides the expiry row.
                if(LicenseData.Instance.LicenseExpireDate!=null)
                {
                    lblLicenseExpiresOn.Visible = true;
                    lblLicenseExpiresOnValue.Visible = true;
                    textNotForResell.Visible = true;
                    lblLicenseExpiresOnValue.Text = LicenseData.Instance.LicenseExpireDate.Value.ToLongDateString();
                }
                else
                {
                    lblLicenseExpiresOn.Visible = false;
                    lblLicenseExpiresOnValue.Visible = false;
                }
                lblTrialVersion.Visible = false;
            }
            else if (EditionInfo.IsTrialVersion() && EditionInfo.GetLicenseStatus() == LicenseStatus.Machine)
            {
                // A trial is shown only when the license status is Machine; the "licensed to"
                // caption becomes the e-mail caption, and the trial end date fills the expiry row.
                lblLicenseExpiresOn.Visible = true;
                lblLicenseExpiresOnValue.Visible = true;
                lblTrialVersion.Visible = true;
                lblLicensedTo.Text = Resources.strAboutEmailField;
                lblLicenseExpiresOnValue.Text = EditionInfo.GetTrialExpirationDate().ToLongDateString();
            }
            lblLicensedToValue.Text = LicenseData.Instance.UserEmail;
            int licencedModules;
            if (licensed)
            {
                textLicense.Text = LicenseData.Instance.ActivateKey;
                licencedModules = EditionInfo.GetLicensedModules();
            }
            else
            {
                lblLicenseKey.Text = string.Empty;
                // Unlicensed installs count modules from PlanStore instead of the license.
                licencedModules = PlanStore.GetAvailableModules();
            }
            // For example, 3 modules formats strLicenseModulesCount with 3; a count of 0 or less
            // leaves the designer's default text.
            if (licencedModules > 0)
            {
                textModulesValue.Text = string.Format(Resources.strLicenseModulesCount, licencedModules);
            }
            lblLicensedToValue.Visible = true;
            lblLicenseKey.Visible = licensed;
            textLicense.Visible = licensed;
            linkBuyProduct.Visible = !licensed;
            // In the shell-extension case, LicenseManager replaces the user and expiry set above,
            // and the trial label is hidden whatever edition branch ran.
            if (FeatureFlags.IsShellExtension())
            {
                lblLicensedToValue.Text = LicenseManager.GetLicenseUser(Resources.extensionId);
                lblTrialVersion.Visible = false;
                try
                {
                    var expirationDateIso8601 = LicenseManager.GetLicenseExpireDate();
                    lblLicenseExpiresOn.Visible = true;
                    lblLicenseExpiresOnValue.Visible = true;
                    lblLicenseExpiresOnValue.Text = expirationDateIso8601.ToLongDateString();
                }
                catch (Exception ex)
                {
                    // If the expiry date cannot be read, the error is logged and the license-key
                    // row is hidden, while the user name stays.
                    Log.ErrorWithException(Resources.strShellExtensionLicenseErrorWhileGetExpirationDate, ex);
                    lblLicenseKey.Visible = false;
                    textLicense.Visible = false;
                }
            }
        }

        private void LnkWebsiteLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkOpener.NavigateTo(EngineSettings.Website);
        }

        private void LnkLicenseAgreementLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The license page is a file in the application's start-up folder, opened by its
                // default handler; if the launch fails, the exception message is shown instead.
                System.Diagnostics.Process.Start(Application.StartupPath + "/License.htm");
            }
            catch (Exception exception)
            {
                MessageBox.Show(this, exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void LinkBuyProductClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkOpener.NavigateTo(EditionInfo.GetRegistrationUrl());
        }

        private void LinkActivationClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DialogResult = DialogResult.Retry;
        }
    }
}
