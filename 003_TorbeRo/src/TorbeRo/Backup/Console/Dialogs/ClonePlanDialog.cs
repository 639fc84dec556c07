/*
 * Asks for a plan name; OK is enabled only while the name is non-empty.
 */
using System;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Dialogs
{
	public class ClonePlanDialog : BaseDialog
	{
		public ClonePlanDialog()
		{
			InitializeComponent();
		}

		public string PlanName
		{
			get { return txtPlanName.Text; }
			set { txtPlanName.Text = value; }
		}

		void txtPlanName_TextChanged(object sender, System.EventArgs e)
		{
			// Setting PlanName from code raises TextChanged when the text differs, so OK follows
			// names set by code as well as typed ones; a name of only spaces still enables it.
			btnOK.Enabled = !string.IsNullOrEmpty(PlanName);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region private void InitializeComponent()

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClonePlanDialog));
            this.txtPlanName = new System.Windows.Forms.TextBox();
            this.lblPlanName = new System.Windows.Forms.Label();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // txtPlanName
            // 
            resources.ApplyResources(this.txtPlanName, "txtPlanName");
            this.txtPlanName.Name = "txtPlanName";
            this.txtPlanName.TextChanged += new System.EventHandler(this.txtPlanName_TextChanged);
            // 
            // lblPlanName
            // 
            resources.ApplyResources(this.lblPlanName, "lblPlanName");
            this.lblPlanName.Name = "lblPlanName";
            // 
            // ClonePlanDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblPlanName);
            this.Controls.Add(this.txtPlanName);
            this.Name = "ClonePlanDialog";
            this.Controls.SetChildIndex(this.txtPlanName, 0);
            this.Controls.SetChildIndex(this.lblPlanName, 0);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox txtPlanName;
		private System.Windows.Forms.Label lblPlanName;
	}
}
