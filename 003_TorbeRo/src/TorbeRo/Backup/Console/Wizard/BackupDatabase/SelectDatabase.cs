/*
 * Loads the database names of a server on a background worker and lets the user back up all
 * databases, only user databases, or a checked subset. Setting SQLInstance starts a new load.
 * Until the results arrive, the list shows one progress line without checkboxes, and IsValid
 * treats the missing checkboxes as "not loaded". Names given to the Databases setter are ticked
 * during the load only if the Selected mode is active at that moment.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.ComponentModel;
using DatabaseInfo = TorbeRo.Backup.MSSQL.Server.Database;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Base;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;

namespace TorbeRo.Backup.Console.Wizard.BackupDatabase
{
	[Obfuscation(Feature = "@cb7 -Rename -ObfuscateMethodBody -ObfuscateTypeMembers")]
	public partial class SelectDatabase : WizardStep
	{
		private ServerConnection m_sqlInstanceWrapper;
		/// <summary>
		/// Protected and non-readonly, so a derived step can change the placeholder shown while
		/// loading.
		/// </summary>
		protected string m_strProgressText = Resources.strGettingDatabases;
		/// <summary>
		/// Names to pre-check on the next load; null means none.
		/// </summary>
		protected List<string> m_selectedDatabases;

		public ServerConnection SQLInstance
		{
			set
			{
				// Each assignment reloads the list for the new server.
				m_sqlInstanceWrapper = value;
				FillDatabases();
			}
		}

		[
			Localizable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Browsable(false)
		]
		public List<string> Databases
		{ 
			// The getter returns the currently checked items, not the value given to the setter.
			get
			{
				var databases = new List<string>();

				foreach (ListViewItem item in lstDatabases.Items)
				{
					if (item.Checked)
					{
						databases.Add(item.Text);
					}
				}

				return databases;
			}

			set { m_selectedDatabases = value; }
		}

		public DatabaseSelectionType DatabaseSelectionType
		{
			get
			{
				if (rdbAllDatabases.Checked)
				{
					return DatabaseSelectionType.All;
				}
				else if (rdbUserDatabases.Checked)
				{
					return DatabaseSelectionType.OnlyUser;
				}
				else
				{
					return DatabaseSelectionType.Selected;
				}
			}
			set
			{
				switch(value)
				{
					case DatabaseSelectionType.All:
						rdbAllDatabases.Checked = true;
						break;
					case DatabaseSelectionType.OnlyUser:
						rdbUserDatabases.Checked = true;
						break;
					// Any value other than All or OnlyUser falls back to the checked-list mode.
					default:
						rdbSelectedDatabases.Checked = true;
						break;
				}
			}
		}

		public override string SummaryText
		{
			get
			{
				string summary = Resources.summaryBackupDatabases + Environment.NewLine;

				switch(DatabaseSelectionType)
				{
					case DatabaseSelectionType.All:
						summary += "\t" + Resources.summaryAllDatabases;
						break;
					case DatabaseSelectionType.OnlyUser:
						summary += "\t" + Resources.summaryAllUserDatabases;
						break;
					case DatabaseSelectionType.Selected:
						// Each checked name is written on its own tab-indented line.
						foreach (string dbName in Databases)
						{
							summary += "\t" + dbName + Environment.NewLine;
						}
						break;
				}
				return summary;
			}
		}

		public override bool IsValid
		{
			get 
			{
				if (DatabaseSelectionType != DatabaseSelectionType.Selected)
				{
					return true;
				}

				// Before loading finishes, or after it fails, there are no checkboxes, so Selected
				// mode is invalid.
				if (!lstDatabases.CheckBoxes)
				{
					return false;
				}
				
				return Databases.Count > 0;
			}
		}

		public SelectDatabase()
		{
			InitializeComponent();

			// Two 16x16 state images: index 0 for unchecked and index 1 for checked.
			var imageList = new ImageList();
			imageList.ColorDepth = ColorDepth.Depth32Bit;
			imageList.ImageSize = new System.Drawing.Size(16, 16);
			imageList.TransparentColor = System.Drawing.Color.Transparent;

			imageList.Images.Add(Resources.uncheck);
			imageList.Images.Add(Resources.check);

			lstDatabases.StateImageList = imageList;
		}

		protected void FillDatabases()
		{
			// A running load is cancelled and replaced, because a busy BackgroundWorker cannot be
			// started again.
			if (getDatabasesWorker.IsBusy)
			{
				getDatabasesWorker.CancelAsync();
				getDatabasesWorker = null;
			}

			// Turning checkboxes off marks the list as not loaded; the completion handler turns
			// them back on.
			lstDatabases.CheckBoxes = false;
			lstDatabases.Items.Clear();
			lstDatabases.Items.Add(m_strProgressText);

			getDatabasesWorker = new BackgroundWorker();
			getDatabasesWorker.WorkerSupportsCancellation = true;
			getDatabasesWorker.DoWork += getDatabasesWorker_DoWork;
			getDatabasesWorker.RunWorkerCompleted += getDatabasesWorker_RunWorkerCompleted;
			getDatabasesWorker.RunWorkerAsync();
		}

		private void rdbSelectedDatabases_CheckedChanged(object sender, EventArgs e)
		{
			// The list is editable only in Selected mode after a successful load.
			lstDatabases.Enabled = rdbSelectedDatabases.Checked && lstDatabases.CheckBoxes;

			// Each switch raises the event twice, once for the button that is unchecked and once
			// for the one that is checked; OnChanged runs only for the checked one.
			if(!((RadioButton)sender).Checked)
			{
				return;
			}
			OnChanged();
		}

		/// <summary>
		/// Ctrl+A selects every item but does not change the checkboxes.
		/// </summary>
		private void lstDatabases_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.A && e.Control)
			{
				//select all items
				foreach(ListViewItem item in lstDatabases.Items)
				{
					item.Selected = true;
				}
			}
		}

		protected virtual void getDatabasesWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			var tWorker = (BackgroundWorker) sender;
			var databasesItems = new List<ListViewItem>();

			foreach(DatabaseInfo tInfo in m_sqlInstanceWrapper.GetCredentials().GetDatabases())
			{
				var item = new ListViewItem(tInfo.GetName());
				item.Tag = tInfo;

				// Pre-checking applies only in Selected mode; other modes ignore the checked
				// state.
				if(m_selectedDatabases != null && DatabaseSelectionType == DatabaseSelectionType.Selected)
				{
					item.Checked = m_selectedDatabases.Contains(tInfo.GetName());
				}

				databasesItems.Add(item);

				// Checked after each item, so a cancelled load stops early and returns no result.
				if(tWorker.CancellationPending)
				{
					e.Cancel = true;
					return;
				}
			}

			e.Result = databasesItems;

			if(tWorker.CancellationPending)
			{
				e.Cancel = true;
			}
		}

		protected virtual void getDatabasesWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if(e.Cancelled)
			{
				return;
			}
			// On failure, the error text replaces the list and checkboxes stay off, so Selected
			// mode remains invalid.
			if(e.Error != null)
			{
				Log.ErrorWithException("SelectDatabases step error", e.Error);
				lstDatabases.Items.Clear();
				lstDatabases.Items.Add(e.Error.Message);
				return;
			}

			lstDatabases.BeginUpdate();
			// Checkboxes are turned on before the items are added, so their prepared Checked
			// values are shown.
			lstDatabases.CheckBoxes = true;
			lstDatabases.Items.Clear();

			var items = (List<ListViewItem>) e.Result;
			foreach(var item in items)
			{
				lstDatabases.Items.Add(item);
			}

			lstDatabases.EndUpdate();

			lstDatabases.Enabled = rdbSelectedDatabases.Checked;

			OnChanged();
		}

		/// <summary>
		/// Any tick change can change IsValid and the summary.
		/// </summary>
		private void lstDatabases_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			OnChanged();
		}
	}
}
