/*
 * Base form for a diagnostic dialog. On Load it starts a cancellable BackgroundWorker whose
 * virtual worker_DoWork collects environment text, and the completion handler either shows an
 * error or puts the text in the read-only box and revalidates. The name, email and message boxes
 * drive IsValid, which enables Send only when the inputs look complete. Send calls the virtual
 * CallReportIssueService; a subclass locks the form with LockControls and later calls
 * submitCompleted, which unlocks it, reports the result, deletes the zipname file and closes.
 * While locked, keystrokes are discarded and closing is refused.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using TorbeRo.Base;
using TorbeRo.Shared.Controls;

namespace TorbeRo.Shared.Dialogs {
  using LicenseManager = System.ComponentModel.LicenseManager;
  [System.Reflection.Obfuscation( Exclude = true )]
  public class Diagnostic : Form {

    /// <summary>
    /// Flag for showing Link to open options Logging
    /// </summary>
    public bool ShowLinkToLog {
      set {
        lnkLoggingOptions.Visible = value;
      }
    }

    /// <summary>
    /// Created in the Load handler, so it stays null in design mode and before Load; FormClosing
    /// checks for null.
    /// </summary>
    private BackgroundWorker m_worker = null;
    /// <summary>
    /// True while a submission runs; it makes the key handlers discard input and FormClosing
    /// cancel.
    /// </summary>
    private bool m_isLocked;
    /// <summary>
    /// Always set together with m_isLocked; keeps Send from starting a second submission while one
    /// runs.
    /// </summary>
    private bool m_processed;
    /// <summary>
    /// When this names an existing file, submitCompleted deletes it.
    /// </summary>
    protected string zipname;
    protected string strThankYouForFeedback;
    protected bool showRequestCounters;

    private System.ComponentModel.IContainer components;
    protected System.Windows.Forms.Label splitLine1;
    private System.Windows.Forms.Label bottomLine;
    private System.Windows.Forms.Label lblDescription;
    private System.Windows.Forms.Label line;
    private System.Windows.Forms.PictureBox pictureBox;
    private System.Windows.Forms.Label lblSummary;
    private System.Windows.Forms.LinkLabel lnkLoggingOptions;
    private TextBoxReadOnly rtxtInfo;
    protected System.Windows.Forms.TextBox textUserEmail;
    protected System.Windows.Forms.TextBox textUserName;
    private System.Windows.Forms.Label lblLogDescription;
    protected System.Windows.Forms.SplitContainer splitContainer;
    protected System.Windows.Forms.LinkLabel lnkShowLog;
    protected System.Windows.Forms.LinkLabel lnkOpenInFolder;
    protected System.Windows.Forms.Label splitLine2;
    protected System.Windows.Forms.Label lblEmail;
    protected System.Windows.Forms.Label lblName;
    protected System.Windows.Forms.TextBox textBox;
    protected System.Windows.Forms.Label lblMessage;
    private BlockControl blockControl;
    protected System.Windows.Forms.Button btnSend;
    protected System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.TableLayoutPanel tableLayoutDescription;
    protected System.Windows.Forms.Panel panel1;

    /// <summary>
    /// Default constructor
    /// </summary>
    public Diagnostic() {
      InitializeComponent();
      // In the designer only the layout is built; the runtime setup below is skipped.
      if ( LicenseManager.UsageMode == LicenseUsageMode.Designtime ) {
        return;
      }
      // Brought to the front so that, when LockControls shows it, it lies over the other controls.
      blockControl.BringToFront();
      splitContainer.Panel1MinSize = 230;
      splitContainer.Panel2MinSize = 190;

      // These virtual calls run the subclass overrides before the subclass constructor body, so
      // overrides can rely only on field initializers and the controls built above.
      FillUserNameEmail();

      MyInitializeComponent();

      // Stretches the info box to end 3 pixels above the logging-options link: with the link at
      // top 300 and the box at top 40, the height becomes 257.
      rtxtInfo.Height = lnkLoggingOptions.Top - rtxtInfo.Top - 3;
      // validate 
      textBox_TextChanged( null, null );
    }

    protected virtual void MyInitializeComponent() {
    }

    protected virtual void FillUserNameEmail() {

    }
    /// <summary>
    /// Block dialog controls became "busy"
    /// </summary>
    /// <param name="isLock">Status of the dialog busy</param>
    protected void LockControls( bool isLock ) {
      // Layout is suspended so that all visibility and tab-stop changes take effect in one pass.
      this.SuspendLayout();
      blockControl.Visible = isLock;
      m_isLocked = isLock;

      // Clearing tab stops keeps keyboard focus off the controls beneath the overlay while busy.
      rtxtInfo.TabStop = !isLock;
      lnkLoggingOptions.TabStop = !isLock;
      textUserName.TabStop = !isLock;
      textUserEmail.TabStop = !isLock;
      textBox.TabStop = !isLock;
      lnkShowLog.TabStop = !isLock;
      lnkOpenInFolder.TabStop = !isLock;
      btnSend.TabStop = !isLock;
      btnClose.TabStop = !isLock;

      m_processed = isLock;
      this.ResumeLayout();
    }

    protected virtual void CallReportIssueService() {
    }

    protected void submitCompleted( Exception e ) {
      // Unlocks first, because FormClosing would otherwise cancel the Close call at the end.
      LockControls( false );

      // Check result of operation
      if ( ( e is OperationCanceledException ) == false ) {
        // NOT BACKGROUND THREAD!!!
        string message;

        // Reached for every outcome except cancellation: null means success and shows the
        // thank-you text, any other error shows its own message.
        if ( e == null ) {
          message = strThankYouForFeedback;
        }
        else {
          message = e.Message;
        }

        MessageBox.Show( this, message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
      }

      // Deletion errors are swallowed so a missing or locked file does not stop the form from
      // closing.
      try {
        if ( !string.IsNullOrEmpty( zipname ) && File.Exists( zipname ) ) {
          File.Delete( zipname );
        }
      }
      catch (Exception) {
      }

      this.Close();

    }

    // Performing Simple Validaiton for email address, username, and subject
    private void IsValid() {
      // Send starts disabled and each failed rule returns at once. A hidden name box is not
      // required, and the message must contain more than whitespace.
      btnSend.Enabled = false;

      //BUG 20576, need a check if the name text box is visible
      if ( textUserName.Visible && String.Equals( textUserName.Text.Trim(), string.Empty ) ) {
        return;
      }
      // BUG 21616, Message can't be empty
      if ( string.IsNullOrEmpty( textBox.Text.Trim() ) ) {
        return;
      }
      // check email value for length, and presence of "." character
      if ( this.textUserEmail.Text.Trim().Length < 3 || !this.textUserEmail.Text.Contains( "@" ) || !this.textUserEmail.Text.Contains( "." ) ) {
        return;
      }
      // Email check example: "a@b" fails for lack of a dot, while "a.@" passes, because only the
      // trimmed length and the presence of "@" and "." are tested.
      btnSend.Enabled = true;
    }

    protected override void OnKeyDown( KeyEventArgs e ) {
      // KeyPreview is on, so the form receives keys before its controls; while locked, keys typed
      // into any control are discarded.
      if ( this.m_isLocked ) {
        e.SuppressKeyPress = true;
        e.Handled = true;
        return;
      }
      base.OnKeyDown( e );
    }

    protected override void OnKeyPress( KeyPressEventArgs e ) {
      if ( this.m_isLocked ) {
        e.Handled = true;
        return;
      }
      base.OnKeyPress( e );
    }

    protected override void OnKeyUp( KeyEventArgs e ) {
      if ( this.m_isLocked ) {
        e.SuppressKeyPress = true;
        e.Handled = true;
        return;
      }
      base.OnKeyUp( e );
    }

    private void Diagnostic_Load( object sender, EventArgs e ) {
      if ( LicenseManager.UsageMode == LicenseUsageMode.Designtime ) {
        return;
      }

      // Creating worker with cancelation
      this.m_worker = new BackgroundWorker();
      m_worker.WorkerSupportsCancellation = true;
      // Assigning event handler for working code execution
      m_worker.DoWork += worker_DoWork;
      // Assigning event handler raised when operation completed
      m_worker.RunWorkerCompleted += worker_RunWorkerCompleted;
      m_worker.RunWorkerAsync();

    }
    /// <summary>
    /// Should be raisen after log processing.
    /// </summary>
    private void worker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e ) {
      // Returns before reading Result, which a BackgroundWorker does not allow on a cancelled run;
      // the info box stays empty.
      if ( e.Cancelled ) {
        return;
      }
      if ( e.Result is Exception ) {
        MessageBox.Show( ( (Exception) e.Result ).Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error );
      }
      if ( e.Result is string ) {
        rtxtInfo.Text = (string) e.Result;
        IsValid();
      }

    }
    /// <summary>
    /// Collects environment information
    /// </summary>
    protected virtual void worker_DoWork( object sender, DoWorkEventArgs e ) {
      try {
        // specific log functions
        var worker = (BackgroundWorker) sender;
        string environment = TordaFenLogger.GetEnvironmentInfo( showRequestCounters );
        e.Result = environment; // placing string with logfiles information to Result
        // Cancellation is checked only after collecting has finished, so the work itself is never
        // cut short; the result is then treated as cancelled.
        if ( worker.CancellationPending ) {
          e.Cancel = true;
        }
      }
      catch ( Exception ex ) {
        // The exception is passed as the result so the completion handler, on the UI thread, can
        // show its message.
        e.Result = ex; // placing exception to Result
      }
    }

    private void Diagnostic_FormClosing( object sender, FormClosingEventArgs e ) {
      if ( LicenseManager.UsageMode == LicenseUsageMode.Designtime ) {
        return;
      }
      // Prevent close form when background operation in progress
      e.Cancel = m_isLocked;

      if ( m_isLocked ) {
        return;
      }
      // unlock cancellation flag
      if ( m_worker!=null && m_worker.IsBusy ) {
        m_worker.CancelAsync();
      }
    }

    private void lnkShowLog_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e ) {
      this.Cursor = Cursors.WaitCursor;
      // Writes buffered events at Debug level to the log file first, so the file opened next
      // contains them.
      TordaFenLogger.SaveInMemoryEvents( LoggingLevel.Debug );
      // define memoryLog for later info processing
      var memoryLog = new FileInfo( TordaFenLogger.LogFileName );
      // If the file does not exist, nothing opens and no message is shown.
      if ( memoryLog.Exists ) {
        var startInfo = new System.Diagnostics.ProcessStartInfo( memoryLog.FullName );
        try {
          // Opens the file with the program the shell associates with it.
          System.Diagnostics.Process.Start( startInfo );
        }
        catch ( Exception ex ) {
          MessageBox.Show( this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error );
          this.Cursor = Cursors.Default;
        }
      }
      this.Cursor = Cursors.Default;
    }

    private void lnkOpenInFolder_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e ) {
      this.Cursor = Cursors.WaitCursor;
      TordaFenLogger.SaveInMemoryEvents( LoggingLevel.Debug );
      // define memoryLog for later info processing
      var memoryLog = new FileInfo( TordaFenLogger.LogFileName );
      // The folder holding the log file is opened only when both the file and its directory exist.
      if ( memoryLog.Exists && memoryLog.Directory != null ) {
        var startInfo = new System.Diagnostics.ProcessStartInfo( memoryLog.Directory.FullName );
        try {
          System.Diagnostics.Process.Start( startInfo );
        }
        catch ( Exception ex ) {
          MessageBox.Show( this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error );
          this.Cursor = Cursors.Default;
        }
      }
      this.Cursor = Cursors.Default;
    }

    protected virtual void lnkLoggingOptions_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e ) {
    }

    protected virtual void textBox_TextChanged( object sender, EventArgs e ) {
      IsValid();
    }

    private void btnSend_Click( object sender, EventArgs e ) {
      // Clicks are ignored while a submission is already running.
      if ( !m_processed ) {
        CallReportIssueService();
      }
      // Resetting DialogResult keeps the modal form open after the click; it closes later through
      // submitCompleted.
      this.DialogResult = DialogResult.None;
    }

    protected override void Dispose( bool disposing ) {
      if ( disposing && ( components != null ) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(Diagnostic));
      this.btnSend = new System.Windows.Forms.Button();
      this.bottomLine = new System.Windows.Forms.Label();
      this.lblDescription = new System.Windows.Forms.Label();
      this.line = new System.Windows.Forms.Label();
      this.pictureBox = new System.Windows.Forms.PictureBox();
      this.lblSummary = new System.Windows.Forms.Label();
      this.lnkLoggingOptions = new System.Windows.Forms.LinkLabel();
      this.btnClose = new System.Windows.Forms.Button();
      this.textUserEmail = new System.Windows.Forms.TextBox();
      this.textUserName = new System.Windows.Forms.TextBox();
      this.lblEmail = new System.Windows.Forms.Label();
      this.lblName = new System.Windows.Forms.Label();
      this.textBox = new System.Windows.Forms.TextBox();
      this.lblMessage = new System.Windows.Forms.Label();
      this.lblLogDescription = new System.Windows.Forms.Label();
      this.splitContainer = new System.Windows.Forms.SplitContainer();
      this.splitLine1 = new System.Windows.Forms.Label();
      this.rtxtInfo = new TorbeRo.Shared.Controls.TextBoxReadOnly();
      this.tableLayoutDescription = new System.Windows.Forms.TableLayoutPanel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.lnkShowLog = new System.Windows.Forms.LinkLabel();
      this.lnkOpenInFolder = new System.Windows.Forms.LinkLabel();
      this.splitLine2 = new System.Windows.Forms.Label();
      this.blockControl = new TorbeRo.Shared.Controls.BlockControl();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
      this.splitContainer.Panel1.SuspendLayout();
      this.splitContainer.Panel2.SuspendLayout();
      this.splitContainer.SuspendLayout();
      this.tableLayoutDescription.SuspendLayout();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnSend
      // 
      resources.ApplyResources(this.btnSend, "btnSend");
      this.btnSend.Name = "btnSend";
      this.btnSend.UseVisualStyleBackColor = true;
      this.btnSend.Click += new System.EventHandler( this.btnSend_Click );
      // 
      // bottomLine
      // 
      resources.ApplyResources(this.bottomLine, "bottomLine");
      this.bottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.bottomLine.Name = "bottomLine";
      // 
      // lblDescription
      // 
      resources.ApplyResources(this.lblDescription, "lblDescription");
      this.lblDescription.Name = "lblDescription";
      // 
      // line
      // 
      resources.ApplyResources(this.line, "line");
      this.line.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.line.Name = "line";
      // 
      // pictureBox
      // 
      resources.ApplyResources(this.pictureBox, "pictureBox");
      this.pictureBox.Name = "pictureBox";
      this.pictureBox.TabStop = false;
      // 
      // lblSummary
      // 
      resources.ApplyResources(this.lblSummary, "lblSummary");
      this.lblSummary.Name = "lblSummary";
      // 
      // lnkLoggingOptions
      // 
      resources.ApplyResources(this.lnkLoggingOptions, "lnkLoggingOptions");
      this.lnkLoggingOptions.Name = "lnkLoggingOptions";
      this.lnkLoggingOptions.TabStop = true;
      this.lnkLoggingOptions.UseCompatibleTextRendering = true;
      this.lnkLoggingOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.lnkLoggingOptions_LinkClicked );
      // 
      // btnClose
      // 
      resources.ApplyResources(this.btnClose, "btnClose");
      this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnClose.Name = "btnClose";
      this.btnClose.UseVisualStyleBackColor = true;
      // 
      // textUserEmail
      // 
      resources.ApplyResources(this.textUserEmail, "textUserEmail");
      this.textUserEmail.Name = "textUserEmail";
      this.textUserEmail.TextChanged += new System.EventHandler( this.textBox_TextChanged );
      // 
      // textUserName
      // 
      resources.ApplyResources(this.textUserName, "textUserName");
      this.textUserName.Name = "textUserName";
      this.textUserName.TextChanged += new System.EventHandler( this.textBox_TextChanged );
      // 
      // lblEmail
      // 
      resources.ApplyResources(this.lblEmail, "lblEmail");
      this.lblEmail.Name = "lblEmail";
      // 
      // lblName
      // 
      resources.ApplyResources(this.lblName, "lblName");
      this.lblName.Name = "lblName";
      // 
      // textBox
      // 
      this.textBox.AcceptsReturn = true;
      resources.ApplyResources(this.textBox, "textBox");
      this.textBox.Name = "textBox";
      this.textBox.TextChanged += new System.EventHandler( this.textBox_TextChanged );
      // 
      // lblMessage
      // 
      resources.ApplyResources(this.lblMessage, "lblMessage");
      this.lblMessage.Name = "lblMessage";
      // 
      // lblLogDescription
      // 
      resources.ApplyResources(this.lblLogDescription, "lblLogDescription");
      this.lblLogDescription.Name = "lblLogDescription";
      // 
      // splitContainer
      // 
      resources.ApplyResources(this.splitContainer, "splitContainer");
      this.splitContainer.Name = "splitContainer";
      // 
      // splitContainer.Panel1
      // 
      this.splitContainer.Panel1.Controls.Add(this.splitLine1);
      this.splitContainer.Panel1.Controls.Add(this.lblSummary);
      this.splitContainer.Panel1.Controls.Add(this.rtxtInfo);
      this.splitContainer.Panel1.Controls.Add(this.lnkLoggingOptions);
      this.splitContainer.Panel1.Controls.Add(this.lblName);
      this.splitContainer.Panel1.Controls.Add(this.textUserEmail);
      this.splitContainer.Panel1.Controls.Add(this.lblEmail);
      this.splitContainer.Panel1.Controls.Add(this.textUserName);
      // 
      // splitContainer.Panel2
      // 
      this.splitContainer.Panel2.Controls.Add(this.tableLayoutDescription);
      this.splitContainer.Panel2.Controls.Add(this.splitLine2);
      // 
      // splitLine1
      // 
      resources.ApplyResources(this.splitLine1, "splitLine1");
      this.splitLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.splitLine1.Name = "splitLine1";
      // 
      // rtxtInfo
      // 
      resources.ApplyResources(this.rtxtInfo, "rtxtInfo");
      this.rtxtInfo.Name = "rtxtInfo";
      // 
      // tableLayoutDescription
      // 
      resources.ApplyResources(this.tableLayoutDescription, "tableLayoutDescription");
      this.tableLayoutDescription.Controls.Add(this.panel1, 0, 3);
      this.tableLayoutDescription.Controls.Add(this.lblMessage, 0, 0);
      this.tableLayoutDescription.Controls.Add(this.textBox, 0, 1);
      this.tableLayoutDescription.Controls.Add(this.lblLogDescription, 0, 2);
      this.tableLayoutDescription.Name = "tableLayoutDescription";
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.lnkShowLog);
      this.panel1.Controls.Add(this.lnkOpenInFolder);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // lnkShowLog
      // 
      resources.ApplyResources(this.lnkShowLog, "lnkShowLog");
      this.lnkShowLog.Name = "lnkShowLog";
      this.lnkShowLog.TabStop = true;
      this.lnkShowLog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.lnkShowLog_LinkClicked );
      // 
      // lnkOpenInFolder
      // 
      resources.ApplyResources(this.lnkOpenInFolder, "lnkOpenInFolder");
      this.lnkOpenInFolder.Name = "lnkOpenInFolder";
      this.lnkOpenInFolder.TabStop = true;
      this.lnkOpenInFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.lnkOpenInFolder_LinkClicked );
      // 
      // splitLine2
      // 
      this.splitLine2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      resources.ApplyResources(this.splitLine2, "splitLine2");
      this.splitLine2.Name = "splitLine2";
      // 
      // blockControl
      // 
      resources.ApplyResources(this.blockControl, "blockControl");
      this.blockControl.BackColor = System.Drawing.SystemColors.Control;
      this.blockControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
      this.blockControl.Name = "blockControl";
      this.blockControl.TabStop = false;
      this.blockControl.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
      // 
      // Diagnostic
      // 
      this.AcceptButton = this.btnSend;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnClose;
      this.Controls.Add(this.splitContainer);
      this.Controls.Add(this.btnClose);
      this.Controls.Add(this.lblDescription);
      this.Controls.Add(this.line);
      this.Controls.Add(this.pictureBox);
      this.Controls.Add(this.bottomLine);
      this.Controls.Add(this.btnSend);
      this.Controls.Add(this.blockControl);
      this.KeyPreview = true;
      this.MinimizeBox = false;
      this.Name = "Diagnostic";
      this.ShowInTaskbar = false;
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.Diagnostic_FormClosing );
      this.Load += new System.EventHandler( this.Diagnostic_Load );
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
      this.splitContainer.Panel1.ResumeLayout(false);
      this.splitContainer.Panel1.PerformLayout();
      this.splitContainer.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
      this.splitContainer.ResumeLayout(false);
      this.tableLayoutDescription.ResumeLayout(false);
      this.tableLayoutDescription.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

  }
}
