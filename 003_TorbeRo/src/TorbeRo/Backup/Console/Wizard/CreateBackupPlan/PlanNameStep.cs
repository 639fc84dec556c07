/*
 * Wizard page where the backup plan is named, with optional save-to-cloud and AWS Import/Export
 * choices and a read-only table of import job details. PlanName holds the typed name, trimmed.
 * OnEnter fills in a dated default when the box is empty. IsValid and SummaryText both read the
 * trimmed name. Two events, for a click on the status link and for toggling the import checkbox,
 * are exposed through add and remove methods rather than public events. Setters such as Status and
 * ShowLinkInStatus both call RecalculateStatusLinkArea, so the clickable part of the status stays
 * in line with its current text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Shared.Controls;
using TorbeRo.Wizard;

namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
    public class PlanNameStep : WizardStep
    {
        /// <summary>
        /// Starts true. When it is false, SavePlanInCloud reports false even if the hidden checkbox
        /// is still checked.
        /// </summary>
        private bool m_allowSavePlanInCloud = true;
        /// <summary>
        /// Passed to string.Format with DateTime.Now as argument 0 in OnEnter. PlanNameFormatString
        /// must be set before the page is first entered with an empty name.
        /// </summary>
        protected string m_planNameFormatString = Resources.strPlanName;
        /// <summary>
        /// Set only by the PlanName setter and compared, ignoring case, in MovedForward.
        /// </summary>
        private string m_originalPlanName;
        private bool m_allowAwsImportExport;
        private bool m_showLinkInStatus;

        /// <summary>
        /// Private delegates. Outside code subscribes through the Add and Remove methods below, and
        /// the handlers check for null before raising them.
        /// </summary>
        private EventHandler WarningLinkClicked;
        private EventHandler UseAmazonImportChanged;

        private System.ComponentModel.IContainer components;
        protected TextBox txtPlanName;
        protected Label lblPlanName;
        protected TableLayoutPanel tableImportJobDetails;
        protected Label lblJobID;
        protected Label lblStatus;
        protected Label lblCreateDate;
        protected Label lblJobIDValue;
        protected Label lblCreatedValue;
        protected NoteControl noteControlImportExport;
        protected LinkLabel lnkUseAwsImportExport;
        protected CheckBox chkUseAwsImportExport;
        protected LinkLabel lblStatusValue;
        protected CheckBox chkSavePlanInCloud;
        protected NoteControl noteSaveConfiguration;

        /// <summary>
        /// Subscribes a handler that is raised when the status text is clicked while it is shown as
        /// a link.
        /// </summary>
        public void AddWarningLinkClicked(EventHandler handler)
        {
            WarningLinkClicked += handler;
        }

        public void RemoveWarningLinkClicked(EventHandler handler)
        {
            WarningLinkClicked -= handler;
        }

        /// <summary>
        /// Subscribes a handler that is raised only when the user toggles the import checkbox, not
        /// when UseAwsImportExport is set from code.
        /// </summary>
        public void AddUseAmazonImportChanged(EventHandler handler)
        {
            UseAmazonImportChanged += handler;
        }

        public void RemoveUseAmazonImportChanged(EventHandler handler)
        {
            UseAmazonImportChanged -= handler;
        }

        public PlanNameStep()
        {
            InitializeComponent();
        }

        public string PlanNameFormatString
        {
            set { m_planNameFormatString = value; }
        }

        public virtual string PlanName
        {
            // Trimmed, so "  Daily " gives "Daily", and a name of only spaces gives an empty
            // string.
            get { return txtPlanName.Text.Trim(); }
            set
            {
                // Null or empty values are ignored, so this property cannot clear the box or reset
                // the remembered original name.
                if (String.IsNullOrEmpty(value))
                    return;

                txtPlanName.Text = value;
                m_originalPlanName = value;
            }
        }

        public bool AllowSavePlanInCloud
        {
            set
            {
                m_allowSavePlanInCloud = value;
                // The checkbox and its note are shown or hidden together with the flag.
                chkSavePlanInCloud.Visible = m_allowSavePlanInCloud;
                noteSaveConfiguration.Visible = m_allowSavePlanInCloud;
            }
        }

        public bool SavePlanInCloud
        {
            // Both must be true: the user's tick and the permission given through
            // AllowSavePlanInCloud.
            get { return chkSavePlanInCloud.Checked && m_allowSavePlanInCloud; }
            set { chkSavePlanInCloud.Checked = value; }
        }

        public override string SummaryText
        {
            get
            {
                string strRes =
                    string.Format(Resources.strBackupPlanName, PlanName);

                if (SavePlanInCloud)
                {
                    // The cloud line is added on a new line, indented by summaryText_Bullet, under
                    // the plan-name line.
                    strRes +=
                        Environment.NewLine + summaryText_Bullet + Resources.summaryText_SaveBackupPlanConfiguraionToTheCloud;
                }
                return strRes;
            }
        }

        public override bool IsValid
        {
            // Because PlanName trims, a name of only whitespace makes the page invalid.
            get { return !String.IsNullOrEmpty(PlanName); }
        }

        public string JobID
        {
            set { lblJobIDValue.Text = value; }
        }

        public DateTime CreatedDate
        {
            // DateTime.ToString() uses the current culture's format.
            set { lblCreatedValue.Text = value.ToString(); }
        }

        public string Status
        {
            set
            {
                lblStatusValue.Text = value;
                RecalculateStatusLinkArea();
            }
        }

        public bool AllowAwsImportExport
        {
            set
            {
                m_allowAwsImportExport = value;

                // When FeatureFlags.IsPremium() returns false, the import controls are hidden
                // whatever value was passed.
                if (!FeatureFlags.IsPremium())
                    m_allowAwsImportExport = false;

                chkUseAwsImportExport.Visible = m_allowAwsImportExport;
                lnkUseAwsImportExport.Visible = m_allowAwsImportExport;
                noteControlImportExport.Visible = m_allowAwsImportExport;

                // The checkbox is cleared only when the passed value is false; a hide caused only
                // by the premium check leaves its state as it was.
                if (!value)
                    UseAwsImportExport = false;
            }
        }

        public bool ShowImportJobStatus
        {
            set { tableImportJobDetails.Visible = value; }
        }

        public bool UseAwsImportExport
        {
            get { return chkUseAwsImportExport.Checked; }
            set
            {
                // Detached so that setting it from code neither raises UseAmazonImportChanged nor
                // marks the page changed.
                chkUseAwsImportExport.CheckedChanged -= chkUseAwsImportExport_CheckedChanged;
                chkUseAwsImportExport.Checked = value;
                chkUseAwsImportExport.CheckedChanged += chkUseAwsImportExport_CheckedChanged;
            }
        }

        public bool ShowLinkInStatus
        {
            set
            {
                m_showLinkInStatus = value;
                RecalculateStatusLinkArea();
            }
        }

        public override void MovedForward(CancelEventArgs e)
        {
            if (!string.IsNullOrEmpty(m_originalPlanName) && m_originalPlanName.Equals(this.PlanName, StringComparison.InvariantCultureIgnoreCase))
            {
                base.MovedForward(e);
                return;
            }

            base.MovedForward(e);
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // Only an empty box gets the default, so a name passed through PlanName or typed
            // earlier survives later visits to the page.
            if (string.IsNullOrEmpty(txtPlanName.Text))
            {
                txtPlanName.Text = string.Format(m_planNameFormatString, DateTime.Now);
            }

            // Puts focus in the name box so the user can type at once.
            txtPlanName.Select();
        }

        private void txtPlanName_TextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void chkUseAwsImportExport_CheckedChanged(object sender, EventArgs e)
        {
            // The subscribers are told before the wizard is notified through OnChanged.
            if (UseAmazonImportChanged != null)
                UseAmazonImportChanged(this, EventArgs.Empty);

            OnChanged();
        }

        private void lnkUseAwsImportExport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkOpener.Open(Licensing.LicenseInfo.AWS_IMPORT_EXPORT_DOCUMENTATION_URL);
        }

        private void lblStatusValue_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (WarningLinkClicked != null)
                WarningLinkClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// If link is visible, the whole Status text becomes the link
        /// If link is hidden, set the LinkArea to zero to hide it
        /// </summary>
        private void RecalculateStatusLinkArea()
        {
            // The length is taken from the text at this moment, so a status of 6 characters gives
            // LinkArea(0, 6).
            if (m_showLinkInStatus)
                lblStatusValue.LinkArea = new LinkArea(0, lblStatusValue.Text.Length);
            else
                lblStatusValue.LinkArea = new LinkArea(0, 0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Designer

        /// <summary>
        /// Only txtPlanName, chkUseAwsImportExport and the two link labels get handlers here.
        /// Toggling chkSavePlanInCloud does not raise OnChanged.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlanNameStep));
            this.txtPlanName = new System.Windows.Forms.TextBox();
            this.lblPlanName = new System.Windows.Forms.Label();
            this.tableImportJobDetails = new System.Windows.Forms.TableLayoutPanel();
            this.lblJobID = new System.Windows.Forms.Label();
            this.lblStatusValue = new System.Windows.Forms.LinkLabel();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblCreateDate = new System.Windows.Forms.Label();
            this.lblJobIDValue = new System.Windows.Forms.Label();
            this.lblCreatedValue = new System.Windows.Forms.Label();
            this.noteControlImportExport = new TorbeRo.Shared.Controls.NoteControl();
            this.lnkUseAwsImportExport = new System.Windows.Forms.LinkLabel();
            this.chkUseAwsImportExport = new System.Windows.Forms.CheckBox();
            this.chkSavePlanInCloud = new System.Windows.Forms.CheckBox();
            this.noteSaveConfiguration = new TorbeRo.Shared.Controls.NoteControl();
            this.tableImportJobDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtPlanName
            // 
            resources.ApplyResources(this.txtPlanName, "txtPlanName");
            this.txtPlanName.Name = "txtPlanName";
            this.txtPlanName.TextChanged += new System.EventHandler(this.txtPlanName_TextChanged);
            // 
            // lblPlanName
            // 
            resources.ApplyResources(this.lblPlanName, "lblPlanName");
            this.lblPlanName.Name = "lblPlanName";
            // 
            // tableImportJobDetails
            // 
            resources.ApplyResources(this.tableImportJobDetails, "tableImportJobDetails");
            this.tableImportJobDetails.Controls.Add(this.lblJobID, 0, 0);
            this.tableImportJobDetails.Controls.Add(this.lblStatusValue, 1, 2);
            this.tableImportJobDetails.Controls.Add(this.lblStatus, 0, 2);
            this.tableImportJobDetails.Controls.Add(this.lblCreateDate, 0, 1);
            this.tableImportJobDetails.Controls.Add(this.lblJobIDValue, 1, 0);
            this.tableImportJobDetails.Controls.Add(this.lblCreatedValue, 1, 1);
            this.tableImportJobDetails.Name = "tableImportJobDetails";
            // 
            // lblJobID
            // 
            resources.ApplyResources(this.lblJobID, "lblJobID");
            this.lblJobID.Name = "lblJobID";
            // 
            // lblStatusValue
            // 
            resources.ApplyResources(this.lblStatusValue, "lblStatusValue");
            this.lblStatusValue.Name = "lblStatusValue";
            this.lblStatusValue.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblStatusValue_LinkClicked);
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // lblCreateDate
            // 
            resources.ApplyResources(this.lblCreateDate, "lblCreateDate");
            this.lblCreateDate.Name = "lblCreateDate";
            // 
            // lblJobIDValue
            // 
            resources.ApplyResources(this.lblJobIDValue, "lblJobIDValue");
            this.lblJobIDValue.Name = "lblJobIDValue";
            // 
            // lblCreatedValue
            // 
            resources.ApplyResources(this.lblCreatedValue, "lblCreatedValue");
            this.lblCreatedValue.Name = "lblCreatedValue";
            // 
            // noteControlImportExport
            // 
            resources.ApplyResources(this.noteControlImportExport, "noteControlImportExport");
            this.noteControlImportExport.BackColor = System.Drawing.Color.Transparent;
            this.noteControlImportExport.Name = "noteControlImportExport";
            this.noteControlImportExport.TabStop = false;
            // 
            // lnkUseAwsImportExport
            // 
            resources.ApplyResources(this.lnkUseAwsImportExport, "lnkUseAwsImportExport");
            this.lnkUseAwsImportExport.Name = "lnkUseAwsImportExport";
            this.lnkUseAwsImportExport.TabStop = true;
            this.lnkUseAwsImportExport.UseCompatibleTextRendering = true;
            this.lnkUseAwsImportExport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkUseAwsImportExport_LinkClicked);
            // 
            // chkUseAwsImportExport
            // 
            resources.ApplyResources(this.chkUseAwsImportExport, "chkUseAwsImportExport");
            this.chkUseAwsImportExport.Name = "chkUseAwsImportExport";
            this.chkUseAwsImportExport.UseVisualStyleBackColor = true;
            this.chkUseAwsImportExport.CheckedChanged += new System.EventHandler(this.chkUseAwsImportExport_CheckedChanged);
            // 
            // chkSavePlanInCloud
            // 
            resources.ApplyResources(this.chkSavePlanInCloud, "chkSavePlanInCloud");
            this.chkSavePlanInCloud.Name = "chkSavePlanInCloud";
            this.chkSavePlanInCloud.UseVisualStyleBackColor = true;
            // 
            // noteSaveConfiguration
            // 
            resources.ApplyResources(this.noteSaveConfiguration, "noteSaveConfiguration");
            this.noteSaveConfiguration.BackColor = System.Drawing.Color.Transparent;
            this.noteSaveConfiguration.Name = "noteSaveConfiguration";
            this.noteSaveConfiguration.TabStop = false;
            // 
            // PlanNameStep
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkSavePlanInCloud);
            this.Controls.Add(this.tableImportJobDetails);
            this.Controls.Add(this.noteSaveConfiguration);
            this.Controls.Add(this.noteControlImportExport);
            this.Controls.Add(this.lnkUseAwsImportExport);
            this.Controls.Add(this.chkUseAwsImportExport);
            this.Controls.Add(this.txtPlanName);
            this.Controls.Add(this.lblPlanName);
            this.Name = "PlanNameStep";
            this.tableImportJobDetails.ResumeLayout(false);
            this.tableImportJobDetails.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>The indent of a summary line.</summary>
        private static readonly string summaryText_Bullet = Constants.SummaryPadding;
    }
}
