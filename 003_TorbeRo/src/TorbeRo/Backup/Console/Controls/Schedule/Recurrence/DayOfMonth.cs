/*
 * Wraps a day spinner limited to 1 through 31. It exposes the day as an int and raises Changed
 * whenever the spinner's value changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls.Schedule.Recurrence
{
	public class DayOfMonth : UserControl
	{
		public void AddChanged(EventHandler handler)
		{
			this.Changed = (EventHandler)Delegate.Combine(this.Changed, handler);
		}

		public void RemoveChanged(EventHandler handler)
		{
			this.Changed = (EventHandler)Delegate.Remove(this.Changed, handler);
		}

		private void nuDayOfMonth_ValueChanged(object sender, EventArgs e)
		{
			// No default delegate is assigned, so this check skips the call when nobody has
			// subscribed.
			if (this.Changed != null)
			{
				this.Changed(this, EventArgs.Empty);
			}
		}

		public DayOfMonth()
		{
			this.InitializeComponent();
		}

		public int Day
		{
			get
			{
				return Convert.ToInt32(this.nuDayOfMonth.Value);
			}
			set
			{
				decimal d = Convert.ToDecimal(value);
				// A value outside the spinner's range of 1 to 31 becomes 1 instead of throwing; 0
				// and 32 both become 1.
				if (d < this.nuDayOfMonth.Minimum || d > this.nuDayOfMonth.Maximum)
				{
					d = 1;
				}
				this.nuDayOfMonth.Value = d;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DayOfMonth));
			this.nuDayOfMonth = new NumericUpDown();
			this.lblDayDayOfMonth = new Label();
			this.nuDayOfMonth.BeginInit();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.nuDayOfMonth, Localization.ResourceKeys.KV());
			this.nuDayOfMonth.Maximum = new decimal(new int[] { 31, 0, 0, 0 });
			this.nuDayOfMonth.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.nuDayOfMonth.Name = Localization.ResourceKeys.KV();
			this.nuDayOfMonth.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.nuDayOfMonth.ValueChanged += this.nuDayOfMonth_ValueChanged;
			componentResourceManager.ApplyResources(this.lblDayDayOfMonth, Localization.ResourceKeys.Kv());
			this.lblDayDayOfMonth.Name = Localization.ResourceKeys.Kv();
			componentResourceManager.ApplyResources(this, Localization.ResourceKeys.bY());
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.nuDayOfMonth);
			this.Controls.Add(this.lblDayDayOfMonth);
			this.Name = Localization.ResourceKeys.KW();
			this.nuDayOfMonth.EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private EventHandler Changed;

		private IContainer components;

		private NumericUpDown nuDayOfMonth;

		private Label lblDayDayOfMonth;
	}
}
