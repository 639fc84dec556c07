using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls
{
    /// <summary>
    /// Text box for a list of file or folder masks (e.g. "*.tmp; *.bak"): Items splits the text at
    /// ';' and ',' and drops empty entries; setting Items writes them back joined by "; ".
    /// Changed (also reachable through AddValueChanged) is raised on every edit.
    /// </summary>
    public class FilterTextBox : UserControl
    {
        private readonly TextBox textBox;

        public event EventHandler Changed;

        public FilterTextBox()
        {
            textBox = new TextBox();
            textBox.Name = "textBox";
            textBox.Dock = DockStyle.Fill;
            textBox.TextChanged += delegate(object sender, EventArgs e)
            {
                if (Changed != null)
                    Changed(this, e);
            };
            Controls.Add(textBox);
            Height = textBox.PreferredHeight;
        }

        public void AddValueChanged(EventHandler handler)
        {
            Changed += handler;
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<string> Items
        {
            get
            {
                List<string> items = new List<string>();
                foreach (string part in textBox.Text.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string mask = part.Trim();
                    if (mask.Length > 0)
                        items.Add(mask);
                }
                return items;
            }
            set { textBox.Text = value == null ? string.Empty : string.Join("; ", value.ToArray()); }
        }
    }
}
