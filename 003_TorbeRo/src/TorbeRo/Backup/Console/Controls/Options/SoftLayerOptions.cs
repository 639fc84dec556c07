/*
 * Lets the user choose an object-storage region for an OpenStackOptions-based panel. A fixed list
 * of three region items feeds a combo box. Choosing one writes that item's endpoint into the
 * read-only auth-service box. When a connection is loaded, its stored endpoint is matched back to
 * a list item by prefix, falling back to the first item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Console.Controls.Options
{
	[System.Reflection.Obfuscation]
	public class SoftLayerOptions : OpenStackOptions
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblAccountLocation;
		private System.Windows.Forms.ComboBox cmbAccountLocation;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override BaseConnection Connection
        {
            get { return m_connection ?? (m_connection = new SoftLayerConnection()); }
            // Unlike the getter, a null assignment is ignored, so the previous connection stays.
            // Any non-null connection type is accepted without a cast.
            set
            {
                if (value == null)
                    return;

                m_connection = value;
            }
        }

		/// <summary>
		/// Order matters: index 0 is the fallback when no stored endpoint matches.
		/// </summary>
		private readonly List<AccountLocationItem> _dataSource = new List<AccountLocationItem>();

		public SoftLayerOptions()
		{
			InitializeComponent();

			_dataSource.Add(new AccountLocationItem(SoftLayerRegion.Default, "https://dal05.objectstorage.softlayer.net/auth/v1.0"));
			_dataSource.Add(new AccountLocationItem(SoftLayerRegion.Singapore, "https://sng01.objectstorage.softlayer.net/auth/v1.0"));
			_dataSource.Add(new AccountLocationItem(SoftLayerRegion.Amsterdam, "https://ams01.objectstorage.softlayer.net/auth/v1.0"));
			
            // InitializeComponent must run first so the combo exists before it gets its data
            // source.
            cmbAccountLocation.DataSource = _dataSource;
			cmbAccountLocation.SelectedIndexChanged += cmbAccountLocation_SelectedIndexChanged;
		}

        /// <summary>
        /// The base call runs first because the match below reads txtAuthService.Text after the
        /// base has loaded it.
        /// </summary>
        protected override void InitNewConnection()
        {
            base.InitNewConnection();
            AccountLocationItem found = null;
            foreach (var item in _dataSource)
            {
                var endpoint = txtAuthService.Text;
                // Truncating the stored text to the item's endpoint length turns the comparison
                // into a case-insensitive prefix test. For example, a 50-character value whose
                // first 45 characters equal a 45-character endpoint matches. Empty text is never
                // truncated and never matches.
                if (!string.IsNullOrEmpty(endpoint) && endpoint.Length > item.Endpoint.Length)
                    endpoint = endpoint.Substring(0, item.Endpoint.Length);
                if (string.Compare(endpoint, item.Endpoint, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    found = item;
                    break;
                }

            }
            if (found == null)
                found = _dataSource[0];

            cmbAccountLocation.SelectedItem = found;
            // Called directly because setting an already-selected item raises no event. This
            // rewrites the box to the exact endpoint, dropping any suffix the prefix match
            // allowed.
            cmbAccountLocation_SelectedIndexChanged(null, EventArgs.Empty);
        }

        protected override void txtAccount_TextChanged(object sender, EventArgs e)
		{
            base.txtAccount_TextChanged(sender, e);
		}

        private void cmbAccountLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtAuthService.Text = ((AccountLocationItem)cmbAccountLocation.SelectedItem).Endpoint;
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// txtAuthService is made read-only here, so the combo is the only way the endpoint changes
		/// on this panel.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftLayerOptions));
			this.lblAccountLocation = new System.Windows.Forms.Label();
			this.cmbAccountLocation = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// lnkProxySetting
			// 
			resources.ApplyResources(this.lnkProxySetting, "lnkProxySetting");
			// 
			// lblAccount
			// 
			resources.ApplyResources(this.lblAccount, "lblAccount");
			// 
			// selectBucketAndPath
			// 
			resources.ApplyResources(this.selectBucketAndPath, "selectBucketAndPath");
			// 
			// txtAuthService
			// 
			this.txtAuthService.ReadOnly = true;
			// 
			// warningVirtualDisk
			// 
			resources.ApplyResources(this.warningVirtualDisk, "warningVirtualDisk");
			// 
			// pictureBox
			// 
			this.pictureBox.Image = Resources.rack32;
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			// 
			// lblAccountLocation
			// 
			resources.ApplyResources(this.lblAccountLocation, "lblAccountLocation");
			this.lblAccountLocation.Name = "lblAccountLocation";
			// 
			// cmbAccountLocation
			// 
			resources.ApplyResources(this.cmbAccountLocation, "cmbAccountLocation");
			this.cmbAccountLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAccountLocation.FormattingEnabled = true;
			this.cmbAccountLocation.Name = "cmbAccountLocation";
			this.cmbAccountLocation.SelectedIndexChanged += new System.EventHandler(this.cmbAccountLocation_SelectedIndexChanged);
			// 
			// SoftLayerOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblAccountLocation);
			this.Controls.Add(this.cmbAccountLocation);
			this.Name = "SoftLayerOptions";
			this.Controls.SetChildIndex(this.chkKeystoneAuthorization, 0);
			this.Controls.SetChildIndex(this.checkUseInternalUrl, 0);
			this.Controls.SetChildIndex(this.txtTenant, 0);
			this.Controls.SetChildIndex(this.lblName, 0);
			this.Controls.SetChildIndex(this.txtDisplayName, 0);
			this.Controls.SetChildIndex(this.lblUserName, 0);
			this.Controls.SetChildIndex(this.txtUserName, 0);
			this.Controls.SetChildIndex(this.lblApiKey, 0);
			this.Controls.SetChildIndex(this.txtApiKey, 0);
			this.Controls.SetChildIndex(this.lnkImport, 0);
			this.Controls.SetChildIndex(this.lblAuthService, 0);
			this.Controls.SetChildIndex(this.txtAuthService, 0);
			this.Controls.SetChildIndex(this.warningVirtualDisk, 0);
			this.Controls.SetChildIndex(this.pictureBox, 0);
			this.Controls.SetChildIndex(this.line, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.lblAccount, 0);
			this.Controls.SetChildIndex(this.selectBucketAndPath, 0);
			this.Controls.SetChildIndex(this.lnkProxySetting, 0);
			this.Controls.SetChildIndex(this.cmbAccountLocation, 0);
			this.Controls.SetChildIndex(this.lblAccountLocation, 0);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		[System.Reflection.Obfuscation]
		private class AccountLocationItem
		{
			public readonly SoftLayerRegion Location;
            public string Endpoint { get; private set; }

			private readonly string m_name;

			public AccountLocationItem(SoftLayerRegion location, string endpoint)
			{
				Location = location;
                Endpoint = endpoint;
				// The region name is computed once. The combo shows it through ToString because no
				// DisplayMember is set.
				m_name = Convert.ToString(location);
			}

			public override string ToString()
			{
				return m_name;
			}
		}
	}
}
