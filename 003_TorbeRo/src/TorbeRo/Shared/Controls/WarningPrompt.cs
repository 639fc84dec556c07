using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Shared.Controls
{
    /// <summary>
    /// A warning line: a small picture beside a text whose link part (WarningLinkArea) raises
    /// LinkClicked.
    /// </summary>
    public class WarningPrompt : UserControl
    {
        private readonly PictureBox picture;
        private readonly LinkLabel label;

        public event LinkLabelLinkClickedEventHandler LinkClicked;

        public WarningPrompt()
        {
            picture = new PictureBox();
            picture.Name = "picture";
            picture.Dock = DockStyle.Left;
            picture.Width = 20;
            picture.SizeMode = PictureBoxSizeMode.CenterImage;

            label = new LinkLabel();
            label.Name = "label";
            label.Dock = DockStyle.Fill;
            label.Text = "WarningPrompt";
            // An empty link area leaves no link in the text, so LinkClicked cannot fire until
            // WarningLinkArea is set.
            label.LinkArea = new LinkArea(0, 0);
            label.LinkClicked += new LinkLabelLinkClickedEventHandler(label_LinkClicked);

            // The last-added control docks first: the picture takes its 20-pixel strip on the left
            // and the filled label gets the rest.
            Controls.Add(label);
            Controls.Add(picture);
            Size = new Size(300, 32);
        }

        [Localizable(true)]
        public string WarningText
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        [Localizable(true)]
        public LinkArea WarningLinkArea
        {
            get { return label.LinkArea; }
            set { label.LinkArea = value; }
        }

        public Image Image
        {
            get { return picture.Image; }
            set { picture.Image = value; }
        }

        private void label_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Raised with this control as sender, not the inner LinkLabel.
            if (LinkClicked != null)
                LinkClicked(this, e);
        }
    }
}
