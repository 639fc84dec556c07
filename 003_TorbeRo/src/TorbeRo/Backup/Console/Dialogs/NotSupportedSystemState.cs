namespace TorbeRo.Backup.Console.Dialogs
{
  using System;
  using System.Windows.Forms;

  /// <summary>
  /// Introduces a Dialog to inform tha Offsite Backup does not support backup of System State.
  /// </summary>
  [System.Reflection.Obfuscation]
  public class NotSupportedSystemState : NotSupportedForm
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="NotSupportedSystemState"/> class.
    /// </summary>
    public NotSupportedSystemState()
    {
      // InitializeComponent must run first, because it creates llMSSQL and places it on the form
      // itself.
      this.InitializeComponent();

      // A control has one parent, so adding llMSSQL to flowLayoutPanel1 moves it off the form and
      // into the flow layout.
      this.flowLayoutPanel1.Controls.Add(this.llMSSQL);
    }

    /// <summary>
    /// Shows the specified owner.
    /// </summary>
    /// <param name="owner">The owner.</param>
    public static void Show(IWin32Window owner)
    {
      var message = new NotSupportedSystemState();
      message.MyInitializeComponents();
      // The sound plays before the dialog opens, because ShowDialog blocks until the user closes
      // it.
      System.Media.SystemSounds.Asterisk.Play();
      message.ShowDialog(owner);
    }

    /// <summary>
    /// Organizes the flow layout.
    /// </summary>
    protected override void OrganizeFlowLayout()
    {
      // Add order sets the flow order: linkLabel1, linkLabel2, llMSSQL, then linkLabel3.
      flowLayoutPanel1.Controls.Add(this.linkLabel1);
      flowLayoutPanel1.Controls.Add(this.linkLabel2);
      flowLayoutPanel1.Controls.Add(this.llMSSQL);
      flowLayoutPanel1.Controls.Add(this.linkLabel3);

      // The break after linkLabel1 keeps it alone on the first row, and the other three links flow
      // onto the next row.
      flowLayoutPanel1.SetFlowBreak(this.linkLabel1, true);
    }

    /// <summary>
    /// Handles the LinkClicked event of the linkLabel3 control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
    protected override void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      LinkOpener.Open("http://www.vendor.example/exchange-backup-amazon-s3-azure.aspx");
    }

    /// <summary>
    /// The designer wires this to Click, not LinkClicked, so a click anywhere on the label reaches
    /// it.
    /// </summary>
    private void llMSSQL_Click(object sender, EventArgs e)
    {
      LinkOpener.Open("http://www.vendor.example/sql-backup-amazon-s3-azure.aspx");
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
    protected override void Dispose(bool disposing)
    {
      // base.Dispose must still run, because the inherited form disposes its child controls there.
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotSupportedSystemState));
      this.llMSSQL = new System.Windows.Forms.LinkLabel();
      this.SuspendLayout();
      // 
      // linkLabel1
      // 
      resources.ApplyResources(this.linkLabel1, "linkLabel1");
      // 
      // linkLabel3
      // 
      resources.ApplyResources(this.linkLabel3, "linkLabel3");
      // 
      // llMSSQL
      // 
      resources.ApplyResources(this.llMSSQL, "llMSSQL");
      this.llMSSQL.Name = "llMSSQL";
      this.llMSSQL.TabStop = true;
      this.llMSSQL.UseCompatibleTextRendering = true;
      this.llMSSQL.Click += new System.EventHandler(this.llMSSQL_Click);
      // 
      // NotSupportedSystemState
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.llMSSQL);
      this.Name = "NotSupportedSystemState";
      // 
      // dockPanel1
      // 
      this.Controls.SetChildIndex(this.button, 0);
      // 
      // linkLabel1
      // 
      this.Controls.SetChildIndex(this.linkLabel1, 0);
      // 
      // linkLabel2
      // 
      this.Controls.SetChildIndex(this.linkLabel2, 0);
      // 
      // linkLabel3
      // 
      this.Controls.SetChildIndex(this.linkLabel3, 0);
      // 
      // llMSSQL
      // 
      this.Controls.SetChildIndex(this.llMSSQL, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Link to the SQL Server backup product.
    /// </summary>
    protected System.Windows.Forms.LinkLabel llMSSQL;
  }
}
