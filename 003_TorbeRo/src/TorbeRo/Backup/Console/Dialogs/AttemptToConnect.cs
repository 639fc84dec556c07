/*
 * Progress dialog that runs caller-supplied DoWork handlers on a BackgroundWorker once it loads,
 * then shows the outcome. The handlers receive an object array holding ConnectObj and a cancel
 * token. On completion the marquee is hidden, the picture appears, the label shows either the
 * error message or SuccessMessage, and the button is renamed Close. Handlers, ConnectObj and
 * SuccessMessage must be set before Load, and closing the form signals both the token and the
 * worker.
 */
#region Usings

using System;
using System.Windows.Forms;

using System.ComponentModel;
using System.Drawing;
using TorbeRo.Backup.Engine;
using TorbeRo.Base;

#endregion Usings

namespace TorbeRo.Backup.Console.Dialogs
{
	using ICancelSource = TorbeRo.Base.StreamImpl.ICancelable;
	using CancelSignal = CancelToken;
	/// <summary>
	/// Attempt to connect to service dialog
	/// </summary>
	public class AttemptToConnect : Form
	{
		#region Fields

		/// <summary>
		/// Second element of the worker argument; closing the form calls Cancel on it.
		/// </summary>
		private readonly ICancelSource m_sync = new CancelSignal();
		private BackgroundWorker m_worker = null;

		public string SuccessMessage = Properties.Resources.strOperationCompletedSuccessfully;

		public event DoWorkEventHandler DoWork;

		public object ConnectObj { get; set; }

		#endregion Fields

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public AttemptToConnect()
		{
			InitializeComponent();
			Icon = ConsoleActions.AppIcon();
			Text = EngineSettings.ProductName;
		}

		#endregion Constructor

		#region Events

		/// <summary>
		/// Click on Close button
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Arguments</param>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Form Load event
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Arguments</param>
		private void AttemptToConnect_Load(object sender, EventArgs e)
		{
			if (DoWork != null)
			{
				m_worker = new BackgroundWorker();
				// Adds the DoWork delegate as it stands at Load time, so handlers subscribed later
				// are not run.
				m_worker.DoWork += DoWork;
				m_worker.WorkerSupportsCancellation = true;
				m_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerRunWorkerCompleted);
				// Handlers cast e.Argument to object[]: index 0 is ConnectObj and index 1 is the
				// cancel token.
				m_worker.RunWorkerAsync(new[] { ConnectObj, m_sync });
			}
		}

		/// <summary>
		/// Worker Completed event
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Arguments</param>
		private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Cancelled is true only when a handler set e.Cancel, and in that case the form is
			// left unchanged.
			if (e.Cancelled)
				return;

			btnCancel.Text = Properties.Resources.strClose;
			progress.Visible = false;
			lblDescription.Location = new Point(55, 9);
			lblDescription.Size = new Size(280, 35);
			pict.Visible = true;

			if (e.Error != null)
			{
				// On error the picture keeps its designer image, error_37x36; only success swaps
				// in the success image.
				lblDescription.Text = e.Error.Message;
			}
			else
			{
				pict.Image = Properties.Resources.success;
				lblDescription.Text = SuccessMessage;
			}
		}

		/// <summary>
		/// Form closing event
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Arguments</param>
		private void AttemptToConnect_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (m_sync != null)
				m_sync.Cancel();

			// CancelAsync only sets CancellationPending for handlers that check it; the token
			// above has already been signalled.
			if (m_worker != null)
				m_worker.CancelAsync();
		}
		#endregion Events

		#region Generated Code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttemptToConnect));
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblDescription = new System.Windows.Forms.Label();
			this.progress = new System.Windows.Forms.ProgressBar();
			this.pict = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pict)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.Name = "lblDescription";
			// 
			// progress
			// 
			resources.ApplyResources(this.progress, "progress");
			this.progress.Name = "progress";
			this.progress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			// 
			// pict
			// 
			this.pict.Image = global::TorbeRo.Backup.Console.Properties.Resources.error_37x36;
			resources.ApplyResources(this.pict, "pict");
			this.pict.Name = "pict";
			this.pict.TabStop = false;
			// 
			// AttemptToConnect
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.progress);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.pict);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AttemptToConnect";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.AttemptToConnect_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AttemptToConnect_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.pict)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.ProgressBar progress;
		private System.Windows.Forms.PictureBox pict;
		#endregion

		/// <summary>
		/// Same as subscribing to DoWork directly, so it must be called before Load to have any
		/// effect.
		/// </summary>
		public void AddDoWorkHandler(DoWorkEventHandler handler) => DoWork += handler;
		/// <summary>
		/// Adds the handler to DoWork exactly as AddDoWorkHandler does.
		/// </summary>
		public void A(DoWorkEventHandler handler) => DoWork += handler;
	}
}
