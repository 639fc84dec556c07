namespace TorbeRo.Shared.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Modal "please wait" dialog: a message, an animated picture and an optional Cancel button.
    /// When shown it runs DoStartAsync on a background worker and closes itself when that ends;
    /// an exception from the work is kept in Error for the caller.
    /// </summary>
    public class WaitFormBase : Form
    {
        /// <summary>The message.</summary>
        protected Label Gz;
        /// <summary>The animated picture.</summary>
        protected PictureBox gA;
        private Button btnCancel;
        private readonly BackgroundWorker m_worker = new BackgroundWorker();

        public WaitFormBase()
        {
            InitializeComponent();
            m_worker.WorkerSupportsCancellation = true;
            m_worker.DoWork += new DoWorkEventHandler(this.DoStartAsync);
            m_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.Worker_Completed);
        }

        /// <summary>
        /// The failure of the work, or null when it succeeded or was cancelled.
        /// </summary>
        public Exception Error { get; private set; }

        public bool Cancelled { get; private set; }

        public void NeedShowCancelBtn(bool show)
        {
            btnCancel.Visible = show;
        }

        /// <summary>
        /// The work to wait for; it runs on a background thread.
        /// </summary>
        public virtual void DoStartAsync(object sender, DoWorkEventArgs e)
        {
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            m_worker.RunWorkerAsync();
        }

        private void Worker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            Error = e.Error;
            Cancelled = e.Cancelled;
            DialogResult = Error == null && !Cancelled ? DialogResult.OK : DialogResult.Cancel;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            btnCancel.Enabled = false;
            m_worker.CancelAsync();
        }

        /// <summary>
        /// The dialog closes only when the work has ended.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (m_worker.IsBusy)
                e.Cancel = true;
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            this.Gz = new Label();
            this.gA = new PictureBox();
            this.btnCancel = new Button();
            ((ISupportInitialize)this.gA).BeginInit();
            this.SuspendLayout();
            // 
            // gA
            // 
            this.gA.Location = new Point(12, 12);
            this.gA.Size = new Size(32, 32);
            this.gA.SizeMode = PictureBoxSizeMode.CenterImage;
            this.gA.Name = "gA";
            // 
            // Gz
            // 
            this.Gz.Location = new Point(56, 12);
            this.Gz.Size = new Size(300, 32);
            this.Gz.Name = "Gz";
            this.Gz.Text = "Gz";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(281, 56);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "btnCancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // WaitFormBase
            // 
            this.ClientSize = new Size(368, 91);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.Gz);
            this.Controls.Add(this.gA);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "WaitFormBase";
            ((ISupportInitialize)this.gA).EndInit();
            this.ResumeLayout(false);
        }
    }
}
