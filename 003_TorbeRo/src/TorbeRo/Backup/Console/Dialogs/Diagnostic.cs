/*
 * Specializes the shared diagnostic form for the backup console. Its background step gathers
 * environment info, the license email and in-memory log events, and its send step posts a support
 * report through a ReportSubmitter. Before sending, empty name or email settings are filled from
 * the form and saved, then the controls are locked. The submitter's completed event restores the
 * send button and passes any error to submitCompleted, which unlocks and closes the form. When
 * issue reporting is switched off, the name, email and send controls are hidden.
 */
using System;
using System.Windows.Forms;

using TorbeRo.Backup.Engine;
using TorbeRo.Base;
using TorbeRo.Backup.Console.Properties;
using System.Text;

namespace TorbeRo.Backup.Console.Dialogs {
  using ReportHelper = ReportSubmitter;
  /// <summary>
  /// Summary description for Diagnostic.
  /// </summary>
  public class Diagnostic : TorbeRo.Shared.Dialogs.Diagnostic {
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// One submitter per form: its completed handler is registered in the constructor, and the
    /// Close button cancels it.
    /// </summary>
    private ReportHelper hlp = new ReportHelper();

    public Diagnostic() {
      InitializeComponent();
      Icon = ConsoleActions.AppIcon();
      strThankYouForFeedback = Resources.strThankYouForFeedback;
      hlp.AddCompletedHandler( ProcessCompleted );
      btnClose.Click += new EventHandler( btnClose_Click );
      // bug 26070, need confirm from server
      showRequestCounters = AppSettingsStore.Current().ShowRequestCountersInDiagnostic == Localization.ResourceKeys.ShowRequestCountersEnabled();

      // With reporting off, the second split panel is collapsed, so panel1 with the log links is
      // moved into the first panel and docked at its bottom to stay reachable.
      if(!FeatureFlags.IsReportIssueEnabled()) {
        lblName.Visible = false;
        textUserName.Visible = false;
        lblEmail.Visible = false;
        textUserEmail.Visible = false;
        splitLine1.Visible = false;
        this.splitContainer.Panel2Collapsed = true;
        panel1.Dock = DockStyle.Bottom;
        this.splitContainer.Panel1.Controls.Add(panel1);
        btnSend.Visible = false;
      }
    }

    public static void OpenFor( IWin32Window owner ) {
      var myForm = new Diagnostic();
      myForm.ShowDialog( owner );
    }

    protected override void MyInitializeComponent() {
      
    }

    protected override void FillUserNameEmail() {
      textUserName.Text = EngineSettings.Instance.NotificationSettings.UserName;
      textUserEmail.Text = EngineSettings.Instance.NotificationSettings.Email;
    }

    /// <summary>
    /// Show Options dialog on "Logging settings" link click
    /// </summary>
    protected override void lnkLoggingOptions_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e ) {
      // Opened modally, so this form waits until the options dialog closes.
      var form = new Options();
      form.ShowLinkToLog = false;
      form.ShowOnlyTab( Options.TabKind.Logging );
      form.ShowDialog( this );
    }

    protected override void worker_DoWork( object sender, System.ComponentModel.DoWorkEventArgs e ) {
      try {
        // specific log functions
        var worker = (System.ComponentModel.BackgroundWorker) sender;
        // Runs on the worker thread started by the base form's Load handler; the text built here
        // becomes the read-only info box content.
        var sb = new StringBuilder( TordaFenLogger.GetEnvironmentInfo( showRequestCounters ) );
        sb.AppendLine();
        sb.AppendLine(Localization.ResourceKeys.LicenseHeader());

        // The email line appears only for a licensed edition with a non-empty stored email.
        if(EditionInfo.IsLicensed() && !string.IsNullOrEmpty( LicenseData.Instance.UserEmail )) {
          sb.AppendFormat( Localization.ResourceKeys.LicenseEmailFormat(), LicenseData.Instance.UserEmail );
          sb.AppendLine();
        }
        sb.AppendLine();

        sb.Append( TordaFenLogger.GetInMemoryEvents() );
        e.Result = sb.ToString(); // placing string with logfiles information to Result
        if ( worker.CancellationPending ) {
          e.Cancel = true;
        }

        // Counters are reset after their values were captured in the text above, so the next
        // collection starts from zero; this also happens when cancellation was requested.
        if(showRequestCounters) {
          RequestCounterRegistry.Instance().Reset();
        }
      }
      catch ( Exception ex ) {
        Log.ErrorWithException( Localization.ResourceKeys.CollectInfoFailed(), ex );
        e.Result = ex; // placing exception to Result
      }
    }

    protected override void CallReportIssueService() {
      try {
        //save user info if empty
        var needSetting = false;
        // Stored values take precedence: form text goes only into settings that are empty, and
        // Save runs once if either one changed.
        if ( string.IsNullOrEmpty( EngineSettings.Instance.NotificationSettings.UserName ) ) {
          EngineSettings.Instance.NotificationSettings.UserName = this.textUserName.Text;
          needSetting = true;
        }

        if ( string.IsNullOrEmpty( EngineSettings.Instance.NotificationSettings.Email ) ) {
          EngineSettings.Instance.NotificationSettings.Email = this.textUserEmail.Text;
          needSetting = true;
        }
        if ( needSetting ) {
          EngineSettings.Save();
        }
      }
      catch {
        Log.Error2( Localization.ResourceKeys.SaveUserInfoFailed() );
        // Rethrowing here, before LockControls, leaves the form unlocked and sends nothing.
        throw;
      }

      LockControls( true );

      btnSend.Image = TorbeRo.Backup.Console.Properties.Resources.process4;
      btnSend.Text = Resources.strSending;


      try {
        hlp.SetIncludeLogs( true );
        hlp.SetUserName( textUserName.Text.Trim() );
        hlp.SetUserEmail( textUserEmail.Text.Trim() );
        hlp.SetMessage( this.textBox.Text.Trim() );
        hlp.SetIncludeSettings( false );
        // The outcome arrives through ProcessCompleted, which was registered in the constructor.
        hlp.Send();
      }
      catch ( Exception ex ) {
        Log.ErrorWithException( Localization.ResourceKeys.ReportIssueFailed(), ex );
        throw;
      }
    }

    private void ProcessCompleted( object sender, ReportSubmitter.CompletedEventArgs e ) {
      btnSend.Image = null;
      btnSend.Text = Resources.strSendToSupport;
      // A null error leads to the thank-you message; a cancellation closes the form without a
      // message.
      submitCompleted( e.GetError() );
    }

    void btnClose_Click( object sender, EventArgs e ) {
      // Cancels an in-progress submission; the base form itself refuses to close while controls
      // are locked.
      this.hlp.Cancel();
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(Diagnostic));
      this.SuspendLayout();
      // 
      // Diagnostic
      // 
      this.Name = Localization.ResourceKeys.DiagnosticName();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
    protected override void Dispose( bool disposing ) {
      if ( disposing && ( components != null ) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary>The SQL login step's name for OpenFor.</summary>
    public static void ShowDiagnostic( IWin32Window owner ) {
      // Same as OpenFor: shows a new modal diagnostic dialog owned by owner.
      OpenFor( owner );
    }
  }
}
