using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls
{
    /// <summary>
    /// A note whose text is a link (schedule step: remote share notes). NoteText is the shown
    /// text; AddLinkClicked subscribes to a click on it.
    /// </summary>
    public class NotelinkedControl : UserControl
    {
        private readonly LinkLabel lnkNote;

        public NotelinkedControl()
        {
            lnkNote = new LinkLabel();
            lnkNote.Name = "lnkNote";
            lnkNote.Dock = DockStyle.Fill;
            Controls.Add(lnkNote);
            TabStop = false;
        }

        [Localizable(true)]
        [DefaultValue("")]
        public string NoteText
        {
            get { return lnkNote.Text; }
            set { lnkNote.Text = value; }
        }

        public void AddLinkClicked(LinkLabelLinkClickedEventHandler handler)
        {
            lnkNote.LinkClicked += handler;
        }
    }
}
