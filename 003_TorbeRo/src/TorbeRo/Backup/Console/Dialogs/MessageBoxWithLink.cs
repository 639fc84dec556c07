using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
namespace TorbeRo.Backup.Console.Dialogs {
  /// <summary>
  /// Window with LinkLabel instead of Label for MessageBox
  /// </summary>
  [System.Reflection.Obfuscation]
  public class MessageBoxWithLink : Form {
    /// <summary>
    /// Target handed to LinkOpener.A on click; it is never set by the constructor, so callers
    /// assign Link before showing the box.
    /// </summary>
    private string m_link;

    /// <summary>
    /// Text that should be formatted
    /// </summary>
    public string MessageText {
      // The visible message is the link label's own text, so LinkArea offsets count into this
      // string; reset LinkArea after changing it.
      get { return linkLabel.Text; }
      set { linkLabel.Text = value; }
    }

    /// <summary>
    /// LinkLabel properties LinkArea
    /// </summary>
    public LinkArea LinkArea {
      get { return linkLabel.LinkArea; }
      set { linkLabel.LinkArea = value; }
    }

    /// <summary>
    /// Link Text
    /// </summary>
    public string Link {
      get { return m_link; }
      set { m_link = value; }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public MessageBoxWithLink() {
      InitializeComponent();
      MyInitializeComponents();
    }

    /// <summary>
    /// The window caption is set here rather than in resources so it always follows
    /// EngineSettings.ProductName.
    /// </summary>
    private void MyInitializeComponents() {
      Text = EngineSettings.ProductName;
    }

    /// <summary>
    /// Opens the URL from Link property on click upon linkLabel
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected virtual void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      // Opens m_link as stored; the clicked LinkLabel.Link data is ignored, so every link area on
      // the label leads to the same target.
      LinkOpener.Open(m_link);      
    }

    /// <summary>
    /// Plays the system asterisk sound when the box loads, as a standard message box would.
    /// </summary>
    private void MessageBoxWithLink_Load(object sender, EventArgs e) {
      System.Media.SystemSounds.Asterisk.Play();
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageBoxWithLink));
      this.button = new System.Windows.Forms.Button();
      this.linkLabel = new System.Windows.Forms.LinkLabel();
      this.pictureBox = new System.Windows.Forms.PictureBox();
      this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
      this.tableLayoutPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // button
      // 
      resources.ApplyResources(this.button, "button");
      this.tableLayoutPanel.SetColumnSpan(this.button, 2);
      this.button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.button.Name = "button";
      this.button.UseVisualStyleBackColor = true;
      // 
      // linkLabel
      // 
      resources.ApplyResources(this.linkLabel, "linkLabel");
      this.linkLabel.Name = "linkLabel";
      this.linkLabel.TabStop = true;
      this.linkLabel.UseCompatibleTextRendering = true;
      this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
      // 
      // pictureBox
      // 
      resources.ApplyResources(this.pictureBox, "pictureBox");
      this.pictureBox.Image = global::TorbeRo.Backup.Console.Properties.Resources.Warning_32x32;
      this.pictureBox.Name = "pictureBox";
      this.pictureBox.TabStop = false;
      // 
      // tableLayoutPanel
      // 
      resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
      this.tableLayoutPanel.Controls.Add(this.pictureBox, 0, 0);
      this.tableLayoutPanel.Controls.Add(this.button, 0, 1);
      this.tableLayoutPanel.Controls.Add(this.linkLabel, 1, 0);
      this.tableLayoutPanel.Name = "tableLayoutPanel";
      // 
      // MessageBoxWithLink
      // 
      this.AcceptButton = this.button;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.button;
      this.Controls.Add(this.tableLayoutPanel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "MessageBoxWithLink";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.MessageBoxWithLink_Load);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
      this.tableLayoutPanel.ResumeLayout(false);
      this.tableLayoutPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

    /// <summary>
    /// Button
    /// </summary>
    private Button button;

    /// <summary>
    /// PictureBox
    /// </summary>
    private PictureBox pictureBox;

    /// <summary>
    /// LinkLabel
    /// </summary>
    protected LinkLabel linkLabel;

    /// <summary>
    /// TableLayoutPanel
    /// </summary>
    private TableLayoutPanel tableLayoutPanel;
  }
}
