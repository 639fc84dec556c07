/*
 * Reuses the database step to pick target names for virtual machines on one VMware host. The grid,
 * the validation, the summary and the progress-driven loading are inherited. Only the captions,
 * the row type stored in the table, and the worker that lists the host's virtual machines change.
 * Host must be set before VMwareInstance, because assigning the instance starts the load at once
 * and the worker looks the host up by that name.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Base.StreamImpl;
using Windows = TorbeRo.Backup.Console.Properties.Resources;

#endregion

namespace TorbeRo.Backup.Console.Wizard.Restore
{
    /// <summary>
    ///   Represents wizard step to select target names for virtual machines to restore.
    /// </summary>
    [Obfuscation]
    public partial class VirtualMachinesToRestore : DatabasesToRestore
    {
        private VMwareInstanceWrapper m_vmwareInstanceWrapper;

        public VirtualMachinesToRestore()
        {
            this.InitializeComponent();

            // Overwrites the base captions before any load runs, so the progress dialog and
            // summary use wording for virtual machines.
            m_progressFormCaption = Windows.strConnectingToVMwareHost;
            m_progressFormText = Windows.strRetrievingVirtualMachines;
            m_summaryText = Windows.strRestoreVMwareSummary;

            clmDatabase.HeaderText = Windows.strColumnSelectedVirtualMachine;
        }

        /// <summary>
        ///   Sets VMWare instance
        /// </summary>
        [Localizable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VMwareInstanceWrapper VMwareInstance
        {
            set
            {
                m_vmwareInstanceWrapper = value;
                // Reloads at once, so Host must already hold the target host name.
                FillDataGrid();
            }
        }

        /// <summary>
        /// Gets or sets a name of a host server to restore virtual machines
        /// </summary>
        [Localizable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String Host { get; set; }

        /// <summary>
        /// Virtual machines to restore
        /// </summary>
        [Localizable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<RestoredVirtualMachine> VirtualMachines
        {
            get
            {
                var result = new List<RestoredVirtualMachine>();
                foreach (DataRow row in m_dataSource.Rows)
                {
                    // Rows store RestoredVirtualMachine objects in the RestoreDatabase column. New
                    // objects are built from the host and machine names plus the edited RestoreAs
                    // value.
                    var databaseToRestore = row["RestoreDatabase"] as RestoredVirtualMachine;
                    var tempRestoreDatabase = new RestoredVirtualMachine();
                    tempRestoreDatabase.HostName = databaseToRestore.HostName;
                    tempRestoreDatabase.VMName = databaseToRestore.VMName;

                    tempRestoreDatabase.NewVMName = row["RestoreAs"] as String;
                    result.Add(tempRestoreDatabase);
                }
                return result;
            }
            set
            {
                if (value == null) return;

                m_dataSource.Clear();

                foreach (var v in value)
                {
                    // Example: host "esx1", machine "Web" and an empty new name give "esx1\Web"
                    // with target name "Web".
                    m_dataSource.Rows.Add(
                        String.Format("{0}\\{1}", v.HostName, v.VMName),
                        String.IsNullOrEmpty(v.NewVMName) ? v.VMName : v.NewVMName,
                        v);
                }
            }
        }

	    /// <summary>
	    /// Runs from the base constructor. It gives the same column names, so the grid bindings and
	    /// the base checks still apply, but it types the object column for virtual machines.
	    /// </summary>
	    protected override void InitDataSource()
	    {
		    m_dataSource = new DataTable();
		    m_dataSource.Columns.Add("SelectedDatabase", typeof(String));
		    m_dataSource.Columns.Add("RestoreAs", typeof(String));
		    m_dataSource.Columns.Add("RestoreDatabase", typeof(RestoredVirtualMachine));
		    m_dataSource.Columns.Add("Highlight", typeof(bool));
	    }

        protected override void getDatabasesWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var worker = (BackgroundWorker) sender;
                var virtualMachines = new List<string>();

                // Find hypervisor
                var allHypervisors = m_vmwareInstanceWrapper.GetHosts(null);
                // The match is exact and case-sensitive. A missing or null Host ends in the
                // exception below, which the progress dialog reports.
                Predicate<VMwareHost> finder = h => h.GetName() == Host;
                var hypervisor = allHypervisors.Find(finder);

                if (hypervisor == null)
                {
                    throw new Exception(string.Format(Windows.strHostNotFound, Host));
                }

                // Get virtual machines
                foreach (VirtualMachineInfo p in m_vmwareInstanceWrapper.GetVirtualMachines(hypervisor.GetName(), new NeverCancelable()))
                {
                    virtualMachines.Add(p.GetName());

                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                e.Result = virtualMachines;

                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                }
            }
            catch
            {
                // Keeps the base timing rule: even a failure returns no earlier than the 300 ms
                // timer set by FillDataGrid.
                m_pauseWorker.WaitOne();
                throw;
            }

            m_pauseWorker.WaitOne();
        }
    }
}
