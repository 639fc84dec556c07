using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using TorbeRo.Backup.Engine.Cloud.Connection;

namespace TorbeRo.Backup.Console.Dialogs.CreateBucket
{
  /// <summary>
  /// Base form for create bucket/container/vault dialogs.
  /// </summary>
  public class CreateRootFolder : BaseDialog, IBucketSelectionDialog
  {
    /// <summary>
    /// Regular expression to match ip-style names.
    /// </summary>
    protected static Regex m_regex = new Regex(@"(\d+\.)+\d+");

    /// <summary>
    /// The connection
    /// </summary>
    protected BaseConnection m_connection;

    /// <summary>
    /// Name of the storage item.
    /// </summary>
    protected string m_storageItemName = Properties.Resources.strFolder;

    /// <summary>
    /// This leaves m_connection null, so any constructor chaining here must set the connection
    /// before OnOkClicked runs.
    /// </summary>
    protected CreateRootFolder()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CreateRootFolder"/> class.
    /// </summary>
    /// <param name="connection">The connection.</param>
    public CreateRootFolder(BaseConnection connection)
      : this()
    {
      m_connection = connection;

      // Subclass constructor bodies run after this one and may replace the item name used in the
      // validation messages.
      m_storageItemName = Properties.Resources.strFolder;
    }

    /// <summary>
    /// Gets or sets a value indicating whether [own bucket selected].
    /// </summary>
    /// <value><c>true</c> if [own bucket selected]; otherwise, <c>false</c>.</value>
    public bool OwnBucketSelected { get; set; }

    /// <summary>
    /// Gets the name of the bucket.
    /// </summary>
    /// <value>The name of the bucket.</value>
    public string BucketName
    {
      // Surrounding spaces are ignored, so "  abc " validates as "abc" and an all-space entry
      // counts as empty.
      get { return txtBucketName.Text.Trim(); }
    }

    /// <summary>
    /// Gets the bucket region.
    /// </summary>
    /// <value>The bucket region.</value>
    public virtual string BucketRegion
    {
      get { return TorbeRo.Client.IO.BucketLocation.US.ToString(); }
    }

    /// <summary>
    /// Creates the root.
    /// </summary>
    protected virtual void CreateRoot()
    {
    }

    /// <summary>
    /// Validates the entered name and updates the OK button and the error label.
    /// </summary>
    protected virtual void InitializeLayout()
    {
      string message;
      bool bError;
      // A failure with bError false is only a warning: OK stays enabled and the text keeps the
      // normal colour.
      if (!ValidateBucketName(out message, out bError))
      {
        btnOK.Enabled = !bError;
        lblError.Text = message;
        lblError.ForeColor = ((bError) ? (System.Drawing.Color.Red) : (System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlText)));
        return;
      }

      // An empty name passes validation, so this is the check that keeps OK disabled until
      // something is typed.
      btnOK.Enabled = !string.IsNullOrEmpty(BucketName);
      lblError.Text = string.Empty;
    }

    /// <summary>
    /// Valids the chars.
    /// </summary>
    /// <param name="input">The input string.</param>
    /// <returns>True. if string contains only letters and nos</returns>
    protected static bool IsValidBucketCharset(string input)
    {
      // Only letters, digits, '.', '_' and '-' pass, and an empty string returns true.
      // char.IsLetter also accepts non-ASCII letters such as 'é'. "a+b" fails because '+' is
      // neither punctuation, letter nor digit.
      foreach (char character in input)
      {
        if (char.IsPunctuation(character))
        {
          switch (character)
          {
            case '.':
              continue;

            case '_':
              continue;
          }

          if (character == '-')
          {
            continue;
          }

          return false;
        }

        if (char.IsLetter(character) == false
          && char.IsDigit(character) == false)
        {
          return false;
        }

      }

      return true;
    }

