using System;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;

namespace TorbeRo.Backup.Console.Wizard.Restore
{
    [Obfuscation]
    public class SmartRestoreStep : WizardStep
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.LinkLabel lnkAwsGlacier;
        private System.Windows.Forms.Label lblNote;
        private System.Windows.Forms.Label lblNote1;
        private System.Windows.Forms.Label lblNote2;
        private System.Windows.Forms.Label lblNote3;

        private System.Windows.Forms.RadioButton rdbSpecifyPeakRetrievalRate;
        private System.Windows.Forms.LinkLabel lnkUsePeakRetrievalRate;
        private System.Windows.Forms.NumericUpDown numPeakRR;
        private System.Windows.Forms.Label lblMBHr;

        private System.Windows.Forms.Label lblEstimatedRetrievalCost;
        private System.Windows.Forms.Label lblEstimatedRetrievalCostValue;
        
        private System.Windows.Forms.RadioButton rdbDoNotLimit;
        private System.Windows.Forms.Label lblNotRecommended;

        private System.Windows.Forms.Label labelNote3;
        private System.Windows.Forms.Label lblRetrieavalRateMax;
        private System.Windows.Forms.Label lblMaxFileSize;

        private System.Windows.Forms.RadioButton rdbSkipGlacierFiles;
        private System.Windows.Forms.Label lblSkipGlacierFilesDescription;

        private bool m_skipGlacierFilesRadiobuttonVisisble;

        /// <summary>
        /// Gets or sets value indicating whether restore job should be limited to PeakRetrievlRate.
        /// </summary>
        public bool LimitRestore
        {
            get
            {
                return rdbSpecifyPeakRetrievalRate.Checked || SkipGlacierFiles;
            }

            set
            {
                if (value)
                    rdbSpecifyPeakRetrievalRate.Checked = true;
                else
                    rdbDoNotLimit.Checked = true;
            }
        }

        /// <summary>
        /// Limit of data that can be restored from S3 Glacier in one hour. 
        /// </summary>
        public long PeakRetrievalRate
        {
            get
            {
                if (SkipGlacierFiles)
                    return 0;
                return checked((long)this.numPeakRR.Value * 1024 * 1024);
            }

            set
            {
                long peakValue = value;
                peakValue = peakValue / 1024 / 1024;
                if (peakValue > this.numPeakRR.Maximum)
                    return;
                if (peakValue < this.numPeakRR.Minimum)
                    return;
                this.numPeakRR.Value = peakValue;
            }
        }
        
        /// <summary>
        /// Gets or sets whether "Skip Glacier files" radiobutton is visible.
        /// </summary>
        public bool SkipGlacierFilesRadiobuttonVisisble
        {
            get
            {
                return m_skipGlacierFilesRadiobuttonVisisble;
            }

            set
            {
                m_skipGlacierFilesRadiobuttonVisisble = value;
                this.rdbSkipGlacierFiles.Visible = value;
                this.lblSkipGlacierFilesDescription.Visible = value;
                if (!m_skipGlacierFilesRadiobuttonVisisble && this.rdbSkipGlacierFiles.Checked)
                    this.rdbSpecifyPeakRetrievalRate.Checked = true;
            }
        }
        
        /// <summary>
        /// Gets or sets whether user wants to skip Glacier files.
        /// </summary>
        public bool SkipGlacierFiles
        {
            get
            {
                if (!m_skipGlacierFilesRadiobuttonVisisble)
                    return false;

                return this.rdbSkipGlacierFiles.Checked;
            }

            set
            {
                if (m_skipGlacierFilesRadiobuttonVisisble)
                    this.rdbSkipGlacierFiles.Checked = value;
            }
        }
        
        public override string SummaryText
        {
            get
            {
                string result = Resources.strGlacierSmartRestoreOptions + Environment.NewLine;
                if (rdbSpecifyPeakRetrievalRate.Checked)
                    result += string.Format("\t{0} {1} {2}", lnkUsePeakRetrievalRate.Text, numPeakRR.Value, lblMBHr.Text);
                else if (SkipGlacierFiles)
                    result += "\t" + rdbSkipGlacierFiles.Text.Replace("&", string.Empty);
                else
                    result += "\t" + rdbDoNotLimit.Text.Replace("&", string.Empty);
                return result;
            }
        }

