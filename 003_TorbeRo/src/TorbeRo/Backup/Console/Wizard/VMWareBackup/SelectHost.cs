using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Options;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Wizard;

namespace TorbeRo.Backup.Console.Wizard.VMWareBackup
{
	/// <summary>
	/// VMware wizard step (backup and restore): the ESXi host or vCenter, its account, and for a
	/// vCenter the host of it. Moving on connects through the scheduler service
	/// (VMwareInstanceWrapper); a vCenter with more than one host keeps the page until one is chosen.
	/// </summary>
	public class SelectHost : WizardStep
	{
		private readonly TextBox textBox_server;
		private readonly TextBox textBox_login;
		private readonly TextBox textBox_password;
		private readonly CheckBox checkBox_storePassword;
		private readonly ComboBox comboBox_hosts;
		private bool m_isRestoreMode;

		private VMwareInstanceWrapper m_instance;
		private string m_connectedServer;
		private string m_vCenter = string.Empty;

		public SelectHost()
		{
			Title = Resources.strSpecifyVMwareServer;
			Description = Resources.strSelectVMHostStepDescriptionForBackup;

			textBox_server = AddField("textBox_server", Resources.strSpecifyVMwareServer, 0);
			textBox_login = AddField("textBox_login", "textBox_login", 1);
			textBox_password = AddField("textBox_password", "textBox_password", 2);
			textBox_password.UseSystemPasswordChar = true;
			checkBox_storePassword = new CheckBox { Name = "checkBox_storePassword", Text = "checkBox_storePassword", AutoSize = true, Left = 160, Top = 100, Checked = true };
			Controls.Add(checkBox_storePassword);
			Controls.Add(new Label { Text = Resources.strVMwareHosts, AutoSize = true, Left = 10, Top = 133 });
			comboBox_hosts = new ComboBox { Name = "comboBox_hosts", DropDownStyle = ComboBoxStyle.DropDownList, Left = 160, Top = 130, Width = 250, Enabled = false };
			Controls.Add(comboBox_hosts);

			textBox_server.Text = AppSettingsStore.GetRegistry().LastSelectedVMwareHostName;
			textBox_server.TextChanged += OnConnectionChanged;
			textBox_login.TextChanged += OnConnectionChanged;
			textBox_login.Leave += OnLoginLeave;
			textBox_password.TextChanged += OnConnectionChanged;
			comboBox_hosts.SelectedIndexChanged += (s, e) => OnChanged();
		}

		private TextBox AddField(string name, string label, int row)
		{
			Controls.Add(new Label { Text = label, AutoSize = true, Left = 10, Top = 13 + row * 30 });
			var box = new TextBox { Name = name, Left = 160, Top = 10 + row * 30, Width = 250 };
			Controls.Add(box);
			return box;
		}

		/// <summary>The plan being built (backup mode); its host is preselected.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BackupVirtualMachinesPlan BackupPlan { get; set; }

		/// <summary>Restore mode shows the restore description.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsRestoreMode
		{
			get { return m_isRestoreMode; }
			set
			{
				m_isRestoreMode = value;
				Description = value ? Resources.strSelectVMHostStepDescriptionForRestore : Resources.strSelectVMHostStepDescriptionForBackup;
			}
		}

