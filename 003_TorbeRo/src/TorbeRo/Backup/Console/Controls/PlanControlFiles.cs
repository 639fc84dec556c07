using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Controls
{
    /// <summary>
    /// Files line of a running plan on the plan page: the uploaded/total files text, a warning
    /// icon while that total is not final yet, and the file being processed now.
    /// </summary>
    public class PlanControlFiles : UserControl
    {
        private Label lblProgress;
        private PictureBox pbWarning;
        private Label lblFile;

        public PlanControlFiles()
        {
            InitializeComponent();
        }

        public void SetProgress(string text)
        {
            lblProgress.Text = text;
        }

        public void SetWarningIconVisible(bool visible)
        {
            pbWarning.Visible = visible;
        }

        public void SetFile(string fileName)
        {
            lblFile.Text = fileName;
        }

        private void InitializeComponent()
        {
            lblProgress = new Label();
            pbWarning = new PictureBox();
            lblFile = new Label();
            SuspendLayout();
            lblProgress.AutoSize = true;
            lblProgress.Location = new Point(3, 3);
            lblProgress.Name = "lblProgress";
            lblProgress.Text = "lblProgress";
            pbWarning.Image = Resources.warn;
            pbWarning.Location = new Point(200, 1);
            pbWarning.Name = "pbWarning";
            pbWarning.Size = new Size(16, 16);
            pbWarning.SizeMode = PictureBoxSizeMode.Zoom;
            pbWarning.Visible = false;
            lblFile.AutoEllipsis = true;
            lblFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblFile.Location = new Point(3, 22);
            lblFile.Name = "lblFile";
            lblFile.Size = new Size(394, 16);
            lblFile.Text = "lblFile";
            Controls.Add(lblProgress);
            Controls.Add(pbWarning);
            Controls.Add(lblFile);
            Name = "PlanControlFiles";
            Size = new Size(400, 42);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
