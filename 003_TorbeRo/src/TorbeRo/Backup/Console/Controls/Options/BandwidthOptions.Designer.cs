using TorbeRo.Shared.Controls;

namespace TorbeRo.Backup.Console.Controls.Options
{
    partial class BandwidthOptions
    {
        private System.ComponentModel.IContainer components = null;

        private BandwidthFlatControl ctlTransferOption;
        private BandwidthFlatControl ctlTransferLocalOption;
        private System.Windows.Forms.CheckBox chkScheduleTransferSpeed;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.ListView lvSchedule;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BandwidthOptions));
            this.ctlTransferOption = new BandwidthFlatControl();
            this.ctlTransferLocalOption = new BandwidthFlatControl();
            this.chkScheduleTransferSpeed = new System.Windows.Forms.CheckBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.lvSchedule = new System.Windows.Forms.ListView();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, UiText.ResourceNames.Cg());
            // 
            // ctlTransferOption
            // 
            resources.ApplyResources(this.ctlTransferOption, UiText.ResourceNames.dQ());
            this.ctlTransferOption.DefaultMaxSpeed = 1000L;
            this.ctlTransferOption.MaxSpeed = 1000L;
            this.ctlTransferOption.Name = UiText.ResourceNames.dQ();
            this.ctlTransferOption.Unlimited = true;
            // 
            // ctlTransferLocalOption
            // 
            resources.ApplyResources(this.ctlTransferLocalOption, UiText.ResourceNames.dq());
            this.ctlTransferLocalOption.DefaultMaxSpeed = 1000L;
            this.ctlTransferLocalOption.MaxSpeed = 1000L;
            this.ctlTransferLocalOption.Name = UiText.ResourceNames.dq();
            this.ctlTransferLocalOption.Unlimited = true;
            // 
            // chkScheduleTransferSpeed
            // 
            resources.ApplyResources(this.chkScheduleTransferSpeed, UiText.ResourceNames.dR());
            this.chkScheduleTransferSpeed.Name = UiText.ResourceNames.dR();
            this.chkScheduleTransferSpeed.UseVisualStyleBackColor = true;
            this.chkScheduleTransferSpeed.CheckedChanged += new System.EventHandler(this.chkScheduleTransferSpeed_CheckedChanged);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, UiText.ResourceNames.dr());
            this.btnAdd.Name = UiText.ResourceNames.dr();
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, UiText.ResourceNames.dS());
            this.btnEdit.Name = UiText.ResourceNames.dS();
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, UiText.ResourceNames.ds());
            this.btnDelete.Name = UiText.ResourceNames.ds();
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // lvSchedule
            // 
            resources.ApplyResources(this.lvSchedule, UiText.ResourceNames.dT());
            this.lvSchedule.MultiSelect = false;
            this.lvSchedule.Name = UiText.ResourceNames.dT();
            this.lvSchedule.ShowItemToolTips = true;
            this.lvSchedule.UseCompatibleStateImageBehavior = false;
            this.lvSchedule.View = System.Windows.Forms.View.List;
            this.lvSchedule.SelectedIndexChanged += new System.EventHandler(this.lvSchedule_SelectedIndexChanged);
            this.lvSchedule.DoubleClick += new System.EventHandler(this.lvSchedule_DoubleClick);
            // 
            // BandwidthOptions
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.lvSchedule);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.chkScheduleTransferSpeed);
            this.Controls.Add(this.ctlTransferLocalOption);
            this.Controls.Add(this.ctlTransferOption);
            resources.ApplyResources(this, UiText.ResourceNames.bY());
            this.Name = UiText.ResourceNames.dt();
            this.Controls.SetChildIndex(this.ctlTransferOption, 0);
            this.Controls.SetChildIndex(this.pictureBox, 0);
            this.Controls.SetChildIndex(this.line, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.ctlTransferLocalOption, 0);
            this.Controls.SetChildIndex(this.chkScheduleTransferSpeed, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.btnEdit, 0);
            this.Controls.SetChildIndex(this.btnDelete, 0);
            this.Controls.SetChildIndex(this.lvSchedule, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