        readonly System.Collections.Generic.List<char> m_allowedCharacters = new System.Collections.Generic.List<char> { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
        private string m_prevPeakText = string.Empty;
        bool m_invalidSymbol = false;

        public SmartRestoreStep()
        {
            InitializeComponent();
            this.numPeakRR.Maximum = 2199023255551;
            this.numPeakRR.TextChanged += new EventHandler( numPeakRR_TextChanged );
            numPeakRR_ValueChanged( this, EventArgs.Empty );
        }

        private void rdbDoNotLimit_CheckedChanged(object sender, EventArgs e)
        {
            this.numPeakRR.Enabled = rdbSpecifyPeakRetrievalRate.Checked;
        }
        
        void numPeakRR_ValueChanged( object sender, EventArgs e ) {
            this.lblEstimatedRetrievalCostValue.Text = string.Format(Resources.strDollarsPerMonth, GlacierCostCalculator.GetMonthlyRetrievalFee((double)numPeakRR.Value));
            if (numPeakRR.Value < numPeakRR.Maximum)
                this.lblMaxFileSize.Text = SizeFormatter.FormatSize((long)(numPeakRR.Value * 1024 * 1024 * 4) );
        }

        void numPeakRR_TextChanged( object sender, EventArgs e ) {
            char[] allowedCharacters = this.numPeakRR.Text.ToCharArray();
            foreach (char chr in allowedCharacters)
            {
                if (!this.m_allowedCharacters.Contains(chr))
                {
                    this.numPeakRR.Text = m_prevPeakText;
                    return;
                }
            }

            this.m_prevPeakText = this.numPeakRR.Text;

            numPeakRR_ValueChanged( this, EventArgs.Empty );
        }

        void numPeakRR_KeyPress( object sender, KeyPressEventArgs e ) {
            if( m_invalidSymbol ) {
                e.Handled = true;
                return;
            }

            if (e.KeyChar == 8) //BackSpace
                return;

            if (e.KeyChar == '.')
                return;

            if (e.KeyChar == 3) //Copy
                return;

            if (e.KeyChar == 22) //Paste
                return;

            if (e.KeyChar == 24) //Cut
                return;

            foreach (var chr in m_allowedCharacters)
            {
                if (e.KeyChar == chr)
                    return;
            }

            e.Handled = true;
        }

        void numPeakRR_KeyDown( object sender, KeyEventArgs e ) {
            this.m_invalidSymbol = false;

            if ((e.KeyCode == Keys.V && e.Control) || (e.KeyCode == Keys.Insert && e.Shift)) {
                string clBoard = Clipboard.GetText();
                char[] allowedCharacters = clBoard.ToCharArray();
                foreach( char chr in allowedCharacters ) {
                    if( !this.m_allowedCharacters.Contains( chr ) ) {
                        this.m_invalidSymbol = true;
                        e.Handled = true;
                        break;
                    }
                }
            }
        
        }

        private void rdbSpecifyPeakRetrievalRate_CheckedChanged(object sender, EventArgs e)
        {
            this.lnkUsePeakRetrievalRate.Enabled
                = this.numPeakRR.Enabled
                = this.lblMBHr.Enabled
                = this.lblEstimatedRetrievalCost.Enabled
                = this.lblEstimatedRetrievalCostValue.Enabled
                = this.labelNote3.Enabled
                = this.lblRetrieavalRateMax.Enabled
                = this.lblMaxFileSize.Enabled
                = this.rdbSpecifyPeakRetrievalRate.Checked;
        }

        private void lnkAwsGlacier_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkOpener.Open("http://aws.amazon.com/glacier/");
        }

