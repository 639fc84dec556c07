/*
 * Dialog for creating a Glacier vault on top of the shared create-root-folder form. The
 * constructor fills a region drop-down from every GlacierRegion value and preselects the
 * connection's region. BucketRegion reads the chosen code back, and CreateRoot converts it to a
 * GlacierRegion and asks the root folder to create the vault under the typed name. Validation
 * checks only length and character set, and each edit of the name box runs it again through
 * InitializeLayout.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Client.Glacier;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Console.Dialogs.CreateBucket
{
  /// <summary>
  /// CreateNewVault dialog.
  /// </summary>
  public class CreateNewVault : CreateRootFolder
  {
    /// <summary>
    /// Initializes the dialog for a Glacier account: the region list holds Glacier's regions,
    /// with the account's own region selected.
    /// </summary>
    public CreateNewVault(GlacierConnection connection)
    {
      InitializeComponent();
      m_connection = connection;
      m_storageItemName = Properties.Resources.strVault;
      foreach (GlacierRegion region in Enum.GetValues(typeof(GlacierRegion)))
      {
        // Code and display name are both the enum member's name, and that name is the string
        // CreateRoot later parses with GlacierRegionConverter.FromString.
        m_ComboRegion.Items.Add(new LocationItem(region.ToString(), region.ToString()));
        // The item just added is the last one, so Count - 1 is its index. If no value equals the
        // connection's region, nothing is selected.
        if (region == connection.GlacierRegion)
          m_ComboRegion.SelectedIndex = m_ComboRegion.Items.Count - 1;
      }
    }

    /// <summary>
    /// Gets the bucket region.
    /// </summary>
    /// <value>The bucket region.</value>
    public override string BucketRegion
    {
      get
      {
        // Returns the GlacierRegion name stored as the selected item's code.
        return ((LocationItem) m_ComboRegion.SelectedItem).GetRegionCode().ToString();
      }
    }

    /// <summary>
    /// Valids the chars.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="bError">if set to <c>true</c> [b error].</param>
    /// <returns></returns>
    protected override bool ValidateBucketName(out string message, out bool bError)
    {
      message = string.Empty;
      // bError stays true on both failures, so the base InitializeLayout disables OK and paints
      // the message red.
      bError = true;
      // An empty name passes with no message, and InitializeLayout then still disables OK.
      // Example: "my vault" fails the charset check, because the inner space is not a letter, not
      // a digit and not one of '.', '_' or '-'.
      if (BucketName.Length > 0)
      {
        if (BucketName.Length < 1 || BucketName.Length > 255)
        {
          message = string.Format(Properties.Resources.strValidVaultNameBetween1and255, m_storageItemName);
          return false;
        }

        if (!IsValidBucketCharset(BucketName))
        {
          message = string.Format(Properties.Resources.strValidBucketMustContain, m_storageItemName);
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Gets the name of the generated bucket.
    /// </summary>
    /// <value>The name of the generated bucket.</value>
    protected override string GenerateDefaultName()
    {
      // Name filled in when the form loads: the prefix chosen by feature flags, a resource
      // separator, then this computer's name.
      return GetNamePrefix() + Localization.ResourceKeys.eC() + Environment.MachineName;
    }

    /// <summary>
    /// Creates the root.
    /// </summary>
    protected override void CreateRoot()
    {
      ((TorbeRo.Client.CloudFolder) m_connection.GetServer().GetRootFolder()).CreateVault(
        GlacierRegionConverter.FromString(BucketRegion),
        BucketName,
        null);
    }

    #region UI handlers

    private void VaultNameTextChanged(object sender, EventArgs e)
    {
      // Runs validation again on every edit so that the OK button and the error label follow the
      // typed name.
      InitializeLayout();
    }

    #endregion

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
      this.m_ComboRegion = new System.Windows.Forms.ComboBox();
      this.descriptionLabel = new System.Windows.Forms.Label();
      this.nameLabel = new System.Windows.Forms.Label();
      this.lblRegion = new System.Windows.Forms.Label();
      ButtonsPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // txtBucketName
      // 
      this.txtBucketName.Size = new System.Drawing.Size(280, 21);
      this.txtBucketName.TextChanged += new System.EventHandler(this.VaultNameTextChanged);
      // 
      // lblBucketName
      // 
      this.lblBucketName.Size = new System.Drawing.Size(64, 13);
      this.lblBucketName.Text = Localization.ResourceKeys.dY();
      // 
      // lblError
      // 
      this.lblError.Size = new System.Drawing.Size(280, 52);
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(310, 13);
      this.btnCancel.TabIndex = 2;
      // 
      // btnOK
      // 
      this.btnOK.Location = new System.Drawing.Point(229, 13);
      this.btnOK.TabIndex = 1;
      // 
      // bottomLine
      // 
      this.bottomLine.Size = new System.Drawing.Size(374, 2);
      this.bottomLine.TabIndex = 0;
      // 
      // ButtonsPanel
      // 
      this.ButtonsPanel.Location = new System.Drawing.Point(0, 192);
      this.ButtonsPanel.Size = new System.Drawing.Size(400, 48);
      this.ButtonsPanel.TabIndex = 7;
      // 
      // m_ComboRegion
      // 
      this.m_ComboRegion.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.m_ComboRegion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_ComboRegion.FormattingEnabled = true;
      this.m_ComboRegion.Location = new System.Drawing.Point(88, 102);
      this.m_ComboRegion.Name = Localization.ResourceKeys.eh();
      this.m_ComboRegion.Size = new System.Drawing.Size(280, 21);
      this.m_ComboRegion.TabIndex = 4;
      // 
      // descriptionLabel
      // 
      this.descriptionLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.descriptionLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.descriptionLabel.Location = new System.Drawing.Point(56, 144);
      this.descriptionLabel.Name = Localization.ResourceKeys.Cg();
      this.descriptionLabel.Size = new System.Drawing.Size(332, 39);
      this.descriptionLabel.TabIndex = 6;
      this.descriptionLabel.Text = Localization.ResourceKeys.eI();
      // 
      // nameLabel
      // 
      this.nameLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      this.nameLabel.AutoSize = true;
      this.nameLabel.Font = new System.Drawing.Font(Localization.ResourceKeys.ei(), 8.25F, System.Drawing.FontStyle.Bold);
      this.nameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.nameLabel.Location = new System.Drawing.Point(12, 144);
      this.nameLabel.Name = Localization.ResourceKeys.ea();
      this.nameLabel.Size = new System.Drawing.Size(38, 13);
      this.nameLabel.TabIndex = 5;
      this.nameLabel.Text = Localization.ResourceKeys.eJ();
      // 
      // lblRegion
      // 
      this.lblRegion.AutoSize = true;
      this.lblRegion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lblRegion.Location = new System.Drawing.Point(12, 105);
      this.lblRegion.Name = Localization.ResourceKeys.ej();
      this.lblRegion.Size = new System.Drawing.Size(44, 13);
      this.lblRegion.TabIndex = 3;
      this.lblRegion.Text = Localization.ResourceKeys.eK();
      this.lblRegion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // CreateNewVault
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(400, 240);
      this.Controls.Add(this.m_ComboRegion);
      this.Controls.Add(this.descriptionLabel);
      this.Controls.Add(this.nameLabel);
      this.Controls.Add(this.lblRegion);
      this.Name = Localization.ResourceKeys.ek();
      this.Text = Localization.ResourceKeys.eL();
      this.Controls.SetChildIndex(this.lblError, 0);
      this.Controls.SetChildIndex(this.lblBucketName, 0);
      this.Controls.SetChildIndex(this.txtBucketName, 0);
      this.Controls.SetChildIndex(this.ButtonsPanel, 0);
      this.Controls.SetChildIndex(this.lblRegion, 0);
      this.Controls.SetChildIndex(this.nameLabel, 0);
      this.Controls.SetChildIndex(this.descriptionLabel, 0);
      this.Controls.SetChildIndex(this.m_ComboRegion, 0);
      ButtonsPanel.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ComboBox m_ComboRegion;

    /// <summary>
    /// The description text label.
    /// </summary>
    protected System.Windows.Forms.Label descriptionLabel;

    /// <summary>
    /// The caption of the description text.
    /// </summary>
    protected System.Windows.Forms.Label nameLabel;

    private System.Windows.Forms.Label lblRegion;
  }
}