		/// <summary>The ESXi host or vCenter to connect to.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Server
		{
			get { return textBox_server.Text.Trim(); }
			set { textBox_server.Text = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Login
		{
			get { return textBox_login.Text.Trim(); }
			set
			{
				textBox_login.Text = value;
				FillStoredPassword();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Password
		{
			get { return textBox_password.Text; }
			set { textBox_password.Text = value; }
		}

		/// <summary>The vCenter of the connection, empty for a single ESXi host.</summary>
		public string VCenter
		{
			get { return m_vCenter; }
		}

		/// <summary>
		/// The host whose machines are backed up or restored: the server itself when it is an ESXi
		/// host (a plan reaches it at that address), else the host chosen from the vCenter's list.
		/// </summary>
		public string Host
		{
			get { return comboBox_hosts.SelectedItem == null || string.IsNullOrEmpty(m_vCenter) ? Server : comboBox_hosts.SelectedItem.ToString(); }
		}

		/// <summary>The open connection (after the page was left forward).</summary>
		public VMwareInstanceWrapper VMInstanceWrapper
		{
			get { return m_instance; }
		}

		public override bool IsValid
		{
			get { return Server.Length > 0 && Login.Length > 0 && (!comboBox_hosts.Enabled || comboBox_hosts.SelectedItem != null); }
		}

		public override string SummaryText
		{
			get { return Resources.summaryVMwareHost + " " + (string.IsNullOrEmpty(m_vCenter) ? Host : m_vCenter + " / " + Host); }
		}

		/// <summary>Stores (or forgets) the account password and the server for the next time.</summary>
		public void RememberPassword()
		{
			GeneralOptions options = AppSettingsStore.GetRegistry();
			if (checkBox_storePassword.Checked)
				options.RememberLoginPassword(Login, Password);
			else
				options.RemoveLoginPassword(Login);
			options.LastSelectedVMwareHostName = Server;
			AppSettingsStore.Save();
		}

		public override void OnShowFromNext(BaseWizardForm wizardForm)
		{
			base.OnShowFromNext(wizardForm);
			if (BackupPlan != null && string.IsNullOrEmpty(Server))
				Server = BackupPlan.Host;
		}

		/// <summary>
		/// Connects (once per server and account) and lists the hosts. One host is taken at once;
		/// several keep the page with the host list to choose from.
		/// </summary>
		public override void MovedForward(CancelEventArgs e)
		{
			base.MovedForward(e);
			if (e.Cancel || (m_instance != null && m_connectedServer == Server && (!comboBox_hosts.Enabled || comboBox_hosts.SelectedItem != null)))
				return;

			List<VMwareHost> hosts = null;
			using (var dlg = new ProgressForm())
			{
				dlg.Text = Resources.strConnectingToVMwareHost;
				dlg.SetProgressStyle(ProgressBarStyle.Marquee);
				dlg.UpdateProgress(0, Resources.strConnectingToVMwareHost);
				string server = Server, login = Login, password = Password;
				dlg.DoWork = (s, a) =>
				{
					var instance = new VMwareInstanceWrapper(server, login, password);
					a.Result = instance;
					hosts = instance.GetHosts(null);
					if (instance.IsVCenter())
						m_vCenter = server;
					else
						m_vCenter = string.Empty;
				};
				dlg.ShowProgress(this);
				if (dlg.Cancelled || dlg.Error != null)
				{
					e.Cancel = true;
					if (dlg.Error != null)
						MessageBox.Show(this, dlg.Error.Message, Resources.strConnectingToVMwareHost, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				CloseInstance();
				m_instance = (VMwareInstanceWrapper)dlg.Result;
				m_connectedServer = server;
			}

			string wanted = BackupPlan != null ? BackupPlan.Host : null;
			comboBox_hosts.Items.Clear();
			foreach (VMwareHost host in hosts)
			{
				comboBox_hosts.Items.Add(host.GetName());
				if (host.GetName() == wanted)
					comboBox_hosts.SelectedItem = host.GetName();
			}
			comboBox_hosts.Enabled = hosts.Count > 1;
			if (hosts.Count == 1)
				comboBox_hosts.SelectedIndex = 0;
			else if (comboBox_hosts.SelectedItem == null)
				e.Cancel = true;
		}

		private void OnConnectionChanged(object sender, EventArgs e)
		{
			// Another server or account needs a new connection and host list.
			CloseInstance();
			comboBox_hosts.Items.Clear();
			comboBox_hosts.Enabled = false;
			OnChanged();
		}

		private void OnLoginLeave(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(Password))
				FillStoredPassword();
		}

		private void FillStoredPassword()
		{
			LoginPassword stored = AppSettingsStore.GetRegistry().GetLoginPassword(Login);
			if (stored != null)
				textBox_password.Text = stored.Password;
		}

		private void CloseInstance()
		{
			if (m_instance != null)
			{
				m_instance.Dispose();
				m_instance = null;
				m_connectedServer = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				CloseInstance();
			base.Dispose(disposing);
		}
	}
}
