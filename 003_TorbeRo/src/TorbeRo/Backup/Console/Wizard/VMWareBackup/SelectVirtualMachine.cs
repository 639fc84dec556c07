using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Wizard;

namespace TorbeRo.Backup.Console.Wizard.VMWareBackup
{
	/// <summary>
	/// VMware backup wizard step: all machines of the host, the running ones, or the checked ones.
	/// The list is read from the host through the connection of the host step each time the page is
	/// entered from the previous one.
	/// </summary>
	public class SelectVirtualMachine : WizardStep
	{
		private readonly RadioButton rdbAll;
		private readonly RadioButton rdbPoweredOn;
		private readonly RadioButton rdbSelected;
		private readonly ListView lstMachines;
		/// <summary>
		/// Names to check on the next load; never null, because the Databases setter turns null
		/// into an empty list.
		/// </summary>
		private List<string> m_selectedMachines = new List<string>();

		public SelectVirtualMachine()
		{
			Title = Resources.summaryBackupVirtualMachines;
			Description = string.Empty;

			// All starts checked, so VMSelectionType is All and the list stays disabled until
			// Selected is chosen.
			rdbAll = new RadioButton { Name = "rdbAll", Text = Resources.summaryAllVirtualMachines, AutoSize = true, Left = 10, Top = 10, Checked = true };
			rdbPoweredOn = new RadioButton { Name = "rdbPoweredOn", Text = Resources.summaryAllRunningVirtualMachines, AutoSize = true, Left = 10, Top = 35 };
			rdbSelected = new RadioButton { Name = "rdbSelected", Text = Resources.strColumnSelectedVirtualMachine, AutoSize = true, Left = 10, Top = 60 };
			lstMachines = new ListView
			{
				Name = "lstMachines",
				View = View.Details,
				CheckBoxes = true,
				FullRowSelect = true,
				HeaderStyle = ColumnHeaderStyle.Nonclickable,
				Left = 30,
				Top = 90,
				Width = 380,
				Height = 180,
				Enabled = false
			};
			lstMachines.Columns.Add(Resources.strColumnSelectedVirtualMachine, 350);
			Controls.Add(rdbAll);
			Controls.Add(rdbPoweredOn);
			Controls.Add(rdbSelected);
			Controls.Add(lstMachines);

			rdbAll.CheckedChanged += OnSelectionTypeChanged;
			rdbPoweredOn.CheckedChanged += OnSelectionTypeChanged;
			rdbSelected.CheckedChanged += OnSelectionTypeChanged;
			// Checking or unchecking a machine re-raises OnChanged so IsValid is read again.
			lstMachines.ItemChecked += (s, e) => OnChanged();
		}

		/// <summary>The host whose machines are listed.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Host { get; set; }

		/// <summary>The connection opened by the host step.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VMwareInstanceWrapper VMwareInstance { get; set; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VMBackupTypes VMSelectionType
		{
			// Selected wins over PoweredOn; All is the answer when neither is checked.
			get
			{
				if (rdbSelected.Checked)
					return VMBackupTypes.Selected;
				if (rdbPoweredOn.Checked)
					return VMBackupTypes.PoweredOn;
				return VMBackupTypes.All;
			}
			set
			{
				switch (value)
				{
					case VMBackupTypes.Selected:
						rdbSelected.Checked = true;
						break;
					case VMBackupTypes.PoweredOn:
						rdbPoweredOn.Checked = true;
						break;
					// Any other value, All included, selects All.
					default:
						rdbAll.Checked = true;
						break;
				}
			}
		}

		/// <summary>
		/// The checked machines. The setter only stores names to check on the next load; the getter
		/// reads the live check boxes.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<string> Databases
		{
			get
			{
				var machines = new List<string>();
				foreach (ListViewItem item in lstMachines.Items)
				{
					if (item.Checked)
						machines.Add(item.Text);
				}
				return machines;
			}
			set { m_selectedMachines = value ?? new List<string>(); }
		}

		public override bool IsValid
		{
			// Only the Selected choice needs a checked machine; All and PoweredOn are always
			// valid.
			get { return !rdbSelected.Checked || lstMachines.CheckedItems.Count > 0; }
		}

		public override string SummaryText
		{
			get
			{
				var sb = new StringBuilder();
				sb.Append(Resources.summaryBackupVirtualMachines);
				switch (VMSelectionType)
				{
					case VMBackupTypes.All:
						sb.Append(Resources.summaryAllVirtualMachines);
						break;
					case VMBackupTypes.PoweredOn:
						sb.Append(Resources.summaryAllRunningVirtualMachines);
						break;
					default:
						sb.Append(string.Join(", ", Databases.ToArray()));
						break;
				}
				return sb.ToString();
			}
		}

		public override void OnShowFromNext(BaseWizardForm wizardForm)
		{
			base.OnShowFromNext(wizardForm);
			FillMachines();
		}

		private void FillMachines()
		{
			// Without a connection the list is left as it is.
			if (VMwareInstance == null)
				return;

			// Machines checked so far stay checked when the list is read again.
			if (lstMachines.Items.Count > 0)
				m_selectedMachines = Databases;

			using (var dlg = new ProgressForm())
			{
				dlg.Text = Resources.strRetrievingVirtualMachines;
				dlg.SetProgressStyle(ProgressBarStyle.Marquee);
				dlg.UpdateProgress(0, Resources.strRetrievingVirtualMachines);
				// The work delegate captures these locals instead of reading the page's properties
				// while it runs.
				VMwareInstanceWrapper instance = VMwareInstance;
				string host = Host;
				dlg.DoWork = (s, a) => { a.Result = instance.GetVirtualMachines(host, null); };
				dlg.ShowProgress(this);
				// On error or cancel the earlier list and m_selectedMachines stay untouched, and
				// OnChanged is not raised.
				if (dlg.Error != null)
				{
					MessageBox.Show(this, dlg.Error.Message, Resources.strRetrievingVirtualMachines, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				if (dlg.Cancelled)
					return;

				lstMachines.BeginUpdate();
				lstMachines.Items.Clear();
				foreach (VirtualMachineInfo machine in (List<VirtualMachineInfo>)dlg.Result)
				{
					var item = new ListViewItem(machine.GetName());
					// Matching is by exact name with the default string equality, so "vm1" does
					// not check "VM1".
					item.Checked = m_selectedMachines.Contains(machine.GetName());
					lstMachines.Items.Add(item);
				}
				lstMachines.EndUpdate();
			}
			OnChanged();
		}

		private void OnSelectionTypeChanged(object sender, EventArgs e)
		{
			// The list can be edited only while Selected is chosen; its check marks are kept when
			// it is disabled.
			lstMachines.Enabled = rdbSelected.Checked;
			OnChanged();
		}
	}
}