        private void lnkUsePeakRetrievalRate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkOpener.Open("http://aws.amazon.com/glacier/faqs/#How_much_data_can_I_retrieve_for_free");
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmartRestoreStep));
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lnkAwsGlacier = new System.Windows.Forms.LinkLabel();
            this.lblNote = new System.Windows.Forms.Label();
            this.lblNote1 = new System.Windows.Forms.Label();
            this.lblNote2 = new System.Windows.Forms.Label();
            this.lblNote3 = new System.Windows.Forms.Label();
            this.rdbSpecifyPeakRetrievalRate = new System.Windows.Forms.RadioButton();
            this.lnkUsePeakRetrievalRate = new System.Windows.Forms.LinkLabel();
            this.numPeakRR = new System.Windows.Forms.NumericUpDown();
            this.lblMBHr = new System.Windows.Forms.Label();
            this.lblEstimatedRetrievalCost = new System.Windows.Forms.Label();
            this.lblEstimatedRetrievalCostValue = new System.Windows.Forms.Label();
            this.labelNote3 = new System.Windows.Forms.Label();
            this.lblRetrieavalRateMax = new System.Windows.Forms.Label();
            this.lblMaxFileSize = new System.Windows.Forms.Label();
            this.rdbDoNotLimit = new System.Windows.Forms.RadioButton();
            this.lblNotRecommended = new System.Windows.Forms.Label();
            this.rdbSkipGlacierFiles = new System.Windows.Forms.RadioButton();
            this.lblSkipGlacierFilesDescription = new System.Windows.Forms.Label();
            this.flowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPeakRR)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Controls.Add(this.lblDescription);
            this.flowLayoutPanel.Controls.Add(this.lnkAwsGlacier);
            this.flowLayoutPanel.Controls.Add(this.lblNote);
            this.flowLayoutPanel.Controls.Add(this.lblNote1);
            this.flowLayoutPanel.Controls.Add(this.lblNote2);
            this.flowLayoutPanel.Controls.Add(this.lblNote3);
            this.flowLayoutPanel.Controls.Add(this.rdbSkipGlacierFiles);
            this.flowLayoutPanel.Controls.Add(this.lblSkipGlacierFilesDescription);
            this.flowLayoutPanel.Controls.Add(this.rdbSpecifyPeakRetrievalRate);
            this.flowLayoutPanel.Controls.Add(this.lnkUsePeakRetrievalRate);
            this.flowLayoutPanel.Controls.Add(this.numPeakRR);
            this.flowLayoutPanel.Controls.Add(this.lblMBHr);
            this.flowLayoutPanel.Controls.Add(this.lblEstimatedRetrievalCost);
            this.flowLayoutPanel.Controls.Add(this.lblEstimatedRetrievalCostValue);
            this.flowLayoutPanel.Controls.Add(this.labelNote3);
            this.flowLayoutPanel.Controls.Add(this.lblRetrieavalRateMax);
            this.flowLayoutPanel.Controls.Add(this.lblMaxFileSize);
            this.flowLayoutPanel.Controls.Add(this.rdbDoNotLimit);
            this.flowLayoutPanel.Controls.Add(this.lblNotRecommended);
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.flowLayoutPanel.SetFlowBreak(this.lblDescription, true);
            this.lblDescription.Name = "lblDescription";
            // 
            // lnkAwsGlacier
            // 
            resources.ApplyResources(this.lnkAwsGlacier, "lnkAwsGlacier");
            this.flowLayoutPanel.SetFlowBreak(this.lnkAwsGlacier, true);
            this.lnkAwsGlacier.Name = "lnkAwsGlacier";
            this.lnkAwsGlacier.TabStop = true;
            this.lnkAwsGlacier.UseCompatibleTextRendering = true;
            this.lnkAwsGlacier.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAwsGlacier_LinkClicked);
            // 
            // lblNote
            // 
            resources.ApplyResources(this.lblNote, "lblNote");
            this.lblNote.Name = "lblNote";
            // 
            // lblNote1
            // 
            resources.ApplyResources(this.lblNote1, "lblNote1");
            this.lblNote1.Name = "lblNote1";
            // 
            // lblNote2
            // 
            resources.ApplyResources(this.lblNote2, "lblNote2");
            this.lblNote2.Name = "lblNote2";
            // 
            // lblNote3
            // 
            resources.ApplyResources(this.lblNote3, "lblNote3");
            this.flowLayoutPanel.SetFlowBreak(this.lblNote3, true);
            this.lblNote3.Name = "lblNote3";
            // 
            // rdbSpecifyPeakRetrievalRate
            // 
            resources.ApplyResources(this.rdbSpecifyPeakRetrievalRate, "rdbSpecifyPeakRetrievalRate");
            this.rdbSpecifyPeakRetrievalRate.Checked = true;
            this.flowLayoutPanel.SetFlowBreak(this.rdbSpecifyPeakRetrievalRate, true);
            this.rdbSpecifyPeakRetrievalRate.Name = "rdbSpecifyPeakRetrievalRate";
            this.rdbSpecifyPeakRetrievalRate.TabStop = true;
            this.rdbSpecifyPeakRetrievalRate.UseVisualStyleBackColor = true;
            this.rdbSpecifyPeakRetrievalRate.CheckedChanged += new System.EventHandler(this.rdbSpecifyPeakRetrievalRate_CheckedChanged);
            // 
            // lnkUsePeakRetrievalRate
            // 
            resources.ApplyResources(this.lnkUsePeakRetrievalRate, "lnkUsePeakRetrievalRate");
            this.lnkUsePeakRetrievalRate.Name = "lnkUsePeakRetrievalRate";
            this.lnkUsePeakRetrievalRate.TabStop = true;
            this.lnkUsePeakRetrievalRate.UseCompatibleTextRendering = true;
            this.lnkUsePeakRetrievalRate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkUsePeakRetrievalRate_LinkClicked);
            // 
            // numPeakRR
            // 
            resources.ApplyResources(this.numPeakRR, "numPeakRR");
            this.numPeakRR.Maximum = new decimal(new int[] {
            1048576,
            0,
            0,
            0});
            this.numPeakRR.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numPeakRR.Name = "numPeakRR";
            this.numPeakRR.Value = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.numPeakRR.ValueChanged += new System.EventHandler(this.numPeakRR_ValueChanged);
            this.numPeakRR.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numPeakRR_KeyDown);
            this.numPeakRR.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numPeakRR_KeyPress);
            // 
            // lblMBHr
            // 
            resources.ApplyResources(this.lblMBHr, "lblMBHr");
            this.flowLayoutPanel.SetFlowBreak(this.lblMBHr, true);
            this.lblMBHr.Name = "lblMBHr";
            // 
            // lblEstimatedRetrievalCost
            // 
            resources.ApplyResources(this.lblEstimatedRetrievalCost, "lblEstimatedRetrievalCost");
            this.lblEstimatedRetrievalCost.Name = "lblEstimatedRetrievalCost";
            // 
            // lblEstimatedRetrievalCostValue
            // 
            resources.ApplyResources(this.lblEstimatedRetrievalCostValue, "lblEstimatedRetrievalCostValue");
            this.flowLayoutPanel.SetFlowBreak(this.lblEstimatedRetrievalCostValue, true);
            this.lblEstimatedRetrievalCostValue.Name = "lblEstimatedRetrievalCostValue";
            // 
            // labelNote3
            // 
            resources.ApplyResources(this.labelNote3, "labelNote3");
            this.labelNote3.Name = "labelNote3";
            // 
            // lblRetrieavalRateMax
            // 
            resources.ApplyResources(this.lblRetrieavalRateMax, "lblRetrieavalRateMax");
            this.lblRetrieavalRateMax.Name = "lblRetrieavalRateMax";
            // 
            // lblMaxFileSize
            // 
            resources.ApplyResources(this.lblMaxFileSize, "lblMaxFileSize");
            this.flowLayoutPanel.SetFlowBreak(this.lblMaxFileSize, true);
            this.lblMaxFileSize.Name = "lblMaxFileSize";
            // 
            // rdbDoNotLimit
            // 
            resources.ApplyResources(this.rdbDoNotLimit, "rdbDoNotLimit");
            this.flowLayoutPanel.SetFlowBreak(this.rdbDoNotLimit, true);
            this.rdbDoNotLimit.Name = "rdbDoNotLimit";
            this.rdbDoNotLimit.UseVisualStyleBackColor = true;
            this.rdbDoNotLimit.CheckedChanged += new System.EventHandler(this.rdbDoNotLimit_CheckedChanged);
            // 
            // lblNotRecommended
            // 
            resources.ApplyResources(this.lblNotRecommended, "lblNotRecommended");
            this.lblNotRecommended.Name = "lblNotRecommended";
            // 
            // rdbSkipGlacierFiles
            // 
            resources.ApplyResources(this.rdbSkipGlacierFiles, "rdbSkipGlacierFiles");
            this.flowLayoutPanel.SetFlowBreak(this.rdbSkipGlacierFiles, true);
            this.rdbSkipGlacierFiles.Name = "rdbSkipGlacierFiles";
            this.rdbSkipGlacierFiles.UseVisualStyleBackColor = true;
            // 
            // lblSkipGlacierFilesDescription
            // 
            resources.ApplyResources(this.lblSkipGlacierFilesDescription, "lblSkipGlacierFilesDescription");
            this.flowLayoutPanel.SetFlowBreak(this.lblSkipGlacierFilesDescription, true);
            this.lblSkipGlacierFilesDescription.Name = "lblSkipGlacierFilesDescription";
            // 
            // SmartRestoreStep
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel);
            this.Name = "SmartRestoreStep";
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPeakRR)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
    }
}
