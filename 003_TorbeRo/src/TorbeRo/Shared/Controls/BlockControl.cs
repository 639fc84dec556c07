/*
 * A text label that draws no background, so the parent shows through it. It aligns its text
 * horizontally with a StringFormat and vertically by placing a cached text rectangle. That
 * rectangle is recomputed on layout, resize, font, text and visibility changes. Because the
 * control is transparent, most changes invalidate the parent's area under it as well as the
 * control itself. InitLayout subscribes the control once to the parent's first Paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Shared.Controls
{
  public class BlockControl : Control
  {
    #region Properties
        
    /// <summary>
    /// The setter calls SetAlignment, which sets only the horizontal alignment. The vertical
    /// placement is applied later, when BoundsTextRect runs.
    /// </summary>
    private ContentAlignment m_contentAlignment = ContentAlignment.TopLeft;

    public ContentAlignment TextAlignment
    {
      get
      {
        return m_contentAlignment;
      }
      set
      {
        m_contentAlignment = value;
        SetAlignment();
      }
    }

    #endregion

    #region Fields

    // Required designer variable.
    private System.ComponentModel.Container components = null;
    private StringFormat m_stringFormat = new StringFormat();
    /// <summary>
    /// Holds the text band that BoundsTextRect computes and OnPaint draws into.
    /// </summary>
    private Rectangle m_rectangle = new Rectangle(0, 0, 0, 0);

    private Color m_foreColoreDisabled = SystemColors.GrayText;

    #endregion

    #region Override methods

    public BlockControl()
    {
      InitializeComponent();
      // Opaque skips the background erase, which together with the transparent extended style lets
      // the parent's pixels remain visible.
      SetStyle(ControlStyles.Opaque | ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }

        m_stringFormat.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Control initialization
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.BackColor = SystemColors.Control;
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Set text alighnment
    /// </summary>
    private void SetAlignment()
    {
      // Only the horizontal part of the alignment is mapped here. Top, Middle and Bottom share a
      // case because vertical placement is handled by the rectangle.
      switch (m_contentAlignment)
      {
        case ContentAlignment.BottomLeft:
        case ContentAlignment.MiddleLeft:
        case ContentAlignment.TopLeft:
          {
            m_stringFormat.Alignment = StringAlignment.Near;
          } break;

        case ContentAlignment.BottomCenter:
        case ContentAlignment.MiddleCenter:
        case ContentAlignment.TopCenter:
          {
            m_stringFormat.Alignment = StringAlignment.Center;
          } break;

        case ContentAlignment.BottomRight:
        case ContentAlignment.MiddleRight:
        case ContentAlignment.TopRight:
          {
            m_stringFormat.Alignment = StringAlignment.Far;
          } break;
      }
    }

    private void BoundsTextRect()
    {
      Graphics graphics = this.CreateGraphics();
      // Measuring against the client width wraps long text, so the height covers every wrapped
      // line.
      SizeF sizef = graphics.MeasureString(Text, this.Font, ClientRectangle.Width);
      switch (m_contentAlignment)
      {
        case ContentAlignment.TopLeft:
        case ContentAlignment.TopCenter:
        case ContentAlignment.TopRight:
          {
            m_rectangle = new Rectangle(0, 0, ClientRectangle.Width, (int)sizef.Height);
          } break;

        case ContentAlignment.MiddleLeft:
        case ContentAlignment.MiddleCenter:
        case ContentAlignment.MiddleRight:
          {
            // For example, with a client height of 40 and a text height of 14, the band starts at
            // (40 - 14) / 2 = 13.
            m_rectangle = new Rectangle(0, ((ClientRectangle.Height - (int)sizef.Height) / 2), ClientRectangle.Width, (int)sizef.Height);
          } break;

        case ContentAlignment.BottomLeft:
        case ContentAlignment.BottomCenter:
        case ContentAlignment.BottomRight:
          {
            // With the same numbers, a bottom-aligned band starts at 40 - 14 = 26.
            m_rectangle = new Rectangle(0, (ClientRectangle.Height - (int)sizef.Height), ClientRectangle.Width, (int)sizef.Height);
          } break;
      }
      graphics.Dispose();
    }

    #endregion

    #region Public methods

    /// <summary>
    /// invalidate the control's associated parent rectangle
    /// </summary>
    public virtual void InvalidateParentArea()
    {
      // A control without a parent has no area underneath to repaint.
      if (this.Parent == null)
      {
        return;
      }
      // Location is in the parent's coordinates, so this rectangle is the patch of the parent that
      // this control covers.
      Rectangle rc = new Rectangle(Location, Size);
      this.Parent.Invalidate(rc, true);
    }

    #endregion

    #region Override methods

    protected override System.Windows.Forms.CreateParams CreateParams
    {
      get	// Turn on WS_EX_TRANSPARENT
      {
        System.Windows.Forms.CreateParams cp = base.CreateParams;
        cp.ExStyle |= 0x20;
        return cp;
      }
    }

    protected override void InitLayout()
    {
      base.InitLayout();

      SetAlignment();
      BoundsTextRect();

      // InitLayout uses Parent without a null check, so the control must already be added to a
      // parent when layout starts.
      this.Parent.Paint += new PaintEventHandler(this.Parent_Paint);
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      BoundsTextRect();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Color bf = this.ForeColor;
      if (!this.Enabled)
      {
        // Disabled text is drawn in the system gray-text color instead of ForeColor.
        bf = m_foreColoreDisabled;
      }

      SolidBrush fontBrush = new SolidBrush(bf);
      e.Graphics.DrawString(Text, Font, fontBrush, m_rectangle, m_stringFormat);
      fontBrush.Dispose();
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);

      // The parent is repainted first, so the old text is erased before the control draws over it.
      this.InvalidateParentArea();
      this.Invalidate();
    }

    protected override void OnFontChanged(EventArgs e)
    {
      base.OnFontChanged(e);

      this.BoundsTextRect();
      this.InvalidateParentArea();
      this.Invalidate();
    }

    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);

      this.InvalidateParentArea();
      this.Invalidate();
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);

      this.SetAlignment();
      this.BoundsTextRect();
      this.InvalidateParentArea();
      this.Invalidate();
    }

    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);

      this.SetAlignment();
      this.BoundsTextRect();
      this.InvalidateParentArea();
      this.Invalidate();
    }

    protected override void OnLocationChanged(EventArgs e)
    {
      base.OnLocationChanged(e);

      this.InvalidateParentArea();
      this.Invalidate();
    }

    #endregion

    #region Event handlers

    private void Parent_Paint(Object sender, PaintEventArgs e)
    {
      // The handler removes itself, so only the parent's first paint causes this extra
      // invalidation.
      Invalidate();
      this.Parent.Paint -= new PaintEventHandler(this.Parent_Paint);
    }

    #endregion
  }
}
