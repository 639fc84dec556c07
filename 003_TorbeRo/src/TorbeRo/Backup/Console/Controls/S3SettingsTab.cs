/*
 * Adds a bottom panel to the account settings tab, with a link that opens the accounts page URL
 * taken from the resources. All other behaviour comes from the base tab, and the layout and text
 * are applied from the resource manager.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Controls
{
    public class S3SettingsTab : SettingsTab
    {
        private IContainer components;
        private Panel panelBottom;
        private LinkLabel lnkCreate;
        private Label lblQuestion;
        private Label label1;
        private Label lblDontHave;

        /// <summary>
        /// The account type goes to the base constructor, which uses it to choose this tab's icons
        /// and description.
        /// </summary>
        public S3SettingsTab(Type c)
            : base(c)
        {
            InitializeComponent();
        }

        private void OnCreateLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkOpener.Open(Resources.strUrlS3Accounts);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(S3SettingsTab));
            this.panelBottom = new Panel();
            this.lnkCreate = new LinkLabel();
            this.lblQuestion = new Label();
            this.label1 = new Label();
            this.lblDontHave = new Label();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstView
            // 
            resources.ApplyResources(this.lstView, "lstView");
            // 
            // panelBottom
            // 
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.BackColor = Color.FromArgb(234, 255, 204);
            this.panelBottom.BorderStyle = BorderStyle.FixedSingle;
            this.panelBottom.Controls.Add(this.lnkCreate);
            this.panelBottom.Controls.Add(this.lblQuestion);
            this.panelBottom.Controls.Add(this.label1);
            this.panelBottom.Controls.Add(this.lblDontHave);
            this.panelBottom.Name = "panelBottom";
            // 
            // lnkCreate
            // 
            resources.ApplyResources(this.lnkCreate, "lnkCreate");
            this.lnkCreate.Name = "lnkCreate";
            this.lnkCreate.TabStop = true;
            this.lnkCreate.UseCompatibleTextRendering = true;
            this.lnkCreate.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnCreateLinkClicked);
            // 
            // lblQuestion
            // 
            resources.ApplyResources(this.lblQuestion, "lblQuestion");
            this.lblQuestion.Name = "lblQuestion";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblDontHave
            // 
            resources.ApplyResources(this.lblDontHave, "lblDontHave");
            this.lblDontHave.Name = "lblDontHave";
            // 
            // S3SettingsTab
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelBottom);
            this.Name = "S3SettingsTab";
            this.Controls.SetChildIndex(this.lstView, 0);
            this.Controls.SetChildIndex(this.panelBottom, 0);
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
