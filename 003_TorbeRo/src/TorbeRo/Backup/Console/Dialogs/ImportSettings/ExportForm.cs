/*
 * Lets the user export the stored backup plans to a file. The constructor lists every plan from
 * PlanStore as a checked row with its provider's small icon, and proposes a default file in the
 * user's Personal folder. btnBrowse_Click lets the user pick another file through the save dialog.
 * btnOK_Click passes the checked plans and the password checkbox to a new exporter and writes them
 * to the path in txtPath. On any exception it logs the error, shows it, and keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Console.Properties;
using PlanStore = PlanRepository;
using ResourceReleaser = SettingsExporter;

namespace TorbeRo.Backup.Console.Dialogs.ImportSettings
{
	public partial class ExportForm : BaseDialog
	{
		private class PlanItem2
		{
			private BasePlan _plan;

			public BasePlan GetPlan()
			{
				return _plan;
			}

			private void SetPlan(BasePlan plan)
			{
				_plan = plan;
			}

			public PlanItem2(BasePlan plan)
			{
				SetPlan(plan);
			}

			public override string ToString()
			{
				return GetPlan().Name;
			}
		}

		private class ConnectionItem
		{
			private BaseConnection _connection;

			public BaseConnection GetConnection()
			{
				return _connection;
			}

			private void SetConnection(BaseConnection connection)
			{
				_connection = connection;
			}

			public ConnectionItem(BaseConnection connection)
			{
				SetConnection(connection);
			}

			public override string ToString()
			{
				return GetConnection().DisplayName;
			}
		}

		public ExportForm()
		{
			InitializeComponent();
			lbPlans.SmallImageList = new ImageList();
			lbPlans.SmallImageList.Images.AddRange(ProviderRegistry.GetSmallIcons());
			foreach (BasePlan backupPlan in PlanStore.GetPlans())
			{
				BaseConnection connection = backupPlan.GetActualConnection();
				// -1 is the ListView code for "no image", so a plan whose GetActualConnection
				// returns null gets a row with no icon.
				int idx = -1;
				if (connection != null)
				{
					idx = ProviderRegistry.GetSmallIconIndex(connection);
				}
				var item = new ListViewItem(backupPlan.Name, idx);
				// The row keeps the plan object in Tag, so btnOK_Click can cast it back directly
				// instead of looking the plan up by name.
				item.Tag = backupPlan;
				// Every plan starts out checked, so the default export includes all plans.
				item.Checked = true;
				lbPlans.Items.Add(item);
			}
			
			string directory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			string filename = ResourceReleaser.GetDefaultFileName();
			string fullPath = Path.Combine(directory, ResourceReleaser.GetDefaultFileName());
			// The save dialog gets the same file name and folder as txtPath, so Browse opens at
			// the location already shown.
			dlgOpen.FileName = filename;
			dlgOpen.InitialDirectory = directory;
			txtPath.Text = fullPath;
		}


		private void btnBrowse_Click(object sender, EventArgs e)
		{
			if (dlgOpen.ShowDialog() == DialogResult.OK)
			{
				txtPath.Text = dlgOpen.FileName;
				btnOK.Enabled = true;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				ResourceReleaser exporter = new ResourceReleaser();
				exporter.SetPasswordOption(chkIncludePasswrod.Checked);
				// Only checked rows are added. If no rows are checked, the loop adds nothing
				// before WriteToFile is called.
				foreach (ListViewItem item in lbPlans.CheckedItems)
				{
					exporter.GetBackupPlans().Add((BasePlan) item.Tag);
				}
				exporter.WriteToFile(txtPath.Text);
				// The cursor is reset before the modal message box, so the wait cursor does not
				// stay on while the message is shown.
				Cursor = Cursors.Default;
				MessageBox.Show(this, String.Format(Resources.message_ExportForm_ConfigurationSuccessfullyExported, Path.GetFileName(dlgOpen.FileName)), Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception ex)
			{
				Cursor = Cursors.Default;
				Log.ErrorWithException(Localization.ResourceKeys.ExportFailedMessage(), ex);
				ConsoleActions.ShowError(ex);
				// Setting DialogResult to None stops the form from closing after a failed export,
				// so the user can change the path or options and press OK again.
				DialogResult = DialogResult.None;
			}
		}
	}
}
