/*
 * Form that shows a text report about an exception and lets the user save it or open a feedback
 * form. On Load, a BackgroundWorker builds the report off the UI thread. The report lists every
 * exception in the InnerException chain with its message, stack trace and, for
 * ContentPreviewException, its preview, then operating system and hardware lines from WMI and
 * details of the current process. The completed handler puts the text into the read-only box
 * unless the run was cancelled, and closing the form requests cancellation. Save writes the text
 * gzip-compressed and Base64-encoded.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Base.Exceptions;
using TorbeRo.Shared.Controls;

namespace TorbeRo.Backup.Console.Dialogs
{
	/// <summary>
	/// Advanced exception details dialog
	/// </summary>
	public class AdvancedExceptionDetails : Form
	{
		private Exception m_exception;
		private BackgroundWorker m_worker = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Exc">Exception object</param>
		public AdvancedExceptionDetails(Exception Exc)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_exception = Exc;
			// The application icon is set only when LinkOpener does not report a restricted
			// environment.
			if (!LinkOpener.IsRestrictedEnvironment())
				Icon = ConsoleActions.AppIcon();
		}

		#region Events

		/// <summary>
		/// Form loaded event
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Arguments</param>
		private void AdvancedExceptionDetails_Load(object sender, EventArgs e)
		{
			m_worker = new BackgroundWorker();
			m_worker.WorkerSupportsCancellation = true;
			m_worker.DoWork += new DoWorkEventHandler(WorkerDoWork);
			m_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerRunWorkerCompleted);
			// The exception travels as the worker argument, so the static DoWork handler needs no
			// access to the form.
			m_worker.RunWorkerAsync(m_exception);
		}

		/// <summary>
		/// Worker Completed event
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Arguments</param>
		private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Cancelled is checked first because reading Result on a cancelled run throws;
			// returning here also keeps the text box untouched after closing has requested
			// cancellation.
			if (e.Cancelled)
				return;
			string s = e.Result as string;
			if (s == null)
				return;
			txtDetails.Text = s;
		}

		/// <summary>
		/// Worker Do Work event
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Arguments</param>
		private static void WorkerDoWork(object sender, DoWorkEventArgs e)
		{
			// Runs on a worker thread, so it reads only its arguments and builds the report in a
			// StringBuilder without touching controls.
			BackgroundWorker worker = (BackgroundWorker)sender;
			Exception Exc = (Exception)e.Argument;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			bool first = true;
			while (Exc != null)
			{
				// The separator goes between entries and not before the first, so a chain of three
				// exceptions gets two separators.
				if (!first)
					sb.Append(Localization.ResourceKeys.ExceptionSeparator() + Environment.NewLine);
				else
					first = false;

				sb.Append(Localization.ResourceKeys.ExceptionMessageHeader() + Environment.NewLine + Environment.NewLine);
				sb.Append(Exc.Message + Environment.NewLine);

				sb.Append(Environment.NewLine + Localization.ResourceKeys.StackTraceHeader() + Environment.NewLine + Environment.NewLine);
				sb.Append(Exc.StackTrace + Environment.NewLine);

				if (Exc is ContentPreviewException)
				{
					sb.Append(Environment.NewLine + Localization.ResourceKeys.ContentPreviewHeader() + Environment.NewLine + Environment.NewLine);
					// Only this exception type adds a preview section; the other exceptions in the
					// chain show just a message and a stack trace.
					sb.Append(((ContentPreviewException)Exc).GetPreview());
				}

				Exc = Exc.InnerException;
			}

			sb.Append(Environment.NewLine + Localization.ResourceKeys.SystemInformationHeader() + Environment.NewLine + Environment.NewLine);

			// Each WMI query has its own empty catch, so a failing query leaves its lines out and
			// the report still completes.
			try
			{
				ManagementObjectSearcher os = new ManagementObjectSearcher(Localization.ResourceKeys.OperatingSystemQuery());
				ManagementObjectCollection oc = os.Get();
				foreach (ManagementObject mo in oc)
					sb.Append(mo[Localization.ResourceKeys.OsNameProperty()] + Localization.ResourceKeys.ValueSeparator() + mo[Localization.ResourceKeys.OsVersionProperty()] + Environment.NewLine);
			}
			catch
			{
			}

			try
			{
				ManagementObjectSearcher os = new ManagementObjectSearcher(Localization.ResourceKeys.HardwareQuery());
				ManagementObjectCollection oc = os.Get();
				foreach (ManagementObject mo in oc)
					sb.Append(mo[Localization.ResourceKeys.HardwareNameProperty()] + Environment.NewLine);
			}
			catch
			{
			}

			sb.Append(Environment.NewLine + Localization.ResourceKeys.ApplicationInformationHeader() + Environment.NewLine + Environment.NewLine);
			// Writes the executing assembly's full name, including its version, followed by the
			// current process's thread and handle counts.
			sb.Append(System.Reflection.Assembly.GetExecutingAssembly().GetName() + Environment.NewLine);
			System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess();
			sb.Append(string.Format(Localization.ResourceKeys.ThreadCountFormat(), p.Threads.Count) + Environment.NewLine);
			sb.Append(string.Format(Localization.ResourceKeys.HandleCountFormat(), p.HandleCount) + Environment.NewLine);

			e.Result = sb.ToString();

			// Cancellation is checked only once, after the whole report is built; setting e.Cancel
			// makes the completed handler discard the result.
			if (worker.CancellationPending)
				e.Cancel = true;
		}

		/// <summary>
		/// Form Closing event
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Arguments</param>
		private void AdvancedExceptionDetails_FormClosing(object sender, FormClosingEventArgs e)
		{
			// CancelAsync only sets CancellationPending, so the worker still finishes its report,
			// and the form does not wait for it.
			if (m_worker != null && m_worker.IsBusy)
				m_worker.CancelAsync();
		}

		/// <summary>
		/// Save
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Arguments</param>
		private void btnSave_Click(object sender, EventArgs e)
		{
			saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			saveFileDialog.FileName = String.Format(Localization.ResourceKeys.DetailsFileNameFormat(), DateTime.Now.ToString(Localization.ResourceKeys.DetailsFileDateFormat()));

			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					this.Cursor = Cursors.WaitCursor;
					// The file receives the Base64 text that Compress returns, not the readable
					// report.
					using (StreamWriter sw = new StreamWriter(saveFileDialog.FileName))
						sw.Write(Compress(txtDetails.Text));
					this.Cursor = Cursors.Default;
				}
				catch (Exception Exc)
				{
					MessageBox.Show(this,
									Exc.Message,
									EngineSettings.ProductName,
									MessageBoxButtons.OK,
									MessageBoxIcon.Error);
					this.Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Turns the text into length-prefixed bytes, gzips them into a memory stream and returns
		/// the compressed bytes as Base64. Reading a saved file back takes the reverse order:
		/// decode the Base64, decompress, then call BinaryReader.ReadString.
		/// </summary>
		private string Compress(string str)
		{
			byte[] uncmpDta = GetBytesFromString(str);

			MemoryStream memStream = new MemoryStream();
			// leaveOpen is true, so closing the gzip stream, which writes its final block, leaves
			// memStream open for reading.
			GZipStream compStream = new GZipStream(memStream, CompressionMode.Compress, true);
			compStream.Write(uncmpDta, 0, uncmpDta.Length);
			compStream.Close();

			BinaryReader memReader = new BinaryReader(memStream);
			memStream.Position = 0;
			byte[] cmpDta = memReader.ReadBytes((int)memStream.Length);
			string strCmp = GetStringFromBytes(cmpDta);

			memReader.Close();
			memStream.Close();
			return strCmp;
		}

		private static byte[] GetBytesFromString(string str)
		{
			MemoryStream strStream = new MemoryStream();
			BinaryWriter strWriter = new BinaryWriter(strStream);
			// BinaryWriter.Write(string) puts a 7-bit encoded length before the UTF-8 bytes, so a
			// three-letter ASCII string becomes 4 bytes: the length 3 followed by the letters.
			strWriter.Write(str);

			BinaryReader strReader = new BinaryReader(strStream);
			strStream.Position = 0;
			byte[] bytesData = strReader.ReadBytes((int)strStream.Length);

			strReader.Close();
			strWriter.Close();
			strStream.Close();
			return bytesData;
		}

		private static string GetStringFromBytes(byte[] bytesData)
		{
			return Convert.ToBase64String(bytesData);
		}

		/// <summary>
		/// Click on close button
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Arguments</param>
		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnReport_Click(object sender, EventArgs e)
		{
			try
			{
				// The report button is also the form's AcceptButton, so Enter opens the feedback
				// form; a failure is logged rather than shown.
				new FeedbackForm { IsError = true }.ShowDialog(this);
			}
			catch (Exception Exc)
			{
				Log.ErrorWithException(Localization.ResourceKeys.FeedbackErrorMessage(), Exc);
			}
		}

		#endregion Events

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// components is never assigned in InitializeComponent and stays null, so this
				// check keeps Dispose from throwing.
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Generated Code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedExceptionDetails));
			this.txtDetails = new TorbeRo.Shared.Controls.TextBoxReadOnly();
			this.lblLine = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.btnReport = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblLine
			// 
			resources.ApplyResources(this.lblLine, "lblLine");
			this.lblLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblLine.Name = "lblLine";
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Name = "btnClose";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// saveFileDialog
			// 
			resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
			// 
			// btnReport
			// 
			resources.ApplyResources(this.btnReport, "btnReport");
			this.btnReport.Name = "btnReport";
			this.btnReport.UseVisualStyleBackColor = true;
			this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
			// 
			// txtDetails
			// 
			resources.ApplyResources(this.txtDetails, "txtDetails");
			this.txtDetails.Name = "txtDetails";
			// 
			// AdvancedExceptionDetails
			// 
			this.AcceptButton = this.btnReport;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnReport);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lblLine);
			this.Controls.Add(this.txtDetails);
			this.MinimizeBox = false;
			this.Name = "AdvancedExceptionDetails";
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AdvancedExceptionDetails_FormClosing);
			this.Load += new System.EventHandler(this.AdvancedExceptionDetails_Load);
			this.ResumeLayout(false);
		}

		private System.ComponentModel.IContainer components;
		private TorbeRo.Shared.Controls.TextBoxReadOnly txtDetails;
		private System.Windows.Forms.Label lblLine;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.Button btnReport;
		#endregion
	}
}
