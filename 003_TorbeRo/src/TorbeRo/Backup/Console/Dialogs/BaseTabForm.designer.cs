using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console;
using TorbeRo.Backup.Console.Dialogs;

namespace TorbeRo.Backup.Console.Dialogs
{
  public partial class BaseTabForm
  {
    private IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    
    #region Designer-generated source code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseTabForm));
      this.tabControl = new DeferredTabControl();
      this.tabGeneral = new System.Windows.Forms.TabPage();
      this.btnApply = new System.Windows.Forms.Button();
      this.ButtonsPanel.SuspendLayout();
      this.tabControl.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // bottomLine
      // 
      resources.ApplyResources(this.bottomLine, "bottomLine");
      // 
      // ButtonsPanel
      // 
      this.ButtonsPanel.Controls.Add(this.btnApply);
      resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
      this.ButtonsPanel.Controls.SetChildIndex(this.btnOK, 0);
      this.ButtonsPanel.Controls.SetChildIndex(this.btnApply, 0);
      this.ButtonsPanel.Controls.SetChildIndex(this.btnCancel, 0);
      this.ButtonsPanel.Controls.SetChildIndex(this.bottomLine, 0);
      // 
      // tabControl
      // 
      resources.ApplyResources(this.tabControl, "tabControl");
      this.tabControl.Controls.Add(this.tabGeneral);
      this.tabControl.SetPendingTabPage(null);
      this.tabControl.SetSuppressed(false);
      this.tabControl.Name = "tabControl";
      this.tabControl.SelectedIndex = 0;
      this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
      // 
      // tabGeneral
      // 
      resources.ApplyResources(this.tabGeneral, "tabGeneral");
      this.tabGeneral.Name = "tabGeneral";
      this.tabGeneral.UseVisualStyleBackColor = true;
      // 
      // btnApply
      // 
      resources.ApplyResources(this.btnApply, "btnApply");
      this.btnApply.Name = "btnApply";
      this.btnApply.UseVisualStyleBackColor = true;
      this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
      // 
      // BaseTabForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tabControl);
      this.Name = "BaseTabForm";
      this.Load += new System.EventHandler(this.BaseTabForm_Load);
      this.Controls.SetChildIndex(this.ButtonsPanel, 0);
      this.Controls.SetChildIndex(this.tabControl, 0);
      this.ButtonsPanel.ResumeLayout(false);
      this.tabControl.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
   
    protected DeferredTabControl tabControl;
    protected TabPage tabGeneral;
    protected Button btnApply;
  }
}
