/*
 * Wizard step where the user picks the target datastore on one VMware host and chooses how a
 * restore treats a machine and whether to power it on afterwards. Assigning VMwareInstance fills
 * the datastore list at once: a progress form runs the query on a worker, and the worker is held
 * by a reset event until a 300 ms timer releases it. Host must therefore be set first, and a
 * preferred Datastore name set beforehand is selected when it is in the list.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Wizard;

namespace TorbeRo.Backup.Console.Wizard.Restore
{
	using Logger = Log;
	using BrowserService = ConsoleActions;
	[System.Reflection.Obfuscation]
	public class RestoreVMwareOptions : WizardStep
	{
		/// <summary>
		/// Preferred datastore name, applied only by the next fill; the Datastore getter returns
		/// the combo text, not this field.
		/// </summary>
		string m_selectedDatastore;

		VMwareInstanceWrapper m_vmwareInstanceWrapper;
		/// <summary>
		/// Starts signalled; each fill resets it and the one-shot timer sets it again after 300 ms.
		/// </summary>
		readonly ManualResetEvent m_pauseWorker = new ManualResetEvent(true);

		private IContainer components;
		private Label lblDatastore;
		private ComboBox cmbDatastore;
		private Label lblBehavior;
		private RadioButton rdbStopMachine;
		private RadioButton rdbSkipMachine;
		private CheckBox chkStartMachine;

		[Localizable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VMwareInstanceWrapper VMwareInstance
		{
			// Setting this blocks on the progress form while the datastores are fetched.
			set
			{
				m_vmwareInstanceWrapper = value;
				FillDatastore();
			}
		}

		public string Datastore
		{
			get { return cmbDatastore.Text; }
			set { m_selectedDatastore = value; }
		}

		[Localizable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Host { get; set; }

		public VMRestoreBehavior VMRestoreBehavior
		{
			// Any value other than RestoreAndStopVM selects the skip option.
			get { return rdbStopMachine.Checked ? VMRestoreBehavior.RestoreAndStopVM : VMRestoreBehavior.RestoreAndSkipVM; }
			set
			{
				VMRestoreBehavior behavior = value;
				if (behavior == VMRestoreBehavior.RestoreAndStopVM)
				{
					rdbStopMachine.Checked = true;
				}
				else
				{
					rdbSkipMachine.Checked = true;
				}
			}
		}

		public bool PowerOnAfterRestore
		{
			get { return chkStartMachine.Checked; }
			set { chkStartMachine.Checked = value; }
		}

		public RestoreVMwareOptions()
		{
			InitializeComponent();
		}

		private void FillDatastore()
		{
			// The list is cleared and OnChanged raised first, so the step reads as not valid while
			// the query runs or after it fails.
			cmbDatastore.Items.Clear();
			OnChanged();

			// in order to allow user cancel the operation
			ProgressForm progressForm = new ProgressForm();
			progressForm.Text = Resources.strConnectingToVMwareHost;
			progressForm.DoWork = new DoWorkEventHandler(getDatastores_DoWork);
			progressForm.SetProgressStyle(ProgressBarStyle.Marquee);
			progressForm.ForceCancel = true;
			progressForm.UpdateProgress(0, string.Format(Resources.strGettingDatastores, m_vmwareInstanceWrapper.GetName()));

			// delay for datastore request
			m_pauseWorker.Reset();
			// dueTime 300 with period Timeout.Infinite fires once; the timer is disposed after the
			// progress form returns.
			System.Threading.Timer timer = new System.Threading.Timer(o => { m_pauseWorker.Set(); }, new object(), 300, Timeout.Infinite);

			progressForm.ShowProgress(this);
			timer.Dispose();
			// Cancelling, an error or a null result leaves the list empty, so the step stays not
			// valid.
			if (progressForm.Cancelled) return;

			if (progressForm.Error != null)
			{
				Logger.b("Error on getting datastore", progressForm.Error);
				BrowserService.A(m_wizardForm, progressForm.Error.Message);
				return;
			}

			if (progressForm.Result == null)
			{
				Logger.b("No datastores", progressForm.Error);
				return;
			}

			var datastores = (System.Collections.Generic.List<VMwareDatastore>)progressForm.Result;

			cmbDatastore.BeginUpdate();
			cmbDatastore.Items.Clear();
			foreach (VMwareDatastore ds in datastores)
			{
				cmbDatastore.Items.Add(ds.GetName());
			}
			cmbDatastore.EndUpdate();

			// A preferred name takes precedence over the first entry; index 0 is chosen only when
			// no name was given and the list is not empty.
			if (!String.IsNullOrEmpty(m_selectedDatastore))
			{
				cmbDatastore.SelectedItem = (object)m_selectedDatastore;
			}
			else if (cmbDatastore.Items.Count > 0)
			{
				cmbDatastore.SelectedIndex = 0;
			}
			OnChanged();
		}
		/// <summary>
		/// Runs on the progress form's worker. The host is matched by exact name, and an unknown
		/// Host throws with strHostNotFound.
		/// </summary>
		void getDatastores_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				System.Collections.Generic.List<VMwareHost> hosts = m_vmwareInstanceWrapper.GetHosts(null);
				VMwareHost host = hosts.Find(h => h.GetName() == Host);
				if (host == null) throw new Exception(String.Format(Resources.strHostNotFound, Host));

				System.Collections.Generic.List<VMwareDatastore> datastores = m_vmwareInstanceWrapper.GetDatastores(host.GetName(), new NeverCancelable());
				e.Result = datastores;
			}
			catch { m_pauseWorker.WaitOne(); throw; }
			m_pauseWorker.WaitOne();
		}

		public override bool IsValid
		{
			// Blank or whitespace-only combo text means no datastore is chosen.
			get { return !string.IsNullOrEmpty(cmbDatastore.Text.Trim()); }
		}

		public override string SummaryText
		{
			get
			{
				string text = Resources.strRestoreVMwareOptionsSummary + Environment.NewLine;
				// The ampersands are removed from the radio and check box captions so their
				// mnemonic markers do not appear in the summary.
				text += String.Format("\t{0} {1}" + Environment.NewLine, Resources.strRestoreVMwareOptionsBehaviorSummary, rdbStopMachine.Checked ? rdbStopMachine.Text.Replace("&", String.Empty) : rdbSkipMachine.Text.Replace("&", String.Empty));
				if (chkStartMachine.Checked)
				{
					text += String.Format("\t{0}" + Environment.NewLine, chkStartMachine.Text.Replace("&", String.Empty));
				}
				return text;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RestoreVMwareOptions));
			this.lblDatastore = new Label();
			this.cmbDatastore = new ComboBox();
			this.lblBehavior = new Label();
			this.rdbStopMachine = new RadioButton();
			this.rdbSkipMachine = new RadioButton();
			this.chkStartMachine = new CheckBox();
			this.SuspendLayout();
			// 
			// lblDatastore
			// 
			resources.ApplyResources(this.lblDatastore, "lblDatastore");
			this.lblDatastore.Name = "lblDatastore";
			// 
			// cmbDatastore
			// 
			this.cmbDatastore.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbDatastore.FormattingEnabled = true;
			resources.ApplyResources(this.cmbDatastore, "cmbDatastore");
			this.cmbDatastore.Name = "cmbDatastore";
			// 
			// lblBehavior
			// 
			resources.ApplyResources(this.lblBehavior, "lblBehavior");
			this.lblBehavior.Name = "lblBehavior";
			// 
			// rdbStopMachine
			// 
			resources.ApplyResources(this.rdbStopMachine, "rdbStopMachine");
			this.rdbStopMachine.Checked = true;
			this.rdbStopMachine.Name = "rdbStopMachine";
			this.rdbStopMachine.TabStop = true;
			this.rdbStopMachine.UseVisualStyleBackColor = true;
			// 
			// rdbSkipMachine
			// 
			resources.ApplyResources(this.rdbSkipMachine, "rdbSkipMachine");
			this.rdbSkipMachine.Name = "rdbSkipMachine";
			this.rdbSkipMachine.UseVisualStyleBackColor = true;
			// 
			// chkStartMachine
			// 
			resources.ApplyResources(this.chkStartMachine, "chkStartMachine");
			this.chkStartMachine.Name = "chkStartMachine";
			this.chkStartMachine.UseVisualStyleBackColor = true;
			// 
			// RestoreVMwareOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.chkStartMachine);
			this.Controls.Add(this.rdbSkipMachine);
			this.Controls.Add(this.rdbStopMachine);
			this.Controls.Add(this.lblBehavior);
			this.Controls.Add(this.cmbDatastore);
			this.Controls.Add(this.lblDatastore);
			this.Name = "RestoreVMwareOptions";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