    /// <summary>
    /// Valids the chars.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="bError">if set to <c>true</c> [b error].</param>
    /// <returns></returns>
    protected virtual bool ValidateBucketName(out string message, out bool bError)
    {
      message = string.Empty;
      // Checks before bError is cleared are hard errors that disable OK; the later ones are
      // warnings that leave OK enabled.
      bError = true;
      if (BucketName.Length > 0)
      {
        if (!char.IsLetter(BucketName[0])
          && !char.IsDigit(BucketName[0]))
        {
          message = string.Format(Properties.Resources.strValidBucketStartWithNumberOrLetter, m_storageItemName);
          return false;
        }

        // A 64 to 255 character name passes this check and only reaches the soft 63-character
        // warning further down.
        if (BucketName.Length < 3 || BucketName.Length > 255)
        {
          message = string.Format(Properties.Resources.strValidBucketBetween3and255, m_storageItemName);
          return false;
        }

        if (!IsValidBucketCharset(BucketName))
        {
          message = string.Format(Properties.Resources.strValidBucketMustContain, m_storageItemName);
          return false;
        }

        if (m_regex.Match(BucketName).Value == BucketName)
        {
          message = string.Format(Properties.Resources.strValidBucketIpStyle, m_storageItemName);
          return false;
        }

        if (BucketName.Contains(Localization.ResourceKeys.eb()))
        {
          message = string.Format(Properties.Resources.strBucketNameIncorectWithTwoDots, m_storageItemName);
          return false;
        }

        // From here on, names such as "MyBucket" or "a-.b" get a message but can still be
        // submitted.
        bError = false;

        if (!BucketName.ToLower().Equals(BucketName))
        {
          message = string.Format(Properties.Resources.strValidBucketLowercase, m_storageItemName.ToLowerInvariant());
          return false;
        }

        if (BucketName.Contains(Localization.ResourceKeys.eC()))
        {
          message = string.Format(Properties.Resources.strValidBucketUnderscores, m_storageItemName.ToLowerInvariant());
          return false;
        }

        if (BucketName[BucketName.Length - 1] == '-')
        {
          message = string.Format(Properties.Resources.strValidBucketEndWithDash, m_storageItemName.ToLowerInvariant());
          return false;
        }

        if (BucketName.Contains(Localization.ResourceKeys.ec()) ||
          BucketName.Contains(Localization.ResourceKeys.eD()))
        {
          message = string.Format(Properties.Resources.strValidBucketDashesNextPeriods, m_storageItemName.ToLowerInvariant());
          return false;
        }

        // The length is already known to be at least 3, so this only warns for 64 to 255
        // characters.
        if (BucketName.Length > 63)
        {
          message = string.Format(Properties.Resources.strValidBucketBetween3and63, m_storageItemName.ToLowerInvariant());
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Gets the prefix of the generated storage object name.
    /// </summary>
    /// <returns>The prefix.</returns>
    protected string GetNamePrefix()
    {
      // Q() is tested before q(), so when both are set the prefix from ed() wins.
      if (FeatureFlags.Q())
      {
        return Localization.ResourceKeys.ed();
      }

      if (FeatureFlags.q())
      {
        return Localization.ResourceKeys.eE();
      }

      return Localization.ResourceKeys.ee();
    }

    private void VaultNameTextChanged(object sender, EventArgs e)
    {
      InitializeLayout();
    }

    /// <summary>
    /// Handles the Click event of the btnOK control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected virtual void OnOkClicked(object sender, EventArgs e)
    {
      try
      {
        // This is reset on each click, so a result from an earlier attempt that threw does not
        // carry over.
        OwnBucketSelected = false;
        foreach (var bucketName in m_connection.GetRootFolders())
        {
          // The comparison is case-sensitive, so "Backup" does not match an existing "backup".
          if (string.Compare(BucketName, bucketName, false) == 0)
          {
            OwnBucketSelected = true;
            MessageBox.Show((IWin32Window)this,
              Properties.Resources.strMessageBucketBelongsToYou,
              Text,
              MessageBoxButtons.OK,
              MessageBoxIcon.Stop);

            // An existing name is accepted as a selection and CreateRoot is skipped; callers tell
            // the two cases apart by OwnBucketSelected.
            DialogResult = DialogResult.OK;
            return;
          }
        }

        CreateRoot();
        DialogResult = DialogResult.OK;
      }
      catch (Exception ex)
      {
        MessageBox.Show((IWin32Window)this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);

        // None keeps the dialog open after a failed listing or creation, so the user can edit the
        // name and retry.
        DialogResult = DialogResult.None;
      }
    }

    /// <summary>
    /// Gets the name of the generated bucket.
    /// </summary>
    /// <value>The name of the generated bucket.</value>
    protected virtual string GenerateDefaultName()
    {
      // Guid.ToString() gives 36 characters, for example "3f2504e0-4f89-11d3-9a0c-0305e82c3301",
      // so the default name stays within 63 characters only if the prefix is at most 27.
      return string.Concat(GetNamePrefix(), Guid.NewGuid());
    }

    private void CreateBucketForm_Load(object sender, EventArgs e)
    {
      // Setting Text fires TextChanged, so the generated name is validated and OK is enabled
      // before the user types.
      txtBucketName.Text = GenerateDefaultName();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateRootFolder));
      this.txtBucketName = new System.Windows.Forms.TextBox();
      this.lblBucketName = new System.Windows.Forms.Label();
      this.lblError = new System.Windows.Forms.Label();
      ButtonsPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnOK
      // 
      this.btnOK.Click += new System.EventHandler(this.OnOkClicked);
      // 
      // ButtonsPanel
      // 
      resources.ApplyResources(this.ButtonsPanel, Localization.ResourceKeys.DZ());
      // 
      // txtBucketName
      // 
      resources.ApplyResources(this.txtBucketName, Localization.ResourceKeys.eF());
      this.txtBucketName.Name = Localization.ResourceKeys.eF();
      this.txtBucketName.TextChanged += new System.EventHandler(this.VaultNameTextChanged);
      // 
      // lblBucketName
      // 
      resources.ApplyResources(this.lblBucketName, Localization.ResourceKeys.ef());
      this.lblBucketName.Name = Localization.ResourceKeys.ef();
      // 
      // lblError
      // 
      resources.ApplyResources(this.lblError, Localization.ResourceKeys.eG());
      this.lblError.Name = Localization.ResourceKeys.eG();
      // 
      // CreateRootFolder
      // 
      resources.ApplyResources(this, Localization.ResourceKeys.bY());
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.txtBucketName);
      this.Controls.Add(this.lblBucketName);
      this.Controls.Add(this.lblError);
      this.Name = Localization.ResourceKeys.eg();
      this.Load += new System.EventHandler(this.CreateBucketForm_Load);
      this.Controls.SetChildIndex(this.lblError, 0);
      this.Controls.SetChildIndex(this.lblBucketName, 0);
      this.Controls.SetChildIndex(this.txtBucketName, 0);
      this.Controls.SetChildIndex(this.ButtonsPanel, 0);
      ButtonsPanel.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    #region IBucketSelectionDialog Members

    System.Windows.Forms.DialogResult IBucketSelectionDialog.ShowSelectionDialog(IWin32Window owner)
    {
      // The selection dialog is always shown modally.
      return ShowDialog(owner);
    }

    #endregion

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// The name input box.
    /// </summary>
    protected System.Windows.Forms.TextBox txtBucketName;

    /// <summary>
    /// The name caption.
    /// </summary>
    protected System.Windows.Forms.Label lblBucketName;

    /// <summary>
    /// The validation message label.
    /// </summary>
    protected System.Windows.Forms.Label lblError;
  }
}
