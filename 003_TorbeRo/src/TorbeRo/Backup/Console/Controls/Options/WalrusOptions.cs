/*
 * Account page for a Walrus cloud connection: text boxes for display name, service point, key and
 * secret key plus a bucket selector, written into a lazily created WalrusConnection as the user
 * types. IsValid checks the fields in a fixed order and records a message and the offending
 * control's name in shared fields. SetFocusToInvalidControl later moves focus using that name.
 * Edits, bucket-selector credential changes and the skip checkbox set m_changed, which IsChanged
 * exposes, and the import link can replace the whole connection and call PreInit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.Account;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Dialogs.Import;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using Exception = System.Exception;

namespace TorbeRo.Backup.Console.Controls.Options
{
  public class WalrusOptions : BaseOptionsWithVirtualDiskPrompt, IAccountFormHost
  {
    private IContainer components;
    private LinkLabel lnkImport;
    private LinkLabel lnkProxySetting;
    private Label lblAccount;
    private CheckBox chkSkip;
    private SelectBucketAndPath selectBucketAndPath;
    private Label lblDisplayName;
    private TextBox txtDisplayName;
    private TextBox txtServicePoint;
    private Label lblServicePoint;
    private TextBox txtQueryID;
    private Label lblQueryID;
    private TextBox txtSecretKey;
    private Label lblSecretKey;
    /// <summary>
    /// Backed by m_changed; the setter lets callers clear or set the flag directly.
    /// </summary>
    public override bool IsChanged
    {
      get { return m_changed; }
      set { m_changed = value; }
    }
    /// <summary>
    /// Checks in order: non-blank display name, non-blank service point, then that no other account
    /// (different ID) already uses the display name. A valid bucket selection then makes the page
    /// valid and copies the bucket name into the connection. Otherwise the page is invalid and the
    /// message names the first missing key, secret key or bucket. If all three are filled but the
    /// selector is still invalid, the previous message and target stay.
    /// </summary>
    public override bool IsValid
    {
      get
      {
        if (txtDisplayName.Text.Trim() == string.Empty)
        {
          m_errorMessage = Resources.strDisplayNameIsNotSpecified;
          m_actionIfInvalid = "txtDisplayName";
          m_isValid = false;
          return m_isValid;
        }
        if (txtServicePoint.Text.Trim() == string.Empty)
        {
          m_errorMessage = Resources.strServicePointIsNotSpecified;
          m_actionIfInvalid = "txtServicePoint";
          m_isValid = false;
          return m_isValid;
        }
        BaseConnection connection = EngineSettings.Instance.GetAccountByDisplayName(txtDisplayName.Text);
        if (connection != null)
        {
          if (m_connection == null || m_connection.ID != connection.ID)
          {
            m_errorMessage = Resources.strAccountIsAlreadyRegistered;
            m_actionIfInvalid = "txtDisplayName";
            m_isValid = false;
            return m_isValid;   
          }
        }
        m_isValid = true;
        if (selectBucketAndPath.IsValid)
        {
          m_connection.Bucket = selectBucketAndPath.BucketName;
          return m_isValid;
        }
        m_isValid = false;
        if (string.IsNullOrEmpty(txtQueryID.Text.Trim()))
        {
          m_errorMessage = Resources.strAccessKeyIsNotSpecified;
          m_actionIfInvalid = "txtQueryID";
        }
        else if (string.IsNullOrEmpty(txtSecretKey.Text.Trim()))
        {
          m_errorMessage = Resources.strSecretKeyIsNotSpecified;
          m_actionIfInvalid = "txtSecretKey";
        }
        else if (string.IsNullOrEmpty(selectBucketAndPath.BucketName))
        {
          m_errorMessage = Resources.strBucketNameIsNotSpecified;
          m_actionIfInvalid = "selectBucketAndPath";
        }
        return m_isValid;
      }
    }

    /// <summary>
    /// Creates an empty WalrusConnection on first read; the setter casts, so any other connection
    /// type throws InvalidCastException, while null is accepted and replaced on the next read.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override BaseConnection Connection
    {
      get
      {
        if (m_connection == null)
        {
          m_connection = new WalrusConnection();
        }
        return m_connection;
      }
      set { m_connection = (WalrusConnection)value; }
    }

    private WalrusConnection WalrusConnection
    {
      get { return (WalrusConnection)Connection; }
    }

    public WalrusOptions()
    {
      InitializeComponent();
      lnkImport.Visible = FeatureFlags.CanExportFrom();
    }

    protected override void UnsubscribeEvents()
    {
      txtQueryID.TextChanged -= txtPublicKey_TextChanged;
      txtSecretKey.TextChanged -= txtPublicKey_TextChanged;
      txtServicePoint.TextChanged -= txtPublicKey_TextChanged;
      txtDisplayName.TextChanged -= txtDisplayName_TextChanged;
    }

    /// <summary>
    /// Service point, key and secret key share one handler that copies all three, so editing any of
    /// them refreshes the whole credential set.
    /// </summary>
    protected override void SubscribeEvents()
    {
      txtQueryID.TextChanged += txtPublicKey_TextChanged;
      txtSecretKey.TextChanged += txtPublicKey_TextChanged;
      txtServicePoint.TextChanged += txtPublicKey_TextChanged;
      txtDisplayName.TextChanged += txtDisplayName_TextChanged;
    }

    /// <summary>
    /// Copies the connection's values into the text boxes and hands the same connection to the
    /// bucket selector.
    /// </summary>
    protected override void InitNewConnection()
    {
      txtDisplayName.Text = WalrusConnection.DisplayName;
      txtServicePoint.Text = WalrusConnection.ServicePoint;
      txtQueryID.Text = WalrusConnection.Key;
      txtSecretKey.Text = WalrusConnection.SecretKey;
      selectBucketAndPath.Init(WalrusConnection);

    }

    /// <summary>
    /// Always passes; the field checks live in IsValid.
    /// </summary>
    public override bool Validate()
    {
      return true;
    }
    /// <summary>
    /// Uses the control name IsValid stored; an unknown or empty name does nothing.
    /// </summary>
    public override void SetFocusToInvalidControl()
    {
      switch (m_actionIfInvalid)
      {
        case "txtDisplayName":
          {
            txtDisplayName.Focus();
            txtDisplayName.SelectAll();
            break;
          }
        case "txtServicePoint":
          {
            txtServicePoint.Focus();
            txtServicePoint.SelectAll();
            break;
          }
        case "txtQueryID":
          {
            txtQueryID.Focus();
            txtQueryID.SelectAll();
            break;
          }
        case "txtSecretKey":
          {
            txtSecretKey.Focus();
            txtSecretKey.SelectAll();
            break;
          }
        case "selectBucketAndPath":
          {
            selectBucketAndPath.SetFocusToInvalidBucketRegion();
          }
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Only "Destination" is handled, selecting the display name box; other values are ignored.
    /// </summary>
    public override void SetFocusTo(string param)
    {
      switch (param)
      {
        case "Destination":
          {
            txtDisplayName.Select();
            break;
          }
      }
    }
    /// <summary>
    /// Disabling also unchecks the box; if it was checked, that raises CheckedChanged and marks the
    /// page changed.
    /// </summary>
    public void SetSkipEnabled(bool enable)
    {
      chkSkip.Enabled = enable;
      if (!enable)
      {
        chkSkip.Checked = false;
      }
    }

    public override void OnValueChanged(object sender, EventArgs e)
    {
      // do nothing
    }

    /// <summary>
    /// Values are trimmed before storing, unlike the display name, and the bucket selector saves
    /// its own values after the credentials change.
    /// </summary>
    private void txtPublicKey_TextChanged(object sender, EventArgs e)
    {
      WalrusConnection.ServicePoint = txtServicePoint.Text.Trim();
      WalrusConnection.Key = txtQueryID.Text.Trim();
      WalrusConnection.SecretKey = txtSecretKey.Text.Trim();
      selectBucketAndPath.SaveValues();
      m_changed = true;
    }

    private void selectBucketAndPath_RegionChanged(object sender, EventArgs e)
    {
      m_changed = true;
    }

    private void chkSkip_CheckedChanged(object sender, EventArgs e)
    {
      m_changed = true;

    }
    /// <summary>
    /// Opens the options dialog limited to its proxy tab, modal over this page.
    /// </summary>
    private void lnkProxySetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Dialogs.Options proxyDlg = new Dialogs.Options();
      proxyDlg.ShowOnlyTab(Dialogs.Options.TabKind.Proxy);
      proxyDlg.ShowDialog(this);
    }

    /// <summary>
    /// On OK the bucket selection is reset even when the imported connection is not a
    /// WalrusConnection; only a WalrusConnection replaces Connection and refreshes the page through
    /// PreInit. Errors are logged, not shown.
    /// </summary>
    private void lnkImport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        ImportSettings dlgImport = new ImportSettings();
        dlgImport.ResetSelection();
        if (dlgImport.ShowDialog(this) == DialogResult.OK)
        {
          selectBucketAndPath.ResetValues();
          if (dlgImport.ImportedConnection is WalrusConnection)
          {
            Connection = dlgImport.ImportedConnection as WalrusConnection;
            PreInit();
          }
        }
      }
      catch(Exception ex)
      {
        Log.ErrorWithException("got error importing settings", ex);
      }
    }

    private void txtDisplayName_TextChanged(object sender, EventArgs e)
    {
      // Stored untrimmed; IsValid trims only for its blank check and looks up duplicates with the
      // raw text.
      WalrusConnection.DisplayName = txtDisplayName.Text;
      m_changed = true;

    }
    /// <summary>
    /// Releases the designer container's components before the base control is disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout; the bucket selector's credential-change callback goes to
    /// selectBucketAndPath_RegionChanged, which marks the page changed, and each control is moved
    /// to child index 0 in turn to set the front-to-back order.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(WalrusOptions));
      this.lnkImport = new System.Windows.Forms.LinkLabel();
      this.lnkProxySetting = new System.Windows.Forms.LinkLabel();
      this.lblAccount = new System.Windows.Forms.Label();
      this.chkSkip = new System.Windows.Forms.CheckBox();
      this.selectBucketAndPath = new TorbeRo.Backup.Console.Controls.Account.SelectBucketAndPath();
      this.lblDisplayName = new System.Windows.Forms.Label();
      this.txtDisplayName = new System.Windows.Forms.TextBox();
      this.txtServicePoint = new System.Windows.Forms.TextBox();
      this.lblServicePoint = new System.Windows.Forms.Label();
      this.txtQueryID = new System.Windows.Forms.TextBox();
      this.lblQueryID = new System.Windows.Forms.Label();
      this.txtSecretKey = new System.Windows.Forms.TextBox();
      this.lblSecretKey = new System.Windows.Forms.Label();
      ((ISupportInitialize)(this.pictureBox)).BeginInit();
      this.SuspendLayout();
      resources.ApplyResources(this.warningVirtualDisk, "warningVirtualDisk");
      this.pictureBox.Image = global::TorbeRo.Backup.Console.Properties.Resources.euq_new;
      resources.ApplyResources(this.pictureBox, "pictureBox");
      resources.ApplyResources(this.lblDescription, "lblDescription");
      resources.ApplyResources(this.line, "line");
      resources.ApplyResources(this.lnkImport, "lnkImport");
      this.lnkImport.Name = "lnkImport";
      this.lnkImport.TabStop = true;
      this.lnkImport.UseCompatibleTextRendering = true;
      this.lnkImport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkImport_LinkClicked);
      resources.ApplyResources(this.lnkProxySetting, "lnkProxySetting");
      this.lnkProxySetting.Name = "lnkProxySetting";
      this.lnkProxySetting.TabStop = true;
      this.lnkProxySetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkProxySetting_LinkClicked);
      resources.ApplyResources(this.lblAccount, "lblAccount");
      this.lblAccount.Name = "lblAccount";
      resources.ApplyResources(this.chkSkip, "chkSkip");
      this.chkSkip.Name = "chkSkip";
      this.chkSkip.UseVisualStyleBackColor = true;
      this.chkSkip.CheckedChanged += new System.EventHandler(this.chkSkip_CheckedChanged);
      this.selectBucketAndPath.AllowCreateBucket = true;
      this.selectBucketAndPath.AllowEditBackupPath = true;
      resources.ApplyResources(this.selectBucketAndPath, "selectBucketAndPath");
      this.selectBucketAndPath.ComboBoxLocation = 103;
      this.selectBucketAndPath.Name = "selectBucketAndPath";
      this.selectBucketAndPath.SetCredentialsChaned(new System.EventHandler(this.selectBucketAndPath_RegionChanged));
      resources.ApplyResources(this.lblDisplayName, "lblDisplayName");
      this.lblDisplayName.Name = "lblDisplayName";
      resources.ApplyResources(this.txtDisplayName, "txtDisplayName");
      this.txtDisplayName.Name = "txtDisplayName";
      resources.ApplyResources(this.txtServicePoint, "txtServicePoint");
      this.txtServicePoint.Name = "txtServicePoint";
      resources.ApplyResources(this.lblServicePoint, "lblServicePoint");
      this.lblServicePoint.Name = "lblServicePoint";
      resources.ApplyResources(this.txtQueryID, "txtQueryID");
      this.txtQueryID.Name = "txtQueryID";
      resources.ApplyResources(this.lblQueryID, "lblQueryID");
      this.lblQueryID.Name = "lblQueryID";
      resources.ApplyResources(this.txtSecretKey, "txtSecretKey");
      this.txtSecretKey.Name = "txtSecretKey";
      resources.ApplyResources(this.lblSecretKey, "lblSecretKey");
      this.lblSecretKey.Name = "lblSecretKey";
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.txtSecretKey);
      this.Controls.Add(this.lblSecretKey);
      this.Controls.Add(this.txtQueryID);
      this.Controls.Add(this.lblQueryID);
      this.Controls.Add(this.txtServicePoint);
      this.Controls.Add(this.lblServicePoint);
      this.Controls.Add(this.txtDisplayName);
      this.Controls.Add(this.lblDisplayName);

      this.Controls.Add(this.lnkImport);
      this.Controls.Add(this.lnkProxySetting);
      this.Controls.Add(this.lblAccount);
      this.Controls.Add(this.chkSkip);
      this.Controls.Add(this.selectBucketAndPath);
      this.Name = "WalrusOptions";
      this.Controls.SetChildIndex(this.warningVirtualDisk, 0);
      this.Controls.SetChildIndex(this.pictureBox, 0);
      this.Controls.SetChildIndex(this.line, 0);
      this.Controls.SetChildIndex(this.lblDescription, 0);
      this.Controls.SetChildIndex(this.selectBucketAndPath, 0);
      this.Controls.SetChildIndex(this.chkSkip, 0);
      this.Controls.SetChildIndex(this.lblAccount, 0);
      this.Controls.SetChildIndex(this.lnkProxySetting, 0);
      this.Controls.SetChildIndex(this.lnkImport, 0);
      this.Controls.SetChildIndex(this.lblDisplayName, 0);
      this.Controls.SetChildIndex(this.txtDisplayName, 0);
      this.Controls.SetChildIndex(this.lblServicePoint, 0);
      this.Controls.SetChildIndex(this.txtServicePoint, 0);
      this.Controls.SetChildIndex(this.lblQueryID, 0);
      this.Controls.SetChildIndex(this.txtQueryID, 0);
      this.Controls.SetChildIndex(this.lblSecretKey, 0);
      this.Controls.SetChildIndex(this.txtSecretKey, 0);
      ((ISupportInitialize)(this.pictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
