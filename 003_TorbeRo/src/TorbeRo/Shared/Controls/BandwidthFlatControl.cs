/*
 * A variant of BandwidthControl that applies its own resources to the speed label, the combo box,
 * the max-speed button and itself, and starts with MaxSpeed at 100.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace TorbeRo.Shared.Controls
{
	[Obfuscation]
	public class BandwidthFlatControl : BandwidthControl
	{
		private IContainer components;

		public BandwidthFlatControl()
		{
			this.InitializeComponent();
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(BandwidthFlatControl));
			this.SuspendLayout();
			// 
			// lblKBs
			// 
			resources.ApplyResources(this.lblKBs, "lblKBs");
			// 
			// cmbMaxSpeed
			// 
			resources.ApplyResources(this.cmbMaxSpeed, "cmbMaxSpeed");
			// 
			// rdbMaxSpeed
			// 
			resources.ApplyResources(this.rdbMaxSpeed, "rdbMaxSpeed");
			// 
			// BandwidthFlatControl
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.MaxSpeed = 100L;
			this.Name = "BandwidthFlatControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
