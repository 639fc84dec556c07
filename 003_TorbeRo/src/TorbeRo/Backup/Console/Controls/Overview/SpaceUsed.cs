/*
 * Shows how much space a storage connection uses and, if enabled, an estimated cost, computing the
 * size on a background worker. Setting Connection fills in the name and icon and starts
 * RefreshSize. Each refresh cancels any running worker and starts a fresh one. The worker leaves
 * its size, cost or error message in fields, which the completion handler then reads on the UI
 * thread. While the size is being computed, status events from SyncEventHub can update the size
 * label early.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Controls.Overview
{
	using BackupPlan = CloudHistoryDatabase;
	public partial class SpaceUsed : UserControl
	{
		#region private fields

		/// <summary>
		/// DoWork writes these three fields and RunWorkerCompleted reads them; a non-empty
		/// m_errorMessage marks the run as failed.
		/// </summary>
		private long m_size;
		private double m_cost;
		private string m_errorMessage;
		private Engine.Cloud.Connection.BaseConnection m_connection;
		private BackgroundWorker sizeWorker;

		#endregion private fields

		public Engine.Cloud.Connection.BaseConnection Connection
		{
			get
			{
				return m_connection;
			}
			set
			{
				// A null assignment is ignored, so the previous connection and its display stay in
				// place.
				if (value == null)
				{
					return;
				}
				m_connection = value;
				lblName.Text = m_connection.DisplayName;
				pictureBox.Image = ProviderRegistry.GetLargeIcon(m_connection);

				RefreshSize();
			}
		}

		public SpaceUsed()
		{
			InitializeComponent();
		}

		public void RefreshSize()
		{
			lblSize.Text = lblCostEstimates.Text = Strings.Calculating;
			// RefreshSize reads m_connection straight away, so Connection must be set before it is
			// called.
			if (m_connection.CostShowEstimation)
			{
				ShowCostRow();
			}
			else
			{
				HideCostRow();
			}
			lblCostEstimates.ForeColor = SystemColors.ControlText;
			// Clearing the message means the completion handler treats the run as a success unless
			// DoWork records a new error.
			m_errorMessage = String.Empty;

			// sizeWorker cannot be used multiple times so we renew it each time
			if (sizeWorker != null)
			{
				sizeWorker.CancelAsync();
			}
			sizeWorker = new BackgroundWorker();
			sizeWorker.WorkerSupportsCancellation = true;

			sizeWorker.DoWork += sizeWorker_DoWork;
			sizeWorker.RunWorkerCompleted += sizeWorker_RunWorkerCompleted;
			sizeWorker.RunWorkerAsync();
		}

		private void ShowCostRow()
		{
			// The Contains check makes repeated calls harmless, so refreshing again does not add a
			// second cost row style.
			if (tableLayoutPanel.Controls.Contains(lblCost))
			{
				return;
			}
			// The links move down to row 3, which frees row 2 for the cost labels.
			tableLayoutPanel.SetRow(lnkRefresh, 3);
			tableLayoutPanel.SetRow(lnkEdit, 3);
			tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 23f));
			tableLayoutPanel.Controls.Add(lblCost, 1, 2);
			tableLayoutPanel.Controls.Add(lblCostEstimates, 2, 2);
		}

		private void HideCostRow()
		{
			if (!tableLayoutPanel.Controls.Contains(lblCost))
			{
				return;
			}
			tableLayoutPanel.Controls.Remove(lblCost);
			tableLayoutPanel.Controls.Remove(lblCostEstimates);
			// The links move back up into row 2, which the cost labels have just left.
			tableLayoutPanel.SetRow(lnkRefresh, 2);
			tableLayoutPanel.SetRow(lnkEdit, 2);
			if (tableLayoutPanel.RowStyles.Count > 3)
			{
				tableLayoutPanel.RowStyles.RemoveAt(3);
			}
		}

		#region BackgroundWorker events
		private void sizeWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				StartupInitializer.LogBusinessPage();

				if (m_connection == null)
				{
					return;
				}

				BackupPlan stats = new BackupPlan(m_connection, true, false);

				// Subscribing before the potentially long TotalSize call lets status events update
				// the label during the calculation; the finally block unsubscribes.
				SyncEventHub.Subscribe(new EventHandler<SyncStatus>(OnFreeSpaceDataReceived));

				long size = stats.TotalSize();
				// A newer refresh cancels this worker, so its result is dropped instead of stored.
				if (((BackgroundWorker)sender).CancellationPending)
				{
					e.Cancel = true;
					return;
				}

				m_size = size;
				if (m_connection.CostShowEstimation)
				{
					// The cost is the price per GB times the size in GB. For example, with a price
					// of 0.1 and 5368709120 bytes (5 GB), the cost is 0.1 × 5 = 0.5.
					m_cost = m_connection.CostPriceGB * m_size / 1024d / 1024d / 1024d;
				}
			}
			catch (Exception ex)
			{
				Log.ErrorWithException(Strings.ErrorInSpaceUsed, ex);

				// Only the message is kept; the completion handler shows N/A and puts the message
				// in the tooltip.
				m_errorMessage = ex.Message;
			}
			finally
			{
				toolTip.Active = false;
				SyncEventHub.Unsubscribe(new EventHandler<SyncStatus>(OnFreeSpaceDataReceived));
			}
		}

		private void OnFreeSpaceDataReceived(object sender, SyncStatus e)
		{
			// Events for this connection, or events with no connection, are accepted; Invoke moves
			// the work onto the UI thread before any label is touched.
			if (m_connection.IsEqual(e.GetConnection()) || e.GetConnection() == null)
			{
				if (InvokeRequired)
				{
					Invoke(new EventHandler<SyncStatus>(OnFreeSpaceDataReceived), new object[] { sender, e });
				}
				else
				{
					lblSize.Text = String.Format(Strings.SpaceUsedFormat, e.TotalSize());
					toolTip.ToolTipTitle = Resources.strSpaceUsedToolTipUpgradeTitle;
					toolTip.SetToolTip(lblSize, e.GetDescription());
					toolTip.Active = true;
				}
			}
		}

		private void sizeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// A cancelled run returns before clearing sizeWorker, because that field already
			// refers to the newer worker.
			if (e.Cancelled)
			{
				return;
			}

			sizeWorker = null;

			if (String.IsNullOrEmpty(m_errorMessage))
			{
				lblSize.Text = SizeFormatter.FormatSize(m_size);
				lblCostEstimates.Text = Strings.Estimation + m_cost.ToString(Strings.PriceFormat);

				if (m_connection.CostThresholdEnabled)
				{
					// The text turns red only when the cost is strictly above the threshold, for
					// example 0.5 against a threshold of 0.4.
					lblCostEstimates.ForeColor = m_cost > m_connection.CostThreshold ? Color.Red : SystemColors.ControlText;
				}

				toolTip.Active = false;
			}
			else
			{
				lblSize.Text = Resources.strNA;
				lblCostEstimates.Text = Resources.strNA;
				lblCostEstimates.ForeColor = SystemColors.ControlText;
				toolTip.ToolTipTitle = Resources.strSpaceUsedToolTipTitle;
				toolTip.SetToolTip(lblSize, m_errorMessage);
				toolTip.Active = true;
			}
		}
		#endregion BackgroundWorker events

		#region LinkLabels events
		private void lnkRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			RefreshSize();
		}
		private void lnkEdit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The editor is picked by the connection's runtime type and then shown modally, owned
			// by the form that contains this control.
			Dialogs.Account.EditStorageAccount editStorageAccount = Dialogs.Account.EditStorageAccount.CreateForProvider(m_connection.GetType());
			if (m_connection != null)
			{
				editStorageAccount.Connection = m_connection;
			}

			editStorageAccount.ShowDialog(FindForm());
		}
		#endregion LinkLabels events
	}
}
