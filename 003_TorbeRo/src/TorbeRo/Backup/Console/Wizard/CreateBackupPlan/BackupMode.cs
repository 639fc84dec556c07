/*
 * A wizard step where the user picks how a backup plan stores files: advanced mode, simple mode,
 * or simple mode under a custom path, plus block-level differential and VSS options. The host sets
 * IsCloudBackup and then SelectedConnection. The connection setter reads the cloud flag to decide
 * whether the differential checkbox shows, rebuilds the pros and cons labels, refreshes enablement
 * and lays out the custom-path row. Setting IsCloudBackup afterwards updates only the VSS
 * controls.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Cloud;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Console.Properties;
using ProductResources = TorbeRo.Backup.Product.Resources;
using System.Collections.Generic;
using System.Text;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;

namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
	public class BackupMode : WizardStep
    {
        /// <summary>
        /// True only when the connection supports advanced differential and the block-level setting
        /// is on; gates the differential checkbox and the block-level notes.
        /// </summary>
        private bool m_showDifferential = false;
        private bool m_isCloudBackup = false;
        private BaseConnection m_selectedConnection;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        protected RadioButton rdbAdvancedMode;
        protected RadioButton rdbSimpleMode;
        private ToolTip toolTip;
        protected CheckBox chkUseDifferential;
        protected CheckBox chkUseVSS;
        protected TorbeRo.Shared.Controls.NoteControl noteForceUsingVSS;
        protected PictureBox pictureBox2;
        protected Label lblSimpleModePlus;
        protected PictureBox pictureBox3;
        protected Label lblSimpleModeMinus;
        protected Label lblAdvancedModePlus;
        protected Label lblAdvancedModeMinus;
        protected RadioButton rdbCustomPath;
        protected PictureBox picturePlus;
        protected PictureBox pictureBox1;
        protected Label lblCustomPrefix;
        protected TextBox textCustomPath;
        protected Button btnBrowse;
        protected Label lblCustomMode;

        /// <summary>
        /// Custom path counts as simple mode. Setting true selects plain simple mode, dropping a
        /// custom-path choice; HandleModeChanged is called directly because CheckedChanged does not
        /// fire if the button was already checked.
        /// </summary>
        public bool IsSimpleMode
        {
            get { return rdbSimpleMode.Checked || rdbCustomPath.Checked; }
            set
            {
                if (value)
                {
                    rdbSimpleMode.Checked = true;
                }
                else
                {
                    rdbAdvancedMode.Checked = true;
                }

                HandleModeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Null unless the custom-path button is checked. The setter always stores the text but
        /// switches to custom path only from simple or custom mode with a non-null value; in
        /// advanced mode the getter still yields null, so set IsSimpleMode first.
        /// </summary>
        public string CustomPath
        {
            get { return rdbCustomPath.Checked ? textCustomPath.Text : null; }
            set
            {
                textCustomPath.Text = value;
                if (IsSimpleMode && value != null)
                {
                    rdbCustomPath.Checked = true;
                    HandleModeChanged(this, EventArgs.Empty);
                }
            }
        }
        
        public bool UseDifferential
        {
            get { return chkUseDifferential.Checked; }
            set { chkUseDifferential.Checked = value; }
        }
        
        public BaseConnection SelectedConnection
        {
            get { return m_selectedConnection; }
            set
            {
                // A null assignment is ignored and the previous connection stays.
                if(value == null)
                    return;
                m_selectedConnection = value;
                m_showDifferential = value.IsSupportAdvancedDifferential;

                // The app setting can hide block-level backup even when the connection supports
                // it.
                if (!AppSettingsStore.GetInstance().ShowBlockLevelBackup)
                {
                    m_showDifferential = false;
                }

                chkUseDifferential.Visible = m_showDifferential && !m_isCloudBackup;

                UpdateNotes();
                HandleModeChanged(this, EventArgs.Empty);

                // The row spans from lblCustomMode.Left to six pixels short of its right edge, and
                // the bucket prefix gets at most half. For Left 20 and Right 426 the span is 400
                // and the cap 200; a prefix measuring 250 gets width 200 and reformatted text, and
                // the box starts at 20 + 200 + 3 = 223 and, with a 75-pixel button, is 420 - 223 -
                // 75 = 122 wide.
                int startPos = lblCustomMode.Left;
                int finishPos = lblCustomMode.Right - 6;
                int bucketNameWidth = (finishPos - startPos) / 2;
                string bucketName = value.GetBaseFolderPath();
                int realWidth = PathFormatter.MeasureDisplayStringWidth(bucketName, lblCustomPrefix);
                if (realWidth > bucketNameWidth)
                {
                    lblCustomPrefix.Width = bucketNameWidth;
                    lblCustomPrefix.Text = PathFormatter.FormatString(bucketName, lblCustomPrefix, StatusKind.Value3);
                }
                else
                {
                    lblCustomPrefix.Width = realWidth;
                    lblCustomPrefix.Text = bucketName;
                }
                textCustomPath.Left = startPos + lblCustomPrefix.Width + 3;
                textCustomPath.Width = finishPos - textCustomPath.Left - btnBrowse.Width;
            }
        }

        /// <summary>
        /// Write-only; hides the VSS controls for cloud backups, but leaves the differential
        /// checkbox and notes alone, since only the SelectedConnection setter refreshes those.
        /// </summary>
        public bool IsCloudBackup
        {
            set
            {
                m_isCloudBackup = value;
                chkUseVSS.Visible = ProductResources.AllowVSS && !m_isCloudBackup;
                noteForceUsingVSS.Visible = ProductResources.AllowVSS && !m_isCloudBackup;
            }
        }

        public bool ForceUseVss
        {
            get { return chkUseVSS.Checked; }
            set { chkUseVSS.Checked = value; }
        }

        /// <summary>
        /// One mode line, then a tab-indented line per checked option; any mode other than advanced
        /// or simple reads as custom. Checked states count even when the checkboxes are hidden.
        /// </summary>
        public override string SummaryText
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(Resources.strBackupMode);
                if (rdbAdvancedMode.Checked)
                    sb.AppendLine(Resources.strAdvanced);
                else if(rdbSimpleMode.Checked)
                    sb.AppendLine(Resources.strSimple);
                else
                    sb.AppendLine(Resources.strCustom);
                if (UseDifferential)
                {
                    sb.Append(Consts.TAB);
                    sb.AppendLine(Resources.strUseDifferential);
                }
                if (ForceUseVss)
                {
                    sb.Append(Consts.TAB);
                    sb.AppendLine(Resources.strAlwaysUseVSS);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// The designer checks the advanced button, so a new page starts in advanced mode; product
        /// defaults then fill the option checkboxes.
        /// </summary>
        public BackupMode()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            chkUseDifferential.Checked = ProductResources.DefaultUseBlockLevel;
            chkUseVSS.Visible = ProductResources.AllowVSS;
            noteForceUsingVSS.Visible = ProductResources.AllowVSS;
            chkUseVSS.Checked = ProductResources.DefaultUseVSS;
        }

        /// <summary>
        /// Fills both modes' plus and minus labels from the connection type and the two flags,
        /// joined with Consts.RN. Advanced mode lists block-level backup as an advantage; the lists
        /// are then recreated for simple mode, where it is a disadvantage with an S3 variant. With
        /// no connection, the type checks fall through to the generic texts.
        /// </summary>
        private void UpdateNotes()
        {
            List<string> advantages = new List<string>();
            List<string> disadvantages = new List<string>();

            advantages.Add(Resources.strBackupWizardAdvantageEncryption);
            advantages.Add(Resources.strBackupWizardAdvantageVersions);
            if (m_showDifferential && !m_isCloudBackup)
            {
                advantages.Add(Resources.strBackupWizardAdvantageBlockLevelBackup);
            }
            if (m_isCloudBackup)
            {
                disadvantages.Add(Resources.strBackupWizardDisadvantageComplicateFileStructure);
            }
            else if (SelectedConnection is FileSystemConnection)
                disadvantages.Add(Resources.strBackupWizardDisadvantageEasyAccessFilesystem);
            else
                disadvantages.Add(Resources.strBackupWizardDisadvantageEasyAccess);
            lblAdvancedModePlus.Text = string.Join(Consts.RN, advantages.ToArray());
            lblAdvancedModeMinus.Text = string.Join(Consts.RN, disadvantages.ToArray());

            advantages = new List<string>();
            disadvantages = new List<string>();

            if (m_isCloudBackup)
            {
                advantages.Add(Resources.strBackupWizardAdvantageSimplifiedFileStructure);
            }
            else if (SelectedConnection is FileSystemConnection)
                advantages.Add(Resources.strBackupWizardAdvantageEasyAccessFilesystem);
            else if (SelectedConnection is S3Connection)
                advantages.Add(Resources.strBackupWizardAdvantageEasyAccessS3);
            else
                advantages.Add(Resources.strBackupWizardAdvantageEasyAccess);

            if (SelectedConnection is S3Connection)
            {
                disadvantages.Add(Resources.strBackupWizardDisadvantageEncryptionS3);
            }
            else
            {
                disadvantages.Add(Resources.strBackupWizardDisadvantageEncryption);
            }
            disadvantages.Add(Resources.strBackupWizardDisadvantageVersions);
            if (m_showDifferential && !m_isCloudBackup)
            {
                if (SelectedConnection is S3Connection)
                {
                    disadvantages.Add(Resources.strBackupWizardDisadvantageBlockLevelBackup5GbLimit);
                }
                else
                {
                    disadvantages.Add(Resources.strBackupWizardDisadvantageBlockLevelBackup);
                }
            }
            lblSimpleModePlus.Text = string.Join(Consts.RN, advantages.ToArray());
            lblSimpleModeMinus.Text = string.Join(Consts.RN, disadvantages.ToArray());
        }

        private void pic1_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Wired to all three radio buttons and called by the setters. A switch raises
        /// CheckedChanged on both the unchecked and the checked button, so this runs twice with the
        /// same result.
        /// </summary>
        protected void HandleModeChanged(object sender, EventArgs e)
        {
            // S3 keeps the checkbox enabled in every mode with a caption matching the mode;
            // otherwise it is enabled only in advanced mode, and left untouched when differential
            // is not shown.
            if (SelectedConnection is S3Connection)
            {
                chkUseDifferential.Enabled = true;
                chkUseDifferential.Text = rdbSimpleMode.Checked || rdbCustomPath.Checked ? Resources.strCheckBoxUseBlocklevelBackupSimple : Resources.strCheckBoxUseBlocklevelBackupAdvanced;
            }
            else if (m_showDifferential)
            {
                chkUseDifferential.Enabled = rdbAdvancedMode.Checked;
            }

            lblCustomPrefix.Enabled = rdbCustomPath.Checked;
            textCustomPath.Enabled = rdbCustomPath.Checked;
            btnBrowse.Enabled = rdbCustomPath.Checked;
        }

        /// <summary>
        /// Browses folders in the connection's bucket from the trimmed current text. Without
        /// SelectedConnection the null dereference lands in the catch and is shown as an error.
        /// </summary>
        protected virtual void BrowseCustomPath(object sender, EventArgs e)
        {
            try
            {
                BrowseFolder dlg = new BrowseFolder();
                var server = m_selectedConnection.GetServer();
                var bucket = m_selectedConnection.GetBucket(m_selectedConnection.Bucket);
                dlg.SetCloudInstance(server, bucket, textCustomPath.Text.Trim());
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The dialog path begins with the bucket name and a separator, which are cut:
                    // for bucket data and path data/photos/raw, five characters go and photos/raw
                    // remains.
                    textCustomPath.Text = dlg.SelectedPath.Remove(0, m_selectedConnection.Bucket.Length + 1);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and shown; the text box keeps its previous value.
                Log.ErrorWithException(GetType().Name, ex);
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupMode));
            this.rdbAdvancedMode = new System.Windows.Forms.RadioButton();
            this.rdbSimpleMode = new System.Windows.Forms.RadioButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.chkUseDifferential = new System.Windows.Forms.CheckBox();
            this.chkUseVSS = new System.Windows.Forms.CheckBox();
            this.noteForceUsingVSS = new TorbeRo.Shared.Controls.NoteControl();
            this.picturePlus = new System.Windows.Forms.PictureBox();
            this.lblAdvancedModePlus = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblAdvancedModeMinus = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblSimpleModePlus = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.lblSimpleModeMinus = new System.Windows.Forms.Label();
            this.rdbCustomPath = new System.Windows.Forms.RadioButton();
            this.lblCustomPrefix = new System.Windows.Forms.Label();
            this.textCustomPath = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblCustomMode = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picturePlus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // rdbAdvancedMode
            // 
            resources.ApplyResources(this.rdbAdvancedMode, "rdbAdvancedMode");
            this.rdbAdvancedMode.Checked = true;
            this.rdbAdvancedMode.Name = "rdbAdvancedMode";
            this.rdbAdvancedMode.TabStop = true;
            this.rdbAdvancedMode.UseVisualStyleBackColor = true;
            this.rdbAdvancedMode.CheckedChanged += new System.EventHandler(this.HandleModeChanged);
            // 
            // rdbSimpleMode
            // 
            resources.ApplyResources(this.rdbSimpleMode, "rdbSimpleMode");
            this.rdbSimpleMode.Name = "rdbSimpleMode";
            this.rdbSimpleMode.TabStop = true;
            this.rdbSimpleMode.UseVisualStyleBackColor = true;
            this.rdbSimpleMode.CheckedChanged += new System.EventHandler(this.HandleModeChanged);
            // 
            // toolTip
            // 
            this.toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip.ToolTipTitle = "Help";
            this.toolTip.UseAnimation = false;
            // 
            // chkUseDifferential
            // 
            resources.ApplyResources(this.chkUseDifferential, "chkUseDifferential");
            this.chkUseDifferential.Name = "chkUseDifferential";
            this.chkUseDifferential.UseVisualStyleBackColor = true;
            // 
            // chkUseVSS
            // 
            resources.ApplyResources(this.chkUseVSS, "chkUseVSS");
            this.chkUseVSS.Name = "chkUseVSS";
            this.chkUseVSS.UseVisualStyleBackColor = true;
            // 
            // noteForceUsingVSS
            // 
            resources.ApplyResources(this.noteForceUsingVSS, "noteForceUsingVSS");
            this.noteForceUsingVSS.BackColor = System.Drawing.Color.Transparent;
            this.noteForceUsingVSS.Name = "noteForceUsingVSS";
            this.noteForceUsingVSS.TabStop = false;
            // 
            // picturePlus
            // 
            this.picturePlus.Image = TorbeRo.Backup.Console.Properties.Resources.plus_s;
            resources.ApplyResources(this.picturePlus, "picturePlus");
            this.picturePlus.Name = "picturePlus";
            this.picturePlus.TabStop = false;
            // 
            // lblAdvancedModePlus
            // 
            resources.ApplyResources(this.lblAdvancedModePlus, "lblAdvancedModePlus");
            this.lblAdvancedModePlus.Name = "lblAdvancedModePlus";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = TorbeRo.Backup.Console.Properties.Resources.minus_s;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // lblAdvancedModeMinus
            // 
            resources.ApplyResources(this.lblAdvancedModeMinus, "lblAdvancedModeMinus");
            this.lblAdvancedModeMinus.Name = "lblAdvancedModeMinus";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = TorbeRo.Backup.Console.Properties.Resources.plus_s;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // lblSimpleModePlus
            // 
            resources.ApplyResources(this.lblSimpleModePlus, "lblSimpleModePlus");
            this.lblSimpleModePlus.Name = "lblSimpleModePlus";
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = TorbeRo.Backup.Console.Properties.Resources.minus_s;
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // lblSimpleModeMinus
            // 
            resources.ApplyResources(this.lblSimpleModeMinus, "lblSimpleModeMinus");
            this.lblSimpleModeMinus.Name = "lblSimpleModeMinus";
            // 
            // rdbCustomPath
            // 
            resources.ApplyResources(this.rdbCustomPath, "rdbCustomPath");
            this.rdbCustomPath.Name = "rdbCustomPath";
            this.rdbCustomPath.TabStop = true;
            this.rdbCustomPath.UseVisualStyleBackColor = true;
            this.rdbCustomPath.CheckedChanged += new System.EventHandler(this.HandleModeChanged);
            // 
            // lblCustomPrefix
            // 
            resources.ApplyResources(this.lblCustomPrefix, "lblCustomPrefix");
            this.lblCustomPrefix.Name = "lblCustomPrefix";
            // 
            // textCustomPath
            // 
            resources.ApplyResources(this.textCustomPath, "textCustomPath");
            this.textCustomPath.Name = "textCustomPath";
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.BrowseCustomPath);
            // 
            // lblCustomMode
            // 
            resources.ApplyResources(this.lblCustomMode, "lblCustomMode");
            this.lblCustomMode.Name = "lblCustomMode";
            // 
            // BackupMode
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblCustomMode);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.textCustomPath);
            this.Controls.Add(this.lblCustomPrefix);
            this.Controls.Add(this.lblSimpleModeMinus);
            this.Controls.Add(this.lblAdvancedModeMinus);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblSimpleModePlus);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.lblAdvancedModePlus);
            this.Controls.Add(this.picturePlus);
            this.Controls.Add(this.noteForceUsingVSS);
            this.Controls.Add(this.chkUseVSS);
            this.Controls.Add(this.chkUseDifferential);
            this.Controls.Add(this.rdbCustomPath);
            this.Controls.Add(this.rdbSimpleMode);
            this.Controls.Add(this.rdbAdvancedMode);
            this.Name = "BackupMode";
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pic1_MouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.picturePlus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
