/*
 * Paints a one-pixel frame around a user control: a plain rectangle when Radius is 0, otherwise a
 * rounded rectangle path filled with FillColor. The setters only store values and update the
 * shared pen, and both paint passes call Draw, which reads those values at paint time. The pen
 * exists once the base constructor has run, so a derived class may set BorderColor from its own
 * initialisation.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls
{
    public class PanelWithBorder : UserControl
    {
        private Color m_borderColor = SystemColors.ControlDark;
        /// <summary>
        /// Shared by both drawing paths; BorderColor changes its Color in place instead of
        /// replacing it.
        /// </summary>
        private readonly Pen m_borderPen;
        private Color m_fillColor = Color.Transparent;
        private int m_radius = 0;
        private IContainer components;

        public Color BorderColor
        {
            get { return m_borderColor; }
            set
            {
                m_borderColor = value;
                m_borderPen.Color = m_borderColor;
            }
        }
        public int Radius
        {
            get { return m_radius; }
            set
            {
                // A negative value is ignored and the old radius is kept; no setter invalidates
                // the control, so changes appear on the next repaint.
                if (value < 0)
                    return;
                m_radius = value;
            }
        }
        public Color FillColor
        {
            get { return m_fillColor; }
            set { m_fillColor = value; }
        }

        public PanelWithBorder()
        {
            InitializeComponent();
            m_borderPen = new Pen(m_borderColor, 1);
        }

        private void DrawRoundRectangle(Graphics graphics)
        {
            var gp = new GraphicsPath();

            // Each side is a straight line followed by a corner arc drawn in a 2*Radius square,
            // and the path joins the pieces in order. With Width 100 and Radius 5, the top-right
            // arc box starts at x 89 and the right edge lies at x 99, since the -1 keeps it inside
            // the client area.
            gp.AddLine(m_radius, 0, Width - 1 - 2 * m_radius, 0);
            gp.AddArc(Width - 1 - 2 * m_radius, 0, 2 * m_radius, 2 * m_radius, 270, 90);

            gp.AddLine(Width - 1, m_radius, Width - 1, Height - 1 - 2 * m_radius);
            gp.AddArc(Width - 1 - 2 * m_radius, Height - 1 - 2 * m_radius, 2 * m_radius, 2 * m_radius, 0, 90);

            gp.AddLine(Width - 1 - 2 * m_radius, Height - 1, m_radius, Height - 1);
            gp.AddArc(0, Height - 1 - 2 * m_radius, 2 * m_radius, 2 * m_radius, 90, 90);

            gp.AddLine(0, Height - 1 - 2 * m_radius, 0, m_radius);
            gp.AddArc(0, 0, 2 * m_radius, 2 * m_radius, 180, 90);
            gp.CloseFigure();

            graphics.FillPath(new SolidBrush(m_fillColor), gp);
            graphics.DrawPath(m_borderPen, gp);
            gp.Dispose();
        }

        private void Draw(Graphics graphics)
        {
            // Only the outline is drawn here, so FillColor has no effect when Radius is 0.
            if (Radius == 0)
            {
                graphics.DrawRectangle(m_borderPen, new Rectangle(0, 0, Width - 1, Height - 1));
                return;
            }
            DrawRoundRectangle(graphics);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics);
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            Draw(e.Graphics);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Font = new Font(Localization.ResourceKeys.DB(), 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            this.Name = Localization.ResourceKeys.Db();
            this.ResumeLayout(false);
        }
    }
}
