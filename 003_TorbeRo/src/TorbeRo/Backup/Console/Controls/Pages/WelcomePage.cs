using System;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Base;

namespace TorbeRo.Backup.Console.Controls.Pages
{
    /// <summary>
    /// The first page while no storage account exists (WelcomeProxyPage): the product's welcome
    /// text and a link that opens the storage accounts dialog. Once an account is added the proxy
    /// shows the overview instead.
    /// </summary>
    public class WelcomePage : UserControl
    {
        protected Label lblTitle;
        protected Label lblDescription;
        protected LinkLabel lnkAddAccount;

        public WelcomePage()
        {
            InitializeComponent();
            // These texts replace the placeholders set in InitializeComponent, so they are
            // assigned after it.
            lblTitle.Text = EngineSettings.ProductName;
            lblDescription.Text = TorbeRo.Backup.Product.Resources.strWelcomeDescriptionText;
        }

        private void lnkAddAccount_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link always opens the account dialog with the S3 type preselected.
            ConsoleActions.ShowStorageAccount(CloudType.S3);
        }

        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblDescription = new Label();
            lnkAddAccount = new LinkLabel();
            SuspendLayout();

            lblTitle.Name = "lblTitle";
            lblTitle.Text = "lblTitle";
            lblTitle.Font = new Font(Font.FontFamily, 14f, FontStyle.Bold);
            lblTitle.Location = new Point(20, 20);
            lblTitle.Size = new Size(500, 30);

            lblDescription.Name = "lblDescription";
            lblDescription.Text = "lblDescription";
            lblDescription.Location = new Point(20, 60);
            lblDescription.Size = new Size(500, 60);

            lnkAddAccount.Name = "lnkAddAccount";
            lnkAddAccount.Text = "lnkAddAccount";
            lnkAddAccount.Location = new Point(20, 130);
            lnkAddAccount.Size = new Size(500, 20);
            lnkAddAccount.LinkClicked += lnkAddAccount_LinkClicked;

            Controls.Add(lblTitle);
            Controls.Add(lblDescription);
            Controls.Add(lnkAddAccount);
            BackColor = Color.White;
            Name = "WelcomePage";
            Size = new Size(560, 400);
            ResumeLayout(false);
        }
    }
}
