/*
 * Edits two purge rules: a maximum number of versions and an age limit. It maps them to plain
 * values, where int.MaxValue means no count limit and TimeSpan.MaxValue means no expiry. Each
 * checkbox enables its own inputs. Every input change calls one private delegate, which outside
 * code reaches through VersionChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls
{
	public class PurgeOptions : UserControl
	{
		public void AddPurgeOptionsChanged(EventHandler handler)
		{
			this.PurgeOptionsChanged = (EventHandler)Delegate.Combine(this.PurgeOptionsChanged, handler);
		}

		public void RemovePurgeOptionsChanged(EventHandler handler)
		{
			this.PurgeOptionsChanged = (EventHandler)Delegate.Remove(this.PurgeOptionsChanged, handler);
		}

		public string FileVersionAgeLabelText
		{
			get
			{
				return this.lblFileVersionAge.Text;
			}
			set
			{
				this.lblFileVersionAge.Text = value;
			}
		}

		public string NumberOfVersionsCheckBoxText
		{
			get
			{
				return this.cbxNumberOfVersions.Text;
			}
			set
			{
				this.cbxNumberOfVersions.Text = value;
			}
		}

		public int NumberOfVersions
		{
			get
			{
				if (this.cbxNumberOfVersions.Checked)
				{
					return (int)this.udNumberOfVersions.Value;
				}
				// When the box is unchecked the count is unlimited and reads as int.MaxValue; the
				// spinner keeps its last value but is ignored.
				return int.MaxValue;
			}
			set
			{
				// Both 0 and int.MaxValue mean no limit and uncheck the box. Any other value must
				// lie in the spinner's range of 1 to int.MaxValue, or NumericUpDown throws
				// ArgumentOutOfRangeException.
				this.cbxNumberOfVersions.Checked = (value != 0 && value != int.MaxValue);
				if (this.cbxNumberOfVersions.Checked)
				{
					this.udNumberOfVersions.Value = value;
				}
			}
		}

		public TimeSpan RetentionTime
		{
			get
			{
				if (this.chkExpireTime.Checked)
				{
					decimal value = this.udAge.Value;
					// The index order is years, months, weeks and days, using fixed units of 365,
					// 30 and 7 days; 2 at index 1 gives 60 days. Any other index falls through to
					// TimeSpan.MaxValue.
					switch (this.udAgeMeasure.SelectedIndex)
					{
					case 0:
						return TimeSpan.FromDays((double)value * 365.0);
					case 1:
						return TimeSpan.FromDays((double)value * 30.0);
					case 2:
						return TimeSpan.FromDays((double)value * 7.0);
					case 3:
						return TimeSpan.FromDays((double)value);
					}
				}
				return TimeSpan.MaxValue;
			}
			set
			{
				if (value.Equals(TimeSpan.Zero) || value.Equals(TimeSpan.MaxValue))
				{
					this.chkExpireTime.Checked = false;
					return;
				}
				this.chkExpireTime.Checked = true;
				// Only whole days count, so a positive span under one day, such as 12 hours, shows
				// as 1 day.
				if ((int)value.TotalDays <= 0)
				{
					this.udAge.Value = 1;
					this.udAgeMeasure.SelectedIndex = 3;
					return;
				}
				// Divisibility is tried by 7, then 30, then 365, and the first match wins. So 210
				// days shows as 30 weeks, not 7 months. 730 days shows as 2 years because it
				// divides by neither 7 nor 30.
				if ((int)value.TotalDays % 7 == 0)
				{
					this.udAge.Value = (int)value.TotalDays / 7;
					this.udAgeMeasure.SelectedIndex = 2;
					return;
				}
				if ((int)value.TotalDays % 30 == 0)
				{
					this.udAge.Value = (int)value.TotalDays / 30;
					this.udAgeMeasure.SelectedIndex = 1;
					return;
				}
				if ((int)value.TotalDays % 365 == 0)
				{
					this.udAge.Value = (int)value.TotalDays / 365;
					this.udAgeMeasure.SelectedIndex = 0;
					return;
				}
				this.udAge.Value = (int)value.TotalDays;
				this.udAgeMeasure.SelectedIndex = 3;
			}
		}

		public bool RetentionDeleteLastVersion
		{
			get
			{
				// This is true only when expiry is on and the box is unchecked, so the checkbox
				// holds the inverse of the flag.
				return !this.chkDeleteLastVersion.Checked && this.chkExpireTime.Checked;
			}
			set
			{
				this.chkDeleteLastVersion.Checked = !value;
			}
		}

		public int FileVersionAgeNum
		{
			get
			{
				return (int)this.udAge.Value;
			}
		}

		public string FileVersionAge
		{
			get
			{
				return this.udAgeMeasure.SelectedItem as string;
			}
		}

		public PurgeOptions()
		{
			// The empty delegate keeps the field non-null. The handlers call it without a null
			// check, and setting SelectedIndex below already raises it before anyone has
			// subscribed.
			this.PurgeOptionsChanged = delegate { };
			this.InitializeComponent();
			this.udAgeMeasure.SelectedIndex = 3;
		}

		private void chkExpireTime_CheckedChanged(object sender, EventArgs e)
		{
			// Turning expiry on or off enables or disables the age label, the age spinner, the
			// unit selector and the last-version box together.
			this.lblFileVersionAge.Enabled = (this.udAge.Enabled = (this.udAgeMeasure.Enabled = (this.chkDeleteLastVersion.Enabled = this.chkExpireTime.Checked)));
			this.PurgeOptionsChanged(this, EventArgs.Empty);
		}

		private void cbxNumberOfVersions_CheckedChanged(object sender, EventArgs e)
		{
			this.lblNumberOfVersions.Enabled = (this.udNumberOfVersions.Enabled = this.cbxNumberOfVersions.Checked);
			this.PurgeOptionsChanged(this, EventArgs.Empty);
		}

		private void chkDeleteLastVersion_CheckedChanged(object sender, EventArgs e)
		{
			this.PurgeOptionsChanged(this, EventArgs.Empty);
		}

		private void udNumberOfVersions_ValueChanged(object sender, EventArgs e)
		{
			this.PurgeOptionsChanged(this, EventArgs.Empty);
		}

		private void udAge_ValueChanged(object sender, EventArgs e)
		{
			this.PurgeOptionsChanged(this, EventArgs.Empty);
		}

		private void udAgeMeasure_SelectedItemChanged(object sender, EventArgs e)
		{
			this.PurgeOptionsChanged(this, EventArgs.Empty);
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
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(PurgeOptions));
			this.chkExpireTime = new CheckBox();
			this.lblFileVersionAge = new Label();
			this.udAge = new NumericUpDown();
			this.udAgeMeasure = new DomainUpDown();
			this.cbxNumberOfVersions = new CheckBox();
			this.udNumberOfVersions = new NumericUpDown();
			this.lblNumberOfVersions = new Label();
			this.chkDeleteLastVersion = new CheckBox();
			this.udAge.BeginInit();
			this.udNumberOfVersions.BeginInit();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.chkExpireTime, Localization.ResourceKeys.Kr());
			this.chkExpireTime.Name = Localization.ResourceKeys.Kr();
			this.chkExpireTime.UseVisualStyleBackColor = true;
			this.chkExpireTime.CheckedChanged += this.chkExpireTime_CheckedChanged;
			componentResourceManager.ApplyResources(this.lblFileVersionAge, Localization.ResourceKeys.KS());
			this.lblFileVersionAge.Name = Localization.ResourceKeys.KS();
			componentResourceManager.ApplyResources(this.udAge, Localization.ResourceKeys.iH());
			this.udAge.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
			this.udAge.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.udAge.Name = Localization.ResourceKeys.iH();
			this.udAge.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.udAge.ValueChanged += this.udAge_ValueChanged;
			this.udAgeMeasure.BackColor = System.Drawing.SystemColors.Window;
			componentResourceManager.ApplyResources(this.udAgeMeasure, Localization.ResourceKeys.ie());
			this.udAgeMeasure.Items.Add(componentResourceManager.GetString(Localization.ResourceKeys.iF()));
			this.udAgeMeasure.Items.Add(componentResourceManager.GetString(Localization.ResourceKeys.@if()));
			this.udAgeMeasure.Items.Add(componentResourceManager.GetString(Localization.ResourceKeys.iG()));
			this.udAgeMeasure.Items.Add(componentResourceManager.GetString(Localization.ResourceKeys.ig()));
			this.udAgeMeasure.Name = Localization.ResourceKeys.ie();
			this.udAgeMeasure.ReadOnly = true;
			this.udAgeMeasure.SelectedItemChanged += this.udAgeMeasure_SelectedItemChanged;
			componentResourceManager.ApplyResources(this.cbxNumberOfVersions, Localization.ResourceKeys.Ks());
			this.cbxNumberOfVersions.Name = Localization.ResourceKeys.Ks();
			this.cbxNumberOfVersions.UseVisualStyleBackColor = true;
			this.cbxNumberOfVersions.CheckedChanged += this.cbxNumberOfVersions_CheckedChanged;
			componentResourceManager.ApplyResources(this.udNumberOfVersions, Localization.ResourceKeys.KT());
			this.udNumberOfVersions.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
			this.udNumberOfVersions.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.udNumberOfVersions.Name = Localization.ResourceKeys.KT();
			this.udNumberOfVersions.Value = new decimal(new int[] { 3, 0, 0, 0 });
			this.udNumberOfVersions.ValueChanged += this.udNumberOfVersions_ValueChanged;
			componentResourceManager.ApplyResources(this.lblNumberOfVersions, Localization.ResourceKeys.Kt());
			this.lblNumberOfVersions.Name = Localization.ResourceKeys.Kt();
			componentResourceManager.ApplyResources(this.chkDeleteLastVersion, Localization.ResourceKeys.KU());
			this.chkDeleteLastVersion.Name = Localization.ResourceKeys.KU();
			this.chkDeleteLastVersion.UseVisualStyleBackColor = true;
			this.chkDeleteLastVersion.CheckedChanged += this.chkDeleteLastVersion_CheckedChanged;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.chkDeleteLastVersion);
			this.Controls.Add(this.udNumberOfVersions);
			this.Controls.Add(this.lblNumberOfVersions);
			this.Controls.Add(this.cbxNumberOfVersions);
			this.Controls.Add(this.udAgeMeasure);
			this.Controls.Add(this.udAge);
			this.Controls.Add(this.lblFileVersionAge);
			this.Controls.Add(this.chkExpireTime);
			componentResourceManager.ApplyResources(this, Localization.ResourceKeys.bY());
			this.Name = Localization.ResourceKeys.Ku();
			this.udAge.EndInit();
			this.udNumberOfVersions.EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private EventHandler PurgeOptionsChanged;

		private IContainer components;

		private CheckBox chkExpireTime;

		private Label lblFileVersionAge;

		private NumericUpDown udAge;

		private DomainUpDown udAgeMeasure;

		private CheckBox cbxNumberOfVersions;

		private NumericUpDown udNumberOfVersions;

		private Label lblNumberOfVersions;

		private CheckBox chkDeleteLastVersion;

		public event EventHandler VersionChanged { add { AddPurgeOptionsChanged(value); } remove { RemovePurgeOptionsChanged(value); } }
	}
}
