using System;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Dialogs
{
    /// <summary>
    /// Progress and error window: a picture, a message, a progress bar while an operation runs,
    /// the details of an error behind a Details button, an Abort button (DialogResult.Abort) and a
    /// Close button. Either filled by the caller (properties, then UpdateView/Start; Finish or
    /// AddMessage when the operation ends) or shown at once for an error (static Show*).
    /// </summary>
    public class ErrorForm : Form
    {
        private readonly PictureBox picture;
        private readonly Label lblMessage;
        private readonly ProgressBar progressBar;
        private readonly TextBox txtDetails;
        private readonly Button btnDetails;
        private readonly Button btnAbort;
        private readonly Button btnClose;

        public ErrorForm()
        {
            Name = "ErrorForm";
            Text = EngineSettings.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(440, 150);

            picture = new PictureBox { Name = "picture", Location = new Point(12, 12), Size = new Size(40, 40), SizeMode = PictureBoxSizeMode.Zoom };
            lblMessage = new Label { Name = "lblMessage", Location = new Point(64, 12), Size = new Size(364, 48), Text = "lblMessage" };
            progressBar = new ProgressBar { Name = "progressBar", Location = new Point(64, 66), Size = new Size(364, 18), Style = ProgressBarStyle.Marquee };
            btnDetails = new Button { Name = "btnDetails", Text = "btnDetails", Location = new Point(12, 112), Size = new Size(100, 26) };
            btnAbort = new Button { Name = "btnAbort", Text = "btnAbort", Location = new Point(222, 112), Size = new Size(100, 26), DialogResult = DialogResult.Abort };
            btnClose = new Button { Name = "btnClose", Text = "btnClose", Location = new Point(328, 112), Size = new Size(100, 26), DialogResult = DialogResult.Cancel };
            txtDetails = new TextBox { Name = "txtDetails", Location = new Point(12, 150), Size = new Size(416, 120), Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Visible = false };
            btnDetails.Click += new EventHandler(btnDetails_Click);
            Controls.AddRange(new Control[] { picture, lblMessage, progressBar, btnDetails, btnAbort, btnClose, txtDetails });
            CancelButton = btnClose;

            ShowProgressBar = false;
            ShowDetailsButton = false;
            ShowAbortButton = false;
            ShowCloseButton = true;
        }

        public Image Picture
        {
            get { return picture.Image; }
            set { picture.Image = value; }
        }

        public string MessageText
        {
            get { return lblMessage.Text; }
            set { lblMessage.Text = value; }
        }

        public bool ShowProgressBar { get; set; }
        public bool ShowDetailsButton { get; set; }
        public bool ShowAbortButton { get; set; }
        public bool ShowCloseButton { get; set; }

        public string AbortButtonText
        {
            get { return btnAbort.Text; }
            set { btnAbort.Text = value; }
        }

        public string CloseButtonText
        {
            get { return btnClose.Text; }
            set { btnClose.Text = value; }
        }

        /// <summary>Shows the parts the Show* properties ask for.</summary>
        public void UpdateView()
        {
            progressBar.Visible = ShowProgressBar;
            btnDetails.Visible = ShowDetailsButton;
            btnAbort.Visible = ShowAbortButton;
            btnClose.Visible = ShowCloseButton;
            if (!ShowDetailsButton)
                SetDetailsVisible(false);
        }

        /// <summary>An operation starts: the progress bar runs.</summary>
        public void Start()
        {
            ShowProgressBar = true;
            UpdateView();
        }

        /// <summary>The operation ended well: the message is shown and the window can be closed.</summary>
        public void Finish(string message)
        {
            Finish(message, null);
        }

        /// <summary>The operation ended: the message (and the error's details, if any) is shown.</summary>
        public void Finish(string message, Exception error)
        {
            if (error != null)
            {
                AddMessage(message, error);
                return;
            }
            MessageText = message;
            ShowProgressBar = false;
            ShowAbortButton = false;
            ShowCloseButton = true;
            CloseButtonText = Resources.strClose;
            UpdateView();
        }

        /// <summary>Shows an error: its message, its details behind the Details button.</summary>
        public void AddMessage(string message, Exception error)
        {
            Picture = Resources.error_37x36;
            MessageText = message;
            txtDetails.Text = error == null ? string.Empty : error.ToString();
            ShowProgressBar = false;
            ShowAbortButton = false;
            ShowDetailsButton = error != null;
            ShowCloseButton = true;
            CloseButtonText = Resources.strClose;
            UpdateView();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateView();
        }

        private void btnDetails_Click(object sender, EventArgs e)
        {
            SetDetailsVisible(!txtDetails.Visible);
        }

        private void SetDetailsVisible(bool visible)
        {
            txtDetails.Visible = visible;
            ClientSize = new Size(ClientSize.Width, visible ? 282 : 150);
        }

        private static DialogResult ShowFor(IWin32Window owner, string message, Exception error, Image image)
        {
            using (ErrorForm form = new ErrorForm())
            {
                form.AddMessage(message, error);
                form.Picture = image;
                return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
            }
        }

        /// <summary>Logs the error and shows it.</summary>
        public static DialogResult Show(IWin32Window owner, string message, Exception error)
        {
            Log.ErrorWithException(message, error);
            return ShowFor(owner, message, error, Resources.error_37x36);
        }

        public static DialogResult ShowError(IWin32Window owner, string message, Exception error)
        {
            return Show(owner, message, error);
        }

        public static DialogResult ShowDialogEx(IWin32Window owner, string message, Exception error)
        {
            return Show(owner, message, error);
        }

        /// <summary>Shows the error without logging it.</summary>
        public static DialogResult ShowErrorFormWithoutLog(IWin32Window owner, string message, Exception error)
        {
            return ShowFor(owner, message, error, Resources.error_37x36);
        }

        /// <summary>Shows the message as a warning, its details behind the Details button.</summary>
        public static DialogResult ShowInfo(IWin32Window owner, string message, Exception error)
        {
            return ShowFor(owner, message, error, Resources.Warning_32x32);
        }
    }
}
