using System;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls
{
    /// <summary>
    /// Password with confirmation (settings export, file-name encryption). The password is valid
    /// when it is not empty and both boxes match; the handlers given to SetPasswordChanged run on every edit of either box.
    /// </summary>
    public class PasswordControl : UserControl
    {
        private readonly Label lblPassword;
        private readonly TextBox txtPassword;
        private readonly Label lblConfirm;
        private readonly TextBox txtConfirm;
        private EventHandler passwordChanged;

        public PasswordControl()
        {
            lblPassword = new Label { Name = "lblPassword", Text = "lblPassword", Location = new Point(0, 3), Size = new Size(110, 20) };
            txtPassword = new TextBox { Name = "txtPassword", UseSystemPasswordChar = true, Location = new Point(116, 0), Size = new Size(200, 20) };
            lblConfirm = new Label { Name = "lblConfirm", Text = "lblConfirm", Location = new Point(0, 32), Size = new Size(110, 20) };
            txtConfirm = new TextBox { Name = "txtConfirm", UseSystemPasswordChar = true, Location = new Point(116, 29), Size = new Size(200, 20) };
            txtPassword.TextChanged += OnTextChanged;
            txtConfirm.TextChanged += OnTextChanged;
            Controls.AddRange(new Control[] { lblPassword, txtPassword, lblConfirm, txtConfirm });
            Size = new Size(320, 52);
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            if (passwordChanged != null)
                passwordChanged(this, e);
        }

        public void SetPasswordChanged(EventHandler handler)
        {
            passwordChanged += handler;
        }

        public bool IsValid()
        {
            return txtPassword.Text.Length > 0 && txtPassword.Text == txtConfirm.Text;
        }

        public string GetPassword()
        {
            return txtPassword.Text;
        }

        public bool IsPasswordValid() => IsValid();
        public void AddValidityChangedHandler(EventHandler handler) => SetPasswordChanged(handler);
    }
}
