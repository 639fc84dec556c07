/*
 * A TreeView that draws its own content only while it holds a single node whose text is the
 * account-not-set resource string. In that state, the node is painted as an underlined link with
 * an error icon, and it gets a hand cursor on hover and a darker colour while a mouse button is
 * down. With any other content, user painting is switched off and standard TreeView drawing is
 * used.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Controls
{
    public class NavigateTree : TreeView
    {
        private IContainer components;

        public NavigateTree()
        {
            InitializeComponent();
            // User painting starts on so that OnPaint runs and can draw the placeholder node.
            this.SetStyle(ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Changed by mouse down and up and read in OnPaint, so a colour change shows on the next
        /// repaint.
        /// </summary>
        private Color textColor = Color.Blue;

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Nodes.Count == 1 && Nodes[0].Text.Equals(Resources.strAccountNotSetted))
            {
                // The font is replaced with an underlined copy so the text looks like a link.
                this.Font = new Font (this.Font.FontFamily, this.Font.Size, FontStyle.Underline);
                // The 16 by 16 icon sits 1 pixel right of the node's left edge, so it spans 1 to
                // 17 pixels, and the text is drawn 20 pixels right of that edge, just past the
                // icon.
                e.Graphics.DrawImage(Resources.error, Nodes[0].Bounds.Left + 1, Nodes[0].Bounds.Top + 3, 16, 16);
                e.Graphics.DrawString(Nodes[0].Text, this.Font,
                    new SolidBrush(textColor), new PointF(Nodes[0].Bounds.Left + 20, Nodes[0].Bounds.Top + 3));
            }
            else if (GetStyle(ControlStyles.UserPaint))
            {
                // Once the tree holds other content, user painting is turned off and a repaint is
                // forced so the standard drawing takes over (once: Mono calls OnPaint regardless).
                this.SetStyle(ControlStyles.UserPaint, false);
                this.Refresh();
            }
        }

        protected override void OnNodeMouseHover(TreeNodeMouseHoverEventArgs e)
        {
            // The hand cursor appears only over the placeholder node, and every other node gets
            // the default cursor.
            if (Nodes.Count == 1 && Nodes[0].Text.Equals(Resources.strAccountNotSetted))
            {
                this.Cursor = Cursors.Hand;
            }
            else
            {
                this.Cursor = Cursors.Default;
            }
            base.OnNodeMouseHover(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            this.Cursor = Cursors.Default;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            textColor = Color.DarkBlue;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            textColor = Color.Blue;
            base.OnMouseUp(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
