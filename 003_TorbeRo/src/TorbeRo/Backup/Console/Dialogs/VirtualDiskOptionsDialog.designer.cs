using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console;
using TorbeRo.Backup.Console.Dialogs;

namespace TorbeRo.Backup.Console.Dialogs
{
  public partial class VirtualDiskOptionsDialog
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

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VirtualDiskOptionsDialog));
      this.virtualDiskOptions1 = new TorbeRo.Backup.Console.Controls.Options.VirtualDiskOptions();
      this.tabControl.SuspendLayout();
      this.tabGeneral.SuspendLayout();
      this.ButtonsPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl
      // 
      resources.ApplyResources(this.tabControl, "tabControl");
      // 
      // tabGeneral
      // 
      this.tabGeneral.Controls.Add(this.virtualDiskOptions1);
      resources.ApplyResources(this.tabGeneral, "tabGeneral");
      // 
      // btnApply
      // 
      resources.ApplyResources(this.btnApply, "btnApply");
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
      // virtualDiskOptions1
      // 
      resources.ApplyResources(this.virtualDiskOptions1, "virtualDiskOptions1");
      this.virtualDiskOptions1.CustomTabControl = null;
      this.virtualDiskOptions1.SelectedDriveLetter = "Z";
      this.virtualDiskOptions1.IsChanged = false;
      this.virtualDiskOptions1.IsInit = false;
      this.virtualDiskOptions1.VirtualDiskEnabled = false;
      this.virtualDiskOptions1.Name = "virtualDiskOptions1";
      this.virtualDiskOptions1.TabPage = null;
      // 
      // VirtualDiskOptionsDialog
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "VirtualDiskOptionsDialog";
      this.tabControl.ResumeLayout(false);
      this.tabGeneral.ResumeLayout(false);
      this.ButtonsPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private TorbeRo.Backup.Console.Controls.Options.VirtualDiskOptions virtualDiskOptions1;
  }
}
