/*
 * A check box that switches a panel (a text box and a browse button) and two radio buttons on or
 * off, with their texts and states exposed as properties. Text setters store null as an empty
 * string. Changed is raised when the text box's text or enabled state changes. A browse click is
 * passed on as btnBrowseClick, with this control as sender.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls
{
    [Obfuscation(Exclude = true)]
    public partial class SpecifyActionControl : UserControl
    {
        /// <summary>
        /// Subscribers get this control as sender, not the button, and empty arguments.
        /// </summary>
        public event EventHandler btnBrowseClick;
        public event EventHandler Changed;

        [Localizable(true)]
        public string CheckBoxText
        {
            get { return checkBox.Text; }
            set { checkBox.Text = value ?? string.Empty; }
        }

        public bool CheckBoxChecked
        {
            get { return checkBox.Checked; }
            set { checkBox.Checked = value; }
        }


        [Localizable(true)]
        public string RadioButton1Text
        {
            get { return radioButton1.Text; }
            set { radioButton1.Text = value ?? string.Empty; }
        }

        [Localizable(true)]
        public string RadioButton2Text
        {
            get { return radioButton2.Text; }
            set { radioButton2.Text = value ?? string.Empty; }
        }

        public bool RadioButton1Checked
        {
            get { return radioButton1.Checked; }
            set { radioButton1.Checked = value; }
        }

        public bool RadioButton2Checked
        {
            get { return radioButton2.Checked; }
            set { radioButton2.Checked = value; }
        }

        public string TextBoxText
        {
            get { return textBox.Text; }
            set { textBox.Text = value ?? string.Empty; }
        }

        public SpecifyActionControl()
        {
            InitializeComponent();
            // CheckedChanged fires only on a change, so the handler is called directly to match
            // the starting check state.
            checkBox_CheckedChanged(checkBox, EventArgs.Empty);
        }

        private void OnChanged()
        {
            if (Changed == null) return;
            Changed(this, EventArgs.Empty);
        }

        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling the panel also disables the text box it contains, which raises its
            // EnabledChanged and so Changed; toggling the box therefore raises Changed.
            panel.Enabled = checkBox.Checked;
            radioButton1.Enabled = checkBox.Checked;
            radioButton2.Enabled = checkBox.Checked;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // With no subscribers a click does nothing.
            if (btnBrowseClick == null) return;
            btnBrowseClick(this, EventArgs.Empty);
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void textBox_EnabledChanged(object sender, EventArgs e)
        {
            OnChanged();
        }
    }
}
