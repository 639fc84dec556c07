using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Paints displayText, not Text, so Text keeps the full value for the tooltip.
/// </summary>
public class EllipsisLabel: Label
{
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.ToolTip toolTip;
	String displayText;

	public EllipsisLabel ()
	{
		InitializeComponent ();
		// With AutoSize on, the label would grow to fit Text and nothing would ever be shortened.
		this.AutoSize = false;
	}

	protected override void OnPaint (System.Windows.Forms.PaintEventArgs e)
	{
		Graphics g = e.Graphics;
		SolidBrush sBrush = 
			new SolidBrush (this.ForeColor);

		g.DrawString (displayText, this.Font, sBrush, 0, 0);
	}

	protected override void OnTextChanged (System.EventArgs e)
	{
		using (Graphics g = this.CreateGraphics ()) {
			SizeF size = g.MeasureString (this.Text, this.Font);
			if (size.Width <= this.Width) {
				displayText = Text;
				this.Invalidate ();
			} else {
				if (Text.StartsWith (Localization.ResourceKeys.DS ())) {
					Text = Text.TrimStart (new char[] { '\\' });
					Text = Text.TrimEnd (new char[] { });
				}
				String body = PathHelper2.c (Text);
				size = g.MeasureString (body, this.Font);
				if (size.Width > this.Width) {
					displayText = Text;

					if (body.Length < 5) {
						Invalidate ();
						return;
					}

					SizeF preDots = g.MeasureString (Localization.ResourceKeys.Jm (), Font);
					int index = body.Length / 2;
					// Each pass cuts the middle character twice, measuring after each: 10
					// characters lose index 5, then index 4 of the 9 left. The marker goes at the
					// last cut.
					while ((size.Width + preDots.Width - 1) > this.Width) 
					{
						int ind = body.Length / 2;
						body = body.Remove (ind, 1);
						index = ind;

						size = g.MeasureString (body, this.Font);
						if (size.Width + preDots.Width -1 < this.Width) {
							displayText = body;
							break;
						}

						ind = body.Length / 2;
						body = body.Remove (ind, 1);
						index = ind;
						size = g.MeasureString (body, this.Font);
						if (size.Width + preDots.Width -1 < this.Width) {
							displayText = body;
							break;
						}

					}

					displayText = displayText.Insert (index, Localization.ResourceKeys.Jm ());
					this.Invalidate ();
					return;
				}
				
				// Drops segments outward from the middle; with 6 segments the order is 3, 2, 4, 1,
				// 5, 0. Separators stay, so later counts find the same slot.
				String[] tokens = this.Text.Split (new char[] { '\\' });
				String s = this.Text;
				int l = 1;
				int mod = 2;
				int length = Math.DivRem (tokens.Length, 2, out mod);
				for (int i = 0; i <= length; i++) {
					Math.DivRem (l, 2, out mod);
					if (mod != 0 && i > 0) {
						i--;
					}
					int index = (mod != 0) ? length + i : length - i;
					int a = 0;
					for (int j = 0; j < index; j++) {
						// Searching from a + 1 never counts a match at position 0.
						a = s.IndexOf (Localization.ResourceKeys.DS (), a + 1);
					}

					if (index == 0) {
						s = s.Remove (0, tokens [index].Length);
					} else if (index < tokens.Length - 1) {
						s = s.Remove (a + 1, tokens [index].Length);
					} else {
						s = s.Remove (0, tokens [0].Length);
					}

					body = ShortenPath (s);
					size = g.MeasureString (body, this.Font);
					if (size.Width < this.Width) {
						displayText = body;
						this.Invalidate ();
						break;
					}

					l++;
				}
			}
		}
	}

	private static String ShortenPath (String body)
	{
		int n = body.IndexOf (Localization.ResourceKeys.om ());

		while (n >= 0) {
			body = body.Remove (n + 1, 1);
			n = body.IndexOf (Localization.ResourceKeys.om ());
		}

		n = body.IndexOf (Localization.ResourceKeys.gJ ());
		// No gJ match gives -1, so the marker goes at position 0.
		body = body.Insert (n + 1, Localization.ResourceKeys.Jm ());
		return body;
	}

	void ShowToolTip (object sender, EventArgs e)
	{
		toolTip.Show (this.Text, this);
	}

	protected override void Dispose (bool disposing)
	{
		if (disposing && components != null) {
			components.Dispose ();
		}
		base.Dispose (disposing);
	}

	private void InitializeComponent ()
	{
		this.components = new System.ComponentModel.Container ();
		this.toolTip = new System.Windows.Forms.ToolTip (this.components);
		this.SuspendLayout ();
		this.MouseHover += new System.EventHandler (this.ShowToolTip);
		this.ResumeLayout (false);
	}
}
