namespace TorbeRo.Backup.Console.Wizard.Common
{
    using System.Drawing;
    using System.Windows.Forms;
    using TorbeRo.Wizard;

    /// <summary>
    /// Opening page of the console's wizards: a picture on the left, the title and the description
    /// beside it. Title and Description are shown on the page itself, because a welcome step has no
    /// top panel.
    /// </summary>
    public class Welcome : WelcomeStep
    {
        private PictureBox picture;
        private Label lblTitle;
        private Label lblDescription;

        public Welcome()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This hides the base property, so setting it through a base-type reference does not
        /// update the label. The setter passes the value on so that the wizard still sees it.
        /// </summary>
        public new string Title
        {
            get { return lblTitle.Text; }
            set
            {
                lblTitle.Text = value;
                base.Title = value;
            }
        }

        public new string Description
        {
            get { return lblDescription.Text; }
            set
            {
                lblDescription.Text = value;
                base.Description = value;
            }
        }

        public Image Picture
        {
            get { return picture.Image; }
            set { picture.Image = value; }
        }

        private void InitializeComponent()
        {
            this.picture = new PictureBox();
            this.lblTitle = new Label();
            this.lblDescription = new Label();
            this.SuspendLayout();
            // 
            // picture
            // 
            this.picture.Location = new Point(0, 0);
            this.picture.Size = new Size(164, 314);
            this.picture.SizeMode = PictureBoxSizeMode.Zoom;
            this.picture.Dock = DockStyle.Left;
            this.picture.Name = "picture";
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new Point(180, 20);
            this.lblTitle.Size = new Size(310, 40);
            this.lblTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblTitle.Font = new Font(this.Font.FontFamily, 12f, FontStyle.Bold);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "lblTitle";
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new Point(180, 70);
            this.lblDescription.Size = new Size(310, 230);
            this.lblDescription.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Text = "lblDescription";
            // 
            // Welcome
            // 
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picture);
            this.Name = "Welcome";
            this.Size = new Size(500, 314);
            this.ResumeLayout(false);
        }
    }
}
