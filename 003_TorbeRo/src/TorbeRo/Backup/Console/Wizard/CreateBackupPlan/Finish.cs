namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
    using System.Drawing;
    using System.Windows.Forms;
    using TorbeRo.Wizard;

    /// <summary>
    /// Closing page of the backup plan wizards: a title, a description and one check box (for
    /// example "run the plan now") that the wizard reads when it finishes.
    /// </summary>
    public class Finish : WelcomeStep
    {
        private Label lblTitle;
        private Label lblDescription;
        private CheckBox checkBox;

        public Finish()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides the base Title; the setter writes both the label and the base, so the page shows
        /// the same text the wizard reads.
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

        public bool Checked
        {
            get { return checkBox.Checked; }
            set { checkBox.Checked = value; }
        }

        public string CheckBoxText
        {
            get { return checkBox.Text; }
            set { checkBox.Text = value; }
        }

        /// <summary>
        /// The getter follows Control.Visible, so it reads false while the page itself is not
        /// shown, even after being set to true.
        /// </summary>
        public bool ShowCheckBox
        {
            get { return checkBox.Visible; }
            set { checkBox.Visible = value; }
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lblDescription = new Label();
            this.checkBox = new CheckBox();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new Point(20, 20);
            this.lblTitle.Size = new Size(460, 40);
            this.lblTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblTitle.Font = new Font(this.Font.FontFamily, 12f, FontStyle.Bold);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "lblTitle";
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new Point(20, 70);
            this.lblDescription.Size = new Size(460, 180);
            this.lblDescription.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Text = "lblDescription";
            // 
            // checkBox
            // 
            this.checkBox.Location = new Point(20, 260);
            this.checkBox.Size = new Size(460, 24);
            this.checkBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.checkBox.Name = "checkBox";
            this.checkBox.Text = "checkBox";
            this.checkBox.UseVisualStyleBackColor = true;
            // 
            // Finish
            // 
            this.Controls.Add(this.checkBox);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblTitle);
            this.Name = "Finish";
            this.ShowLeftPanel = true;
            this.Size = new Size(500, 314);
            this.ResumeLayout(false);
        }
    }
}
