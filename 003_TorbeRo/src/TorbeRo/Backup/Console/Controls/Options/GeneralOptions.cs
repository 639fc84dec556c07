namespace TorbeRo.Backup.Console.Controls.Options
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Engine;

    using Engine.Options;

    using Client.Options;

    using Properties;

    /// <summary>
    /// Provides controls for general settings management
    /// </summary>
    public partial class GeneralOptions : BaseOptions
    {
        /// <summary>
        /// Shown in both password boxes when a password is already stored, so the stored value is
        /// never loaded into the form.
        /// </summary>
        private const string defaultMasterPassword = "***";

        /// <summary>
        /// Creates a new GeneralOptions object
        /// </summary>
        public GeneralOptions()
        {
            InitializeControls();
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
            get { return true; }
        }

        /// <summary>
        /// Initializes an option control
        /// </summary>
        public override void PreInit()
        {
            InitLanguages();

            // Without feature access the update check is hidden, and Validate also stores it as
            // off.
            chkCheckForNewVersion.Visible = FeatureFlags.HasAccess();

            switch (AppSettingsStore.Instance.ShowInTray)
            {
                case ShowInSystemTray.Never:
                    rdbNever.Checked = true;
                    break;
                case ShowInSystemTray.WhenMinimized:
                    rdbMinimized.Checked = true;
                    break;
                default:
                    rdbAlways.Checked = true;
                    break;
            }

            chkShowConfirmationMessage.Checked = AppSettingsStore.Instance.ShowConfirmationMessage;
            chkCheckForNewVersion.Checked = AppSettingsStore.Instance.CheckForNewVersion;

            if (showLanguage)
            {
                var lang = EngineSettings.Instance.Language;

                if (!string.IsNullOrEmpty(lang))
                {
                    // Find compares only Name through MatchesName, so the probe item needs no
                    // display name.
                    cmbLanguage.SelectedItem = ((List<LanguageComboboxItem>)cmbLanguage.DataSource).Find(new LanguageComboboxItem(lang).MatchesName);
                }
            }

            // Protection counts as on whenever any non-empty master password is stored.
            cbxProtect.Checked = !string.IsNullOrEmpty(AppSettingsStore.Instance.MasterPassword);
            if (cbxProtect.Checked)
            {
                // Both boxes get the same placeholder, so the match check in Validate passes when
                // the user leaves them untouched.
                txtMasterPassword.Text = defaultMasterPassword;
                txtConfirmPassword.Text = defaultMasterPassword;
            }
        }

        /// <summary>
        /// Saves data from an option control to a settings object.
        /// </summary>
        /// <returns>true if data is valid and saved</returns>
        public override bool Validate()
        {
            // Never wins over WhenMinimized, and anything else is saved as Always. This mirrors
            // the default branch in PreInit.
            AppSettingsStore.Instance.ShowInTray = rdbNever.Checked ? ShowInSystemTray.Never : (rdbMinimized.Checked ? ShowInSystemTray.WhenMinimized : ShowInSystemTray.Always);
            AppSettingsStore.Instance.ShowConfirmationMessage = chkShowConfirmationMessage.Checked;
            AppSettingsStore.Instance.CheckForNewVersion = chkCheckForNewVersion.Checked && FeatureFlags.HasAccess();

            // The new language takes effect only after a manual restart, as the message tells the
            // user.
            if (showLanguage && EngineSettings.Instance.Language != ((LanguageComboboxItem)cmbLanguage.SelectedItem).Name)
            {
                MessageBox.Show(FindForm(), Resources.strChangeLanguageRestartManually, FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                EngineSettings.Instance.Language = ((LanguageComboboxItem)cmbLanguage.SelectedItem).Name;
                EngineSettings.Save();
            }

            if (cbxProtect.Checked)
            {
                // A mismatch returns false before AppSettingsStore.Save is called.
                if (string.CompareOrdinal(txtMasterPassword.Text, txtConfirmPassword.Text) != 0)
                {
                    MessageBox.Show(this, Resources.strLoginPasswordNotMatchWithConfirmation, FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Placeholder text means the stored password was left as it is, so it is kept. Any
                // other text replaces it, encrypted with a fresh Guid string as the first
                // argument.
                if (string.CompareOrdinal(defaultMasterPassword, txtMasterPassword.Text) != 0)
                {
                    AppSettingsStore.Instance.MasterPassword = Settings.Encrypt(Guid.NewGuid().ToString(), txtMasterPassword.Text);
                }   
            }
            else
            {
                AppSettingsStore.Instance.MasterPassword = string.Empty;
            }

            AppSettingsStore.Save();

            return true;
        }

        /// <summary>
        /// Hides the system tray header
        /// </summary>
        public void ApplySettings()
        {
            // Only the tray radio buttons are hidden. Validate still writes ShowInTray from
            // whichever one PreInit checked.
            splitContainer.Panel1Collapsed = true;
        }

        /// <summary>
        /// Brings this page's tab to the front of its dialog: the product key belongs to the general
        /// settings.
        /// </summary>
        public void ShowProductKeyTab()
        {
            if (CustomTabControl != null && TabPage != null)
            {
                CustomTabControl.SelectedTab = TabPage;
            }
        }

        /// <summary>
        /// A product key stored for this machine (the licence key entered at registration) counts as
        /// valid only while the licence it was entered for is in force; no key, nothing to check.
        /// </summary>
        public bool ValidateProductKey()
        {
            return string.IsNullOrEmpty(LicenseData.Instance.ActivateKey) || EditionInfo.IsLicensed();
        }

        /// <summary>
        /// Set false through InitializeComponent before PreInit, so both the language selection and
        /// the language save are skipped.
        /// </summary>
        private bool showLanguage = true;

        /// <summary>
        /// Hides Language setting
        /// </summary>
        public void InitializeComponent()
        {
            showLanguage = false;
            lblLanguage.Visible = false;
            cmbLanguage.Visible = false;
        }
        
        private void InitLanguages()
        {
            var displayedLanguages = new List<LanguageComboboxItem>();
            displayedLanguages.Add(new LanguageComboboxItem(Resources.strLangEnglishWorldWide, EngineSettings.Languages.English));
            displayedLanguages.Add(new LanguageComboboxItem(Resources.strLangFrench, EngineSettings.Languages.French));
            displayedLanguages.Add(new LanguageComboboxItem(Resources.strLangRussian, EngineSettings.Languages.Russin));
            displayedLanguages.Add(new LanguageComboboxItem(Resources.strLangGerman, EngineSettings.Languages.German));
            displayedLanguages.Add(new LanguageComboboxItem(Resources.strLangSpanish, EngineSettings.Languages.Spanish));
            displayedLanguages.Add(new LanguageComboboxItem(Resources.strLangDutch, EngineSettings.Languages.Dutch));
            displayedLanguages.Add(new LanguageComboboxItem(Resources.strLangItalian, EngineSettings.Languages.Italian));
            displayedLanguages.Add(new LanguageComboboxItem(Resources.strLangPortugeseBrazilian, EngineSettings.Languages.Portugese_brasilian));
            displayedLanguages.Add(new LanguageComboboxItem(Resources.strLangJapanese, EngineSettings.Languages.Japanese));
            displayedLanguages.Add(new LanguageComboboxItem(Resources.strLangKorean, EngineSettings.Languages.Korean));
            displayedLanguages.Add(new LanguageComboboxItem(Resources.strLangChineseSimplified, EngineSettings.Languages.ChineseSimplified));

            cmbLanguage.DataSource = displayedLanguages;
            // Binds by property name, so renaming DisplayName breaks the list text.
            cmbLanguage.DisplayMember = "DisplayName";
            // This selection is used when no language is stored; PreInit replaces it when one is.
            cmbLanguage.SelectedItem = displayedLanguages.Find(new LanguageComboboxItem(EngineSettings.Languages.English).MatchesName);
        }

        private void CbxProtectOnCheckedChanged(object sender, EventArgs e)
        {
            // Runs only when Checked changes.
            lblMasterPassword.Enabled = lblConfirmPassword.Enabled = txtMasterPassword.Enabled = txtConfirmPassword.Enabled = cbxProtect.Checked;
        }
    }
}
