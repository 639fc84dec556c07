/*
 * Lists one SelectStorageItem per registered provider in panelAccounts. Lookups find items by a
 * Name equal to their CloudType text, and sorting parses each item's Tag as a CloudType. The
 * constructor decides which items are visible and which is checked, based on FeatureFlags O() and
 * q() and OnlyS3AndAzure, and orders them with ProviderRegistry.CompareProviders. Connection reads
 * from, or selects, a checked item, and the Hide/Show methods change visibility later. Both item
 * selection and account changes call OnChanged and then raise StorageChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Wizard.Common;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;

namespace TorbeRo.Backup.Console.Wizard.Common
{
	public class SelectStorage : WizardStep
	{
		private IContainer components;

		private CheckBox chkUseAccountAsDefault;

		private Panel panelAccounts;

		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BaseConnection Connection
		{
			get
			{
				BaseConnection result;
				// The foreach casts every control to SelectStorageItem, so the panel must hold
				// only such items. The getter returns the first checked item's connection in panel
				// order, or null when none is checked.
				foreach (SelectStorageItem selectStorageItem in panelAccounts.Controls)
				{
					if (selectStorageItem.IsChecked())
					{
						result = selectStorageItem.GetConnection();
						return result;
					}
				}
				result = null;
				return result;
			}
			set
			{
				// A null value is ignored, and the current check stays as it is.
				if (value == null)
				{
					return;
				}
				// Maps the connection's runtime type to its provider's CloudType, whose text is
				// the item's control name.
				TorbeRo.Base.CloudType key = ProviderRegistry.ProvidersByType()[value.GetType()].CloudType;
				SelectStorageItem selectStorageItem = panelAccounts.Controls[key.ToString()] as SelectStorageItem;
				if (selectStorageItem == null)
				{
					return;
				}
				selectStorageItem.SetChecked(true);
				selectStorageItem.SetConnection(value);
				// With DockStyle.Top, the control at the back of the z-order docks first, so
				// SendToBack moves this item to the top of the list.
				selectStorageItem.SendToBack();
			}
		}

		public bool IsLocalBackup
		{
			set
			{
				// The FileSystem item is checked for either value; true also moves it to the top.
				SelectStorageItem selectStorageItem = panelAccounts.Controls[TorbeRo.Base.CloudType.FileSystem.ToString()] as SelectStorageItem;
				if (selectStorageItem == null)
				{
					return;
				}
				selectStorageItem.SetChecked(true);
				if (value)
				{
					selectStorageItem.SendToBack();
				}
			}
		}

		public bool UseConnectionAsDefault
		{
			get
			{
				bool result = chkUseAccountAsDefault.Checked;
				return result;
			}
		}

		public bool ShowCheckBoxUseAsDefault
		{
			set
			{
				chkUseAccountAsDefault.Visible = value;
				// Only false changes the border, removing the FixedSingle border set in
				// InitializeComponent.
				if (!value)
				{
					panelAccounts.BorderStyle = BorderStyle.None;
				}
			}
		}

		public override bool IsValid
		{
			get
			{
				bool result;
				// Returns true as soon as any item, visible or hidden, reports a valid selection;
				// an empty panel gives false.
				foreach (SelectStorageItem selectStorageItem in panelAccounts.Controls)
				{
					if (selectStorageItem.IsSelectionValid())
					{
						result = true;
						return result;
					}
				}
				result = false;
				return result;
			}
		}

		public override string SummaryText
		{
			get
			{
				string text = string.Empty;
				// Each read of Connection scans the panel again, and Connection must not be null
				// here. For example, bucket "b1" and path "p" give a bucket line and a prefix
				// line; Azure uses the container wording.
				if (!string.IsNullOrEmpty(Connection.Bucket))
				{
					string format = Resources.strBucketName;
					if (Connection.GetType() == typeof(AzureConnection))
					{
						format = Resources.strContainerName;
					}
					text = text + string.Format(format, Connection.Bucket) + Environment.NewLine;
				}
				text = text + string.Format(Resources.strBackupPrefix, Connection.BackupPath) + Environment.NewLine;
				return text;
			}
		}

		public SelectStorage()
		{
			InitializeComponent();
			// Removes the designer contents so the panel holds only the provider items added
			// below.
			panelAccounts.Controls.Clear();
			foreach (KeyValuePair<Type, ProviderRegistry.ProviderInfo> item in ProviderRegistry.ProvidersByType())
			{
				SelectStorageItem selectStorageItem = new SelectStorageItem();
				selectStorageItem.SetCloudInfo(item.Value);
				panelAccounts.Controls.Add(selectStorageItem);
				selectStorageItem.Dock = DockStyle.Top;
				// Every item starts hidden; the ShowStorageItem calls below reveal the chosen
				// subset and refresh their accounts.
				selectStorageItem.Visible = false;
				selectStorageItem.AddSelectedHandler(OnStorageItemSelected);
				selectStorageItem.AddAccountChangedHandler(OnStorageItemAccountChanged);
			}
			ShowStorageItem(TorbeRo.Base.CloudType.FileSystem);
			// Three exclusive branches: O() shows and checks the item for CloudType value 8;
			// otherwise q() adds NetworkShare; otherwise S3 is shown, plus the longer list unless
			// OnlyS3AndAzure is set.
			if (FeatureFlags.O())
			{
				SelectStorageItem selectStorageItem2 = panelAccounts.Controls[((TorbeRo.Base.CloudType)8).ToString()] as SelectStorageItem;
				if (selectStorageItem2 != null)
				{
					selectStorageItem2.Visible = true;
					selectStorageItem2.SetChecked(true);
				}
			}
			else if (FeatureFlags.q())
			{
				ShowStorageItem(TorbeRo.Base.CloudType.NetworkShare);
			}
			else
			{
				ShowStorageItem(TorbeRo.Base.CloudType.S3);
				if (!TorbeRo.Backup.Product.Resources.OnlyS3AndAzure)
				{
					ShowStorageItem((TorbeRo.Base.CloudType)12);
					ShowStorageItem((TorbeRo.Base.CloudType)10);
					ShowStorageItem((TorbeRo.Base.CloudType)14);
					ShowStorageItem((TorbeRo.Base.CloudType)15);
					ShowStorageItem((TorbeRo.Base.CloudType)16);
					ShowStorageItem((TorbeRo.Base.CloudType)29);
					ShowStorageItem((TorbeRo.Base.CloudType)17);
					ShowStorageItem((TorbeRo.Base.CloudType)19);
					ShowStorageItem(TorbeRo.Base.CloudType.NetworkShare);
					ShowStorageItem((TorbeRo.Base.CloudType)21);
					ShowStorageItem((TorbeRo.Base.CloudType)22);
					ShowStorageItem((TorbeRo.Base.CloudType)23);
					ShowStorageItem((TorbeRo.Base.CloudType)24);
					ShowStorageItem((TorbeRo.Base.CloudType)25);
					ShowStorageItem((TorbeRo.Base.CloudType)28);
					ShowStorageItem((TorbeRo.Base.CloudType)27);
					ShowStorageItem((TorbeRo.Base.CloudType)26);
					ShowStorageItem((TorbeRo.Base.CloudType)31);
					ShowStorageItem((TorbeRo.Base.CloudType)5);
					ShowStorageItem((TorbeRo.Base.CloudType)32);
					ShowStorageItem((TorbeRo.Base.CloudType)11);
					ShowStorageItem((TorbeRo.Base.CloudType)11);
					ShowStorageItem((TorbeRo.Base.CloudType)13);
					ShowStorageItem((TorbeRo.Base.CloudType)34);
					ShowStorageItem((TorbeRo.Base.CloudType)36);
					ShowStorageItem((TorbeRo.Base.CloudType)35);
					ShowStorageItem((TorbeRo.Base.CloudType)37);
					ShowStorageItem((TorbeRo.Base.CloudType)38);
				}
				ShowStorageItem((TorbeRo.Base.CloudType)7);
			}
			// The provider sort is skipped when q() is true; in that case only FileSystem is
			// repositioned further down.
			if (!FeatureFlags.q())
			{
				List<Control> list = new List<Control>();
				foreach (Control control in panelAccounts.Controls)
				{
					list.Add(control);
				}
				list.Sort(delegate(Control c1, Control c2)
				{
					// The comparer parses each control's Tag as a CloudType name, so every item
					// needs such a Tag, or Enum.Parse throws.
					TorbeRo.Base.CloudType x = (TorbeRo.Base.CloudType)Enum.Parse(typeof(TorbeRo.Base.CloudType), c1.Tag.ToString());
					TorbeRo.Base.CloudType y = (TorbeRo.Base.CloudType)Enum.Parse(typeof(TorbeRo.Base.CloudType), c2.Tag.ToString());
					return ProviderRegistry.CompareProviders(x, y);
				});
				using (List<Control>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Control current = enumerator.Current;
						// Each BringToFront puts the control in front, and front controls dock
						// last. For sorted items A, B, C, C ends frontmost at the bottom, so the
						// top-to-bottom order matches the sort.
						current.BringToFront();
					}
				}
			}
			// Under O(), the item checked earlier stays checked and no default is applied.
			if (FeatureFlags.O())
			{
				return;
			}
			if (FeatureFlags.q())
			{
				// Brought to the front, FileSystem docks last and so sits below NetworkShare,
				// which is checked by default.
				panelAccounts.Controls[TorbeRo.Base.CloudType.FileSystem.ToString()].BringToFront();
				((SelectStorageItem)panelAccounts.Controls[TorbeRo.Base.CloudType.NetworkShare.ToString()]).SetChecked(true);
				return;
			}
			((SelectStorageItem)panelAccounts.Controls[TorbeRo.Base.CloudType.S3.ToString()]).SetChecked(true);
		}

		public void HideLocalBackupItem()
		{
			// Hides FileSystem. If it was checked, every visible item then gets SetChecked(true),
			// one after another in panel order.
			SelectStorageItem selectStorageItem = panelAccounts.Controls[TorbeRo.Base.CloudType.FileSystem.ToString()] as SelectStorageItem;
			if (selectStorageItem == null)
			{
				return;
			}
			selectStorageItem.Visible = false;
			if (selectStorageItem.IsChecked())
			{
				foreach (SelectStorageItem selectStorageItem2 in panelAccounts.Controls)
				{
					if (selectStorageItem2.Visible)
					{
						selectStorageItem2.SetChecked(true);
					}
				}
			}
		}

		public void ShowLocalBackupItem()
		{
			// Hides every item first, so afterwards FileSystem is the only visible item, refreshed
			// and checked.
			foreach (SelectStorageItem selectStorageItem in panelAccounts.Controls)
			{
				selectStorageItem.Visible = false;
			}
			SelectStorageItem selectStorageItem2 = panelAccounts.Controls[TorbeRo.Base.CloudType.FileSystem.ToString()] as SelectStorageItem;
			if (selectStorageItem2 == null)
			{
				return;
			}
			selectStorageItem2.Visible = true;
			selectStorageItem2.RefreshAccounts();
			selectStorageItem2.SetChecked(true);
		}

		public void HideOptionalStorageItem()
		{
			// Same pattern as HideLocalBackupItem, applied to the item for CloudType value 28.
			SelectStorageItem selectStorageItem = panelAccounts.Controls[((TorbeRo.Base.CloudType)28).ToString()] as SelectStorageItem;
			if (selectStorageItem == null)
			{
				return;
			}
			selectStorageItem.Visible = false;
			if (selectStorageItem.IsChecked())
			{
				foreach (SelectStorageItem selectStorageItem2 in panelAccounts.Controls)
				{
					if (selectStorageItem2.Visible)
					{
						selectStorageItem2.SetChecked(true);
					}
				}
			}
		}

		private void ShowStorageItem(TorbeRo.Base.CloudType cloudType)
		{
			// A type with no item of that name is ignored.
			SelectStorageItem selectStorageItem = panelAccounts.Controls[cloudType.ToString()] as SelectStorageItem;
			if (selectStorageItem == null)
			{
				return;
			}
			selectStorageItem.Visible = true;
			selectStorageItem.RefreshAccounts();
		}

		private void OnStorageItemSelected(object sender, EventArgs e)
		{
			SelectStorageItem selectStorageItem = sender as SelectStorageItem;
			if (selectStorageItem == null)
			{
				return;
			}
			// Only a checked sender goes on, and the loop then unchecks every other item.
			if (!selectStorageItem.IsChecked())
			{
				return;
			}
			foreach (SelectStorageItem selectStorageItem2 in panelAccounts.Controls)
			{
				if (selectStorageItem2 != selectStorageItem)
				{
					selectStorageItem2.SetChecked(false);
				}
			}
			// Under O(), choosing FileSystem with no file-system connection opens the account
			// screen. If none exists afterwards, the item for CloudType value 8 is checked
			// instead; otherwise this item's accounts are refreshed.
			if (FeatureFlags.O() && selectStorageItem.Name == TorbeRo.Base.CloudType.FileSystem.ToString() && selectStorageItem.IsChecked() && EngineSettings.Instance.GetFileSystemConnection() == null)
			{
				ConsoleActions.ShowStorageAccount(TorbeRo.Base.CloudType.FileSystem);
				if (EngineSettings.Instance.GetFileSystemConnection() == null)
				{
					((SelectStorageItem)panelAccounts.Controls[((TorbeRo.Base.CloudType)8).ToString()]).SetChecked(true);
				}
				else
				{
					selectStorageItem.RefreshAccounts();
				}
			}
			// OnChanged runs before StorageChanged subscribers, which the Exchange wizard uses to
			// update its full-backup step.
			OnChanged();
			if (this.StorageChanged != null)
			{
				this.StorageChanged(this, EventArgs.Empty);
			}
		}

		private void OnStorageItemAccountChanged(object sender, EventArgs e)
		{
			OnChanged();
			if (this.StorageChanged != null)
			{
				this.StorageChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Backing delegate for storage-change notifications, exposed through AddStorageChanged and
		/// RemoveStorageChanged rather than an event.
		/// </summary>
		private EventHandler StorageChanged;

		public void AddStorageChanged(EventHandler handler)
		{
			// Lock-free add: Delegate.Combine builds a new delegate, and CompareExchange stores it
			// only if the field still holds the snapshot; otherwise the loop retries with the
			// newer value.
			EventHandler eventHandler = StorageChanged;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
				eventHandler = System.Threading.Interlocked.CompareExchange(ref StorageChanged, value, eventHandler2);
			}
			while ((object)eventHandler != eventHandler2);
		}

		public void RemoveStorageChanged(EventHandler handler)
		{
			// Same retry loop using Delegate.Remove; removing a handler that is not present leaves
			// the list as it was.
			EventHandler eventHandler = StorageChanged;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
				eventHandler = System.Threading.Interlocked.CompareExchange(ref StorageChanged, value, eventHandler2);
			}
			while ((object)eventHandler != eventHandler2);
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes designer components only on explicit disposal, not during finalization.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: names and resources come from Localization.ResourceKeys calls, the
		/// default-account checkbox starts checked, and the panel starts with the border that
		/// ShowCheckBoxUseAsDefault(false) removes.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(SelectStorage));
			this.chkUseAccountAsDefault = new System.Windows.Forms.CheckBox();
			this.panelAccounts = new System.Windows.Forms.Panel();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.chkUseAccountAsDefault, Localization.ResourceKeys.PD());
			this.chkUseAccountAsDefault.Checked = true;
			this.chkUseAccountAsDefault.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUseAccountAsDefault.Name = Localization.ResourceKeys.PD();
			this.chkUseAccountAsDefault.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.panelAccounts, Localization.ResourceKeys.Pd());
			this.panelAccounts.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelAccounts.Name = Localization.ResourceKeys.Pd();
			componentResourceManager.ApplyResources(this, Localization.ResourceKeys.bY());
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.panelAccounts);
			base.Controls.Add(this.chkUseAccountAsDefault);
			base.Name = Localization.ResourceKeys.PE();
			base.ResumeLayout(false);
		}
	}
}
