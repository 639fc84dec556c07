/*
 * Small window with one button that forces a garbage collection on demand; its components
 * container is disposed with the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console
{
	public class DebugForm : Form
	{
		System.ComponentModel.IContainer components;
		Button btnGC;

		public DebugForm()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		void InitializeComponent()
		{
			btnGC = new Button();
			SuspendLayout();
			// btnGC
			btnGC.Location = new Point(35, 39);
			btnGC.Name = "btnGC";
			btnGC.Size = new Size(75, 23);
			btnGC.TabIndex = 0;
			btnGC.Text = "GC";
			btnGC.UseVisualStyleBackColor = true;
			btnGC.Click += new EventHandler(this.btnGC_Click);
			// DebugForm
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new Size(614, 306);
			Controls.Add(btnGC);
			Name = "TorbeRo.Backup.Console.DebugForm";
			Text = "TorbeRo.Backup.Console.DebugForm";
			ResumeLayout(false);
		}

		void btnGC_Click(object o, EventArgs e)
		{
			// GC.Collect with no arguments collects all generations.
			GC.Collect();
		}


	}
}
