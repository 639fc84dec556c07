/*
 * Displays a note as two overlapping labels: setting NoteText pads the text label with filler
 * characters until its leading part is as wide as lblNote, so the stored text starts after that
 * label.
 */
namespace TorbeRo.Backup.Console.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using nx;
    using TorbeRo.Base;
    using TorbeRo.Wizard;
    
    public partial class NoteControl : UserControl
    {
        string m_text = String.Empty;
        public NoteControl()
        {
            InitializeComponent();

            this.TabStop = false;
        }

        [Localizable(true)]
        [DefaultValue("")]
        public string NoteText
        {
            get { return m_text; }
            set
            {
                m_text = value;

                var noteText = @"    ";
                var currentSize = 0;

                // Measured in lblNoteText's font against lblNote's current width; a width of zero
                // or less skips the loop.
                while (currentSize < lblNote.Width)
                {
                    noteText += @"i";
                    currentSize = TextRenderer.MeasureText(noteText, lblNoteText.Font).Width;
                }

                noteText += @"i    " + m_text;
                lblNoteText.Text = noteText;
            }
        }
    }
}
