/*
 * Edits two limits on backup history, a maximum record count and a maximum age, and moves them
 * between the checkboxes and spin boxes and EngineSettings. LoadSettings and SaveSettings go
 * through the NumberOfRecords and RetentionTime properties. These properties turn an unchecked box
 * into int.MaxValue or TimeSpan.MaxValue, and turn those values back into an unchecked box. The
 * age is shown as a count plus a unit chosen by index in udAgeMeasure. The index-to-days mapping
 * in the getter and the divisibility checks in the setter must stay in step.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Controls
{
	public class HistoryPurgeOptions : UserControl
	{
		private System.ComponentModel.IContainer components;
		private NumericUpDown udNumberOfRecords;
		private Label lblNumberOfRecords;
		private CheckBox cbxNumberOfRecords;
		private DomainUpDown udAgeMeasure;
		private NumericUpDown udAge;
		private Label lblHistoryFileAge;
		private CheckBox cbxExpireTime;
		private Label label1;
		
		public HistoryPurgeOptions()
		{
            InitializeComponent();

			// Index 3 is the days unit, so a new control shows its age in days until RetentionTime
			// is set.
			udAgeMeasure.SelectedIndex = 3;
		}

		public void LoadSettings()
		{
			NumberOfRecords = EngineSettings.Instance.DefaultRetentionNumberOfHistoryRecords;
			RetentionTime = EngineSettings.Instance.HistoryDefaultRetentionTime;
		}

		public void SaveSettings()
		{
			EngineSettings.Instance.DefaultRetentionNumberOfHistoryRecords = NumberOfRecords;
			EngineSettings.Instance.HistoryDefaultRetentionTime = RetentionTime;
		}

		public int NumberOfRecords
		{
			get
			{
				if (cbxNumberOfRecords.Checked)
				{
					return (int)udNumberOfRecords.Value;
				}
				// int.MaxValue stands for no record limit, and the setter unchecks the box for
				// that same value, so the value survives a load and save.
				return int.MaxValue;
			}
			set
			{
				cbxNumberOfRecords.Checked = value != int.MaxValue;

				if (cbxNumberOfRecords.Checked)
				{
					udNumberOfRecords.Value = value;
				}
			}
		}

		public TimeSpan RetentionTime
		{
			get
			{
				if (cbxExpireTime.Checked)
				{
					// Unit indexes are 0 for years (365 days), 1 for months (30), 2 for weeks (7)
					// and 3 for days, and any other index falls through to TimeSpan.MaxValue. For
					// example, a count of 2 with index 1 gives 60 days.
					switch (udAgeMeasure.SelectedIndex)
					{
						case 3:
							return TimeSpan.FromDays((double)udAge.Value);
						case 2:
							return TimeSpan.FromDays((double)udAge.Value * 7);
						case 1:
							return TimeSpan.FromDays((double)udAge.Value * 30);
						case 0:
							return TimeSpan.FromDays((double)udAge.Value * 365);
					}
				}
				return TimeSpan.MaxValue;
			}
			set
			{
				// Zero and MaxValue both mean no age limit, so either one unchecks the box and
				// leaves the spin boxes as they were.
				if (value.Equals(TimeSpan.Zero) || value.Equals(TimeSpan.MaxValue))
				{
					cbxExpireTime.Checked = false;
				}
				else
				{
					cbxExpireTime.Checked = true;
					if ((int)value.TotalDays > 0)
					{
						// Weeks are tried first, then months, then years, and fractional days are
						// truncated. So 14 days gives 2 weeks, 60 gives 2 months and 365 gives 1
						// year, but 210 gives 30 weeks because it is also divisible by 7.
						if ((int)value.TotalDays%7 == 0)
						{
							udAge.Value = (int)value.TotalDays/7;
							udAgeMeasure.SelectedIndex = 2;
						}
						else if ((int)value.TotalDays%30 == 0)
						{
							udAge.Value = (int)value.TotalDays/30;
							udAgeMeasure.SelectedIndex = 1;
						}
						else if ((int)value.TotalDays%365 == 0)
						{
							udAge.Value = (int)value.TotalDays/365;
							udAgeMeasure.SelectedIndex = 0;
						}
						else
						{
							udAge.Value = (int)value.TotalDays;
							udAgeMeasure.SelectedIndex = 3;
						}
					}
					else
					{
						// Any span under one whole day, negative ones included, is shown as 1 day,
						// which is the spin box minimum.
						udAge.Value = 1;
						udAgeMeasure.SelectedIndex = 3;
					}
				}
			}
		}

		private void cbxNumberOfRecords_CheckedChanged(object sender, EventArgs e)
		{
			// The count controls are usable only while the limit is on, and they keep their value
			// while disabled.
			lblNumberOfRecords.Enabled = udNumberOfRecords.Enabled = cbxNumberOfRecords.Checked;
		}

		private void cbxExpireTime_CheckedChanged(object sender, EventArgs e)
		{
			lblHistoryFileAge.Enabled = udAge.Enabled = udAgeMeasure.Enabled = cbxExpireTime.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof (HistoryPurgeOptions));
			udNumberOfRecords = new NumericUpDown();
			lblNumberOfRecords = new Label();
			cbxNumberOfRecords = new CheckBox();
			udAgeMeasure = new DomainUpDown();
			udAge = new NumericUpDown();
			lblHistoryFileAge = new Label();
			cbxExpireTime = new CheckBox();
			label1 = new Label();
			((System.ComponentModel.ISupportInitialize) udNumberOfRecords).BeginInit();
			((System.ComponentModel.ISupportInitialize) udAge).BeginInit();
			SuspendLayout();
			componentResourceManager.ApplyResources(udNumberOfRecords, "udNumberOfRecords");
			NumericUpDown numericUpDown = udNumberOfRecords;
			int[] array = new int[4];
			array[0] = int.MaxValue;
			numericUpDown.Maximum = new decimal(array);
			udNumberOfRecords.Name = "udNumberOfRecords";
			NumericUpDown numericUpDown2 = udNumberOfRecords;
			int[] array2 = new int[4];
			array2[0] = 200;
			numericUpDown2.Value = new decimal(array2);
			componentResourceManager.ApplyResources(lblNumberOfRecords, "lblNumberOfRecords");
			lblNumberOfRecords.Name = "lblNumberOfRecords";
			componentResourceManager.ApplyResources(cbxNumberOfRecords, "cbxNumberOfRecords");
			cbxNumberOfRecords.Name = "cbxNumberOfRecords";
			cbxNumberOfRecords.UseVisualStyleBackColor = true;
			cbxNumberOfRecords.CheckedChanged += cbxNumberOfRecords_CheckedChanged;
			udAgeMeasure.BackColor = System.Drawing.SystemColors.Window;
			componentResourceManager.ApplyResources(udAgeMeasure, "udAgeMeasure");
			udAgeMeasure.Items.Add(componentResourceManager.GetString("udAgeMeasure.Items"));
			udAgeMeasure.Items.Add(componentResourceManager.GetString("udAgeMeasure.Items1"));
			udAgeMeasure.Items.Add(componentResourceManager.GetString("udAgeMeasure.Items2"));
			udAgeMeasure.Items.Add(componentResourceManager.GetString("udAgeMeasure.Items3"));
			udAgeMeasure.Name = "udAgeMeasure";
			udAgeMeasure.ReadOnly = true;
			componentResourceManager.ApplyResources(udAge, "udAge");
			NumericUpDown numericUpDown3 = udAge;
			int[] array3 = new int[4];
			array3[0] = int.MaxValue;
			numericUpDown3.Maximum = new decimal(array3);
			NumericUpDown numericUpDown4 = udAge;
			int[] array4 = new int[4];
			array4[0] = 1;
			numericUpDown4.Minimum = new decimal(array4);
			udAge.Name = "udAge";
			NumericUpDown numericUpDown5 = udAge;
			int[] array5 = new int[4];
			array5[0] = 1;
			numericUpDown5.Value = new decimal(array5);
			componentResourceManager.ApplyResources(lblHistoryFileAge, "lblHistoryFileAge");
			lblHistoryFileAge.Name = "lblHistoryFileAge";
			componentResourceManager.ApplyResources(cbxExpireTime, "cbxExpireTime");
			cbxExpireTime.Name = "cbxExpireTime";
			cbxExpireTime.UseVisualStyleBackColor = true;
			cbxExpireTime.CheckedChanged += cbxExpireTime_CheckedChanged;
			componentResourceManager.ApplyResources(label1, "label1");
			label1.Name = "label1";
			AutoScaleMode = AutoScaleMode.Inherit;
			Controls.Add(label1);
			Controls.Add(udNumberOfRecords);
			Controls.Add(lblNumberOfRecords);
			Controls.Add(cbxNumberOfRecords);
			Controls.Add(udAgeMeasure);
			Controls.Add(udAge);
			Controls.Add(lblHistoryFileAge);
			Controls.Add(cbxExpireTime);
			Name = "HistoryPurgeOptions";
			componentResourceManager.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize) udNumberOfRecords).EndInit();
			((System.ComponentModel.ISupportInitialize) udAge).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
