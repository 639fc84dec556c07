/*
 * Sign-up dialog with name, email, password, plan and region fields below a banner. Typing an
 * email enables the check link. Clicking it runs EditionInfo.A on the text and, if that passes,
 * opens an AttemptToConnect dialog given CheckEmail and the typed address. The plan and region
 * boxes share two handlers: one removes a leading item with a null Value when the list opens, the
 * other selects the first item if the list closes with nothing chosen.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Dialogs
{
    public class SignUp : BaseDialogBanner
    {
        private IContainer components;
        private Label lblFirstName;
        private TextBox txtFirstName;
        private TextBox txtLastName;
        private Label lblLastName;
        private TextBox txtEmail;
        private Label lblEmail;
        private LinkLabel lnkCheckEmail;
        private TextBox txtConfirm;
        private Label lblConfirm;
        private TextBox txtPassword;
        private Label lblPassword;
        private Label lblSelectPlan;
        private ComboBox cmbPlans;
        private Label lblRegionDescription;
        private ComboBox cmbRegions;
        private Label lblRegion;

        #region Nested types

        [Obfuscation]
        public class ComboBoxItem
        {
            private string m_displayName;

            private object m_value;

            public override string ToString()
            {
                return m_displayName;
            }

            public object Value
            {
                get { return m_value; }
            }

            public ComboBoxItem(string displayName)
                : this(displayName, null)
            {
            }

            public ComboBoxItem(string displayName, object value)
            {
                m_displayName = displayName;
                m_value = value;
            }
        }

        #endregion

        public SignUp()
        {
            InitializeComponent();
        }

        private void LinkLabel1LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // When the text fails EditionInfo.A, a warning asking for a valid email is shown and
            // no dialog opens.
            if (!EditionInfo.A(txtEmail.Text))
            {
                MessageBox.Show(this, Resources.strSpecifyValidEmail, ConsoleActions.ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The dialog gets CheckEmail through A, the typed address as ConnectObj, and the
            // resource success text to show.
            var cform = new AttemptToConnect
            {
                SuccessMessage = Resources.strEmailOk
            };
            cform.A(new DoWorkEventHandler(CheckEmail));
            cform.ConnectObj = txtEmail.Text;
            cform.ShowDialog(this);
        }

        private void CheckEmail(object sender, DoWorkEventArgs e)
        {
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
        }

        private void comboBoxBox_DropDown(object sender, EventArgs e)
        {
            var cb = (ComboBox)sender;
            // Only the first item is checked, so at most one null-Value item is removed each time
            // the list opens.
            if (((ComboBoxItem)cb.Items[0]).Value == null)
            {
                cb.Items.RemoveAt(0);
            }
        }

        private void comboBoxBox_DropDownClosed(object sender, EventArgs e)
        {
            var cb = (ComboBox)sender;
            // Choosing index 0 after closing keeps the box from staying blank once the leading
            // item has been removed.
            if (cb.SelectedItem == null && cb.Items.Count > 0)
            {
                cb.SelectedIndex = 0;
            }
        }

        private void cbBox_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void textbox_TextChanged(object sender, EventArgs e)
        {
        }

        private void txtEmail_TextChanged(object sender, EventArgs e)
        {
            // The check link is usable only while the email box holds text.
            lnkCheckEmail.Enabled = !string.IsNullOrEmpty(txtEmail.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; both combo boxes use DropDownList style, so only listed items can be
        /// chosen, and the name and password boxes share textbox_TextChanged.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SignUp));
            lblFirstName = new Label();
            txtFirstName = new TextBox();
            txtLastName = new TextBox();
            lblLastName = new Label();
            txtEmail = new TextBox();
            lblEmail = new Label();
            lnkCheckEmail = new LinkLabel();
            txtConfirm = new TextBox();
            lblConfirm = new Label();
            txtPassword = new TextBox();
            lblPassword = new Label();
            lblSelectPlan = new Label();
            cmbPlans = new ComboBox();
            lblRegionDescription = new Label();
            cmbRegions = new ComboBox();
            lblRegion = new Label();
            ButtonsPanel.SuspendLayout();
            SuspendLayout();
            // 
            // bannerPanel
            // 
            resources.ApplyResources(bannerPanel, Localization.ResourceKeys.FR());
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, Localization.ResourceKeys.Dx());
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, Localization.ResourceKeys.DY());
            btnOK.Click += new EventHandler(btnOk_Click);
            // 
            // bottomLine
            // 
            resources.ApplyResources(bottomLine, Localization.ResourceKeys.Dy());
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(ButtonsPanel, Localization.ResourceKeys.DZ());
            // 
            // lblFirstName
            // 
            resources.ApplyResources(lblFirstName, Localization.ResourceKeys.nh());
            lblFirstName.Name = Localization.ResourceKeys.nh();
            // 
            // txtFirstName
            // 
            resources.ApplyResources(txtFirstName, Localization.ResourceKeys.nI());
            txtFirstName.Name = Localization.ResourceKeys.nI();
            txtFirstName.TextChanged += new EventHandler(textbox_TextChanged);
            // 
            // txtLastName
            // 
            resources.ApplyResources(txtLastName, Localization.ResourceKeys.ni());
            txtLastName.Name = Localization.ResourceKeys.ni();
            txtLastName.TextChanged += new EventHandler(textbox_TextChanged);
            // 
            // lblLastName
            // 
            resources.ApplyResources(lblLastName, Localization.ResourceKeys.nJ());
            lblLastName.Name = Localization.ResourceKeys.nJ();
            // 
            // txtEmail
            // 
            resources.ApplyResources(txtEmail, Localization.ResourceKeys.fZ());
            txtEmail.Name = Localization.ResourceKeys.fZ();
            txtEmail.TextChanged += new EventHandler(txtEmail_TextChanged);
            // 
            // lblEmail
            // 
            resources.ApplyResources(lblEmail, Localization.ResourceKeys.fy());
            lblEmail.Name = Localization.ResourceKeys.fy();
            // 
            // lnkCheckEmail
            // 
            resources.ApplyResources(lnkCheckEmail, Localization.ResourceKeys.nj());
            lnkCheckEmail.Name = Localization.ResourceKeys.nj();
            lnkCheckEmail.TabStop = true;
            lnkCheckEmail.UseCompatibleTextRendering = true;
            lnkCheckEmail.LinkClicked += new LinkLabelLinkClickedEventHandler(LinkLabel1LinkClicked);
            // 
            // txtConfirm
            // 
            resources.ApplyResources(txtConfirm, Localization.ResourceKeys.Mv());
            txtConfirm.Name = Localization.ResourceKeys.Mv();
            txtConfirm.TextChanged += new EventHandler(textbox_TextChanged);
            // 
            // lblConfirm
            // 
            resources.ApplyResources(lblConfirm, Localization.ResourceKeys.nK());
            lblConfirm.Name = Localization.ResourceKeys.nK();
            // 
            // txtPassword
            // 
            resources.ApplyResources(txtPassword, Localization.ResourceKeys.cB());
            txtPassword.Name = Localization.ResourceKeys.cB();
            txtPassword.TextChanged += new EventHandler(textbox_TextChanged);
            // 
            // lblPassword
            // 
            resources.ApplyResources(lblPassword, Localization.ResourceKeys.cH());
            lblPassword.Name = Localization.ResourceKeys.cH();
            // 
            // lblSelectPlan
            // 
            resources.ApplyResources(lblSelectPlan, Localization.ResourceKeys.nk());
            lblSelectPlan.Name = Localization.ResourceKeys.nk();
            // 
            // cmbPlans
            // 
            resources.ApplyResources(cmbPlans, Localization.ResourceKeys.nL());
            cmbPlans.DisplayMember = Localization.ResourceKeys.ez();
            cmbPlans.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbPlans.FormattingEnabled = true;
            cmbPlans.Name = Localization.ResourceKeys.nL();
            cmbPlans.DropDown += new EventHandler(comboBoxBox_DropDown);
            cmbPlans.SelectedIndexChanged += new EventHandler(cbBox_SelectedIndexChanged);
            cmbPlans.DropDownClosed += new EventHandler(comboBoxBox_DropDownClosed);
            // 
            // lblRegionDescription
            // 
            resources.ApplyResources(lblRegionDescription, Localization.ResourceKeys.nl());
            lblRegionDescription.Name = Localization.ResourceKeys.nl();
            // 
            // cmbRegions
            // 
            resources.ApplyResources(cmbRegions, Localization.ResourceKeys.nM());
            cmbRegions.DisplayMember = Localization.ResourceKeys.ez();
            cmbRegions.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbRegions.FormattingEnabled = true;
            cmbRegions.Name = Localization.ResourceKeys.nM();
            cmbRegions.DropDown += new EventHandler(comboBoxBox_DropDown);
            cmbRegions.SelectedIndexChanged += new EventHandler(cbBox_SelectedIndexChanged);
            cmbRegions.DropDownClosed += new EventHandler(comboBoxBox_DropDownClosed);
            // 
            // lblRegion
            // 
            resources.ApplyResources(lblRegion, Localization.ResourceKeys.nm());
            lblRegion.Name = Localization.ResourceKeys.nm();
            // 
            // SignUp
            // 
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lnkCheckEmail);
            Controls.Add(cmbRegions);
            Controls.Add(lblRegion);
            Controls.Add(lblRegionDescription);
            Controls.Add(cmbPlans);
            Controls.Add(lblSelectPlan);
            Controls.Add(txtConfirm);
            Controls.Add(lblConfirm);
            Controls.Add(txtPassword);
            Controls.Add(lblPassword);
            Controls.Add(txtEmail);
            Controls.Add(lblEmail);
            Controls.Add(txtLastName);
            Controls.Add(lblLastName);
            Controls.Add(txtFirstName);
            Controls.Add(lblFirstName);
            Name = Localization.ResourceKeys.nN();
            Controls.SetChildIndex(ButtonsPanel, 0);
            Controls.SetChildIndex(bannerPanel, 0);
            Controls.SetChildIndex(lblFirstName, 0);
            Controls.SetChildIndex(txtFirstName, 0);
            Controls.SetChildIndex(lblLastName, 0);
            Controls.SetChildIndex(txtLastName, 0);
            Controls.SetChildIndex(lblEmail, 0);
            Controls.SetChildIndex(txtEmail, 0);
            Controls.SetChildIndex(lblPassword, 0);
            Controls.SetChildIndex(txtPassword, 0);
            Controls.SetChildIndex(lblConfirm, 0);
            Controls.SetChildIndex(txtConfirm, 0);
            Controls.SetChildIndex(lblSelectPlan, 0);
            Controls.SetChildIndex(cmbPlans, 0);
            Controls.SetChildIndex(lblRegionDescription, 0);
            Controls.SetChildIndex(lblRegion, 0);
            Controls.SetChildIndex(cmbRegions, 0);
            Controls.SetChildIndex(lnkCheckEmail, 0);
            ButtonsPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
