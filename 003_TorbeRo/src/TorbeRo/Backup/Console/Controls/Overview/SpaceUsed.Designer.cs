using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls.Overview
{
	partial class SpaceUsed
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpaceUsed));
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.lblSize = new System.Windows.Forms.Label();
			this.lnkRefresh = new System.Windows.Forms.LinkLabel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lblName = new System.Windows.Forms.Label();
			this.lblUsedSpace = new System.Windows.Forms.Label();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.lblCostEstimates = new System.Windows.Forms.Label();
			this.lnkEdit = new System.Windows.Forms.LinkLabel();
			this.lblCost = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			resources.ApplyResources(this.pictureBox, "pictureBox");
			this.pictureBox.Image = global::TorbeRo.Backup.Console.Properties.Resources.amazon32;
			this.pictureBox.Name = "pictureBox";
			this.tableLayoutPanel.SetRowSpan(this.pictureBox, 3);
			this.pictureBox.TabStop = false;
			// 
			// lblSize
			// 
			this.lblSize.AutoEllipsis = true;
			this.lblSize.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblSize, "lblSize");
			this.lblSize.Name = "lblSize";
			// 
			// lnkRefresh
			// 
			this.lnkRefresh.AutoEllipsis = true;
			this.lnkRefresh.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lnkRefresh, "lnkRefresh");
			this.lnkRefresh.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkRefresh.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(86)))), ((int)(((byte)(228)))));
			this.lnkRefresh.Name = "lnkRefresh";
			this.lnkRefresh.TabStop = true;
			this.lnkRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRefresh_LinkClicked);
			// 
			// toolTip
			// 
			this.toolTip.ShowAlways = true;
			this.toolTip.ToolTipTitle = global::TorbeRo.Backup.Console.Properties.Resources.strSpaceUsedToolTipTitle;
			// 
			// lblName
			// 
			this.lblName.AutoEllipsis = true;
			this.lblName.BackColor = System.Drawing.Color.Transparent;
			this.tableLayoutPanel.SetColumnSpan(this.lblName, 2);
			resources.ApplyResources(this.lblName, "lblName");
			this.lblName.Name = "lblName";
			// 
			// lblUsedSpace
			// 
			this.lblUsedSpace.AutoEllipsis = true;
			this.lblUsedSpace.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblUsedSpace, "lblUsedSpace");
			this.lblUsedSpace.Name = "lblUsedSpace";
			// 
			// tableLayoutPanel
			// 
			resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
			this.tableLayoutPanel.Controls.Add(this.lblCostEstimates, 2, 2);
			this.tableLayoutPanel.Controls.Add(this.lnkEdit, 2, 3);
			this.tableLayoutPanel.Controls.Add(this.lblSize, 2, 1);
			this.tableLayoutPanel.Controls.Add(this.pictureBox, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.lblName, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.lblUsedSpace, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.lnkRefresh, 1, 3);
			this.tableLayoutPanel.Controls.Add(this.lblCost, 1, 2);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			// 
			// lblCostEstimates
			// 
			this.lblCostEstimates.AutoEllipsis = true;
			this.lblCostEstimates.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblCostEstimates, "lblCostEstimates");
			this.lblCostEstimates.Name = "lblCostEstimates";
			// 
			// lnkEdit
			// 
			this.lnkEdit.AutoEllipsis = true;
			this.lnkEdit.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lnkEdit, "lnkEdit");
			this.lnkEdit.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkEdit.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(86)))), ((int)(((byte)(228)))));
			this.lnkEdit.Name = "lnkEdit";
			this.lnkEdit.TabStop = true;
			this.lnkEdit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkEdit_LinkClicked);
			// 
			// lblCost
			// 
			this.lblCost.AutoEllipsis = true;
			resources.ApplyResources(this.lblCost, "lblCost");
			this.lblCost.Name = "lblCost";
			// 
			// SpaceUsed
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "SpaceUsed";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.tableLayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Label lblSize;
		private System.Windows.Forms.LinkLabel lnkRefresh;
		private ToolTip toolTip;
		private Label lblName;
		private Label lblUsedSpace;
		private TableLayoutPanel tableLayoutPanel;
		private LinkLabel lnkEdit;
		private Label lblCost;
		private Label lblCostEstimates;
	}
}
