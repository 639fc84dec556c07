/*
 * Runs the caller's DoWork handler on a BackgroundWorker while this form is shown modally, and
 * closes the form when the work ends. ShowProgress starts the worker and then blocks in
 * ShowDialog. The completion handler stores Error and Result, calls RunWorkerCompleted, and only
 * then permits closing. Until then, FormClosing vetoes every close.
 */
namespace TorbeRo.Backup.Console.Dialogs
{
  using System;
  using System.Windows.Forms;
  using System.ComponentModel;

  public class ProgressForm : Form
  {
    /// <summary>
    /// Set only by RequestCancel; chooses Cancel over OK at completion.
    /// </summary>
    public bool Cancelled { get; private set; }

    public Exception Error { get; private set; }

    public object Argument { get; set; }

    public object Result { get; private set; }

    private IWin32Window m_owner;

    private BackgroundWorker m_worker;

    /// <summary>
    /// DoWork is attached inside ShowProgress, so it must be assigned before that call.
    /// </summary>
    public DoWorkEventHandler DoWork;

    public ProgressChangedEventHandler ProgressChanged;

    public RunWorkerCompletedEventHandler RunWorkerCompleted;

    /// <summary>
    /// False from ShowProgress until completion, or until RequestCancel with ForceCancel.
    /// </summary>
    private bool m_isAllowCloseForm;

    /// <summary>
    /// Use this flag to close the form after invoking the RequestCancel method
    /// </summary>
    public bool ForceCancel;

    /// <summary>
    /// Class ctor
    /// </summary>
    public ProgressForm()
    {
      InitializeComponent();
    }
    /// <summary>
    /// Hides cancel button
    /// </summary>
    public void HideCancelButton()
    {
      btnCancel.Visible = false;
    }

    /// <summary>
    /// Shows modal dialog and starts async "do work" operation.
    /// </summary>
    /// <param name="owner">Owner window</param>
    /// <returns>ShowDialog result</returns>
    public DialogResult ShowProgress(IWin32Window owner)
    {
      m_isAllowCloseForm = false;
      m_owner = owner;
      m_worker = new BackgroundWorker();

      m_worker.WorkerSupportsCancellation = true;
      m_worker.WorkerReportsProgress = true;

      m_worker.DoWork += DoWork;
      m_worker.ProgressChanged += m_worker_ProgressChanged;
      m_worker.RunWorkerCompleted += m_worker_RunWorkerCompleted;

      if (Argument == null)
      {
        m_worker.RunWorkerAsync();
      }
      else
      {
        m_worker.RunWorkerAsync(Argument);
      }

      return ShowDialog(m_owner);
    }

    private void m_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      Error = e.Error;
      // RunWorkerCompletedEventArgs.Result throws after an error or cancellation. In that case
      // Result keeps its earlier value.
      if (Error == null && !e.Cancelled)
      {
        Result = e.Result;
      }
      if (RunWorkerCompleted != null)
      {
        RunWorkerCompleted(sender, e);
      }
      m_isAllowCloseForm = true;
      // Setting DialogResult ends ShowDialog. A failed run still yields OK, so callers must check
      // Error.
      DialogResult = Cancelled ? System.Windows.Forms.DialogResult.Cancel : System.Windows.Forms.DialogResult.OK;
    }

    private void m_worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      if (ProgressChanged != null)
      {
        ProgressChanged(sender, e);
      }
      progressBar.Value = e.ProgressPercentage;
      // UserState must be non-null and the percentage within the bar's range, or these lines
      // throw.
      lblMessage.Text = e.UserState.ToString();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      // Disabled so the cancel request is sent only once.
      btnCancel.Enabled = false;
      RequestCancel();
    }

    private void ProgressForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (!m_isAllowCloseForm)
      {
        e.Cancel = true;
      }
    }

    private delegate void ProgressDlg(int pct, string text);

    public void UpdateProgress(int pct, string state)
    {
      if (this.InvokeRequired)
      {
        // Invoke blocks the calling thread until the UI thread has re-entered this method.
        Invoke(new ProgressDlg(UpdateProgress), new object[] { pct, state });
        return;
      }

      progressBar.Value = pct;
      lblMessage.Text = state;
    }

    public void RequestCancel()
    {
      // CancelAsync only sets CancellationPending, so DoWork must poll it. Call this only after
      // ShowProgress has created m_worker.
      m_worker.CancelAsync();
      Cancelled = true;
      if (ForceCancel)
      {
        // Closes at once without waiting for the worker to finish.
        m_isAllowCloseForm = true;
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
      }
    }

    public void SetProgressStyle(ProgressBarStyle style)
    {
      progressBar.Style = style;
    }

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
      this.btnCancel = new System.Windows.Forms.Button();
      this.lblMessage = new System.Windows.Forms.Label();
      this.progressBar = new System.Windows.Forms.ProgressBar();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // lblMessage
      // 
      resources.ApplyResources(this.lblMessage, "lblMessage");
      this.lblMessage.Name = "lblMessage";
      // 
      // progressBar
      // 
      resources.ApplyResources(this.progressBar, "progressBar");
      this.progressBar.Name = "progressBar";
      this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
      // 
      // ProgressForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ControlBox = false;
      this.Controls.Add(this.progressBar);
      this.Controls.Add(this.lblMessage);
      this.Controls.Add(this.btnCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Name = "ProgressForm";
      this.ShowInTaskbar = false;
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgressForm_FormClosing);
      this.ResumeLayout(false);

    }

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Label lblMessage;
    private System.Windows.Forms.ProgressBar progressBar;
  }
}
