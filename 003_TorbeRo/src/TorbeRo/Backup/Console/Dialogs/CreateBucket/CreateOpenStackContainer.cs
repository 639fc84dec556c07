namespace TorbeRo.Backup.Console.Dialogs.CreateBucket
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  using TorbeRo.Backup.Engine.Cloud.Connection;

  /// <summary>
  /// Form to create OpenStack container.
  /// </summary>
  [System.Reflection.Obfuscation]
  public class CreateOpenStackContainer : CreateRootFolder
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CreateOpenStackContainer"/> class.
    /// </summary>
    protected CreateOpenStackContainer()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CreateOpenStackContainer"/> class.
    /// </summary>
    /// <param name="connection">Connection (OpenStackConnection).</param>
    public CreateOpenStackContainer(OpenStackConnection connection) : this()
    {
      // this() chains to the protected constructor, which leaves m_connection null, so it is
      // assigned here.
      this.m_connection = connection;
      // This is set after the base constructor so validation messages say "container" instead of
      // "folder".
      this.m_storageItemName = Properties.Resources.strContainer;

      // Only Keystone connections list regions. The region list must contain at least one entry,
      // or setting SelectedIndex to 0 throws ArgumentOutOfRangeException.
      if (connection.IsKeyStone)
      {
        foreach (var region in connection.GetAvailableRegions())
        {
          // Item1 is used as the region code and Item2 as the text shown in the combo box.
          this.comboRegion.Items.Add(new LocationItem(region.Item1, region.Item2));
        }

        this.comboRegion.SelectedIndex = 0;
      }
      else
      {
        // The region controls are hidden, and BucketRegion then returns null, which is passed on
        // to CreateContainer.
        this.comboRegion.Visible = false;
        this.lblS3Location.Visible = false;
      }
    }

    /// <summary>
    /// Gets the bucket name region.
    /// </summary>
    public override string BucketRegion
    {
      get
      {
        // This must match the IsKeyStone test in the constructor; otherwise the combo box is empty
        // and SelectedItem is null.
        if (((OpenStackConnection)this.m_connection).IsKeyStone)
        {
          return ((LocationItem) this.comboRegion.SelectedItem).GetRegionCode();
        }

        return null;
      }
    }

    /// <summary>
    /// OpenStack's implementation of Create Container.
    /// </summary>
    protected override void CreateRoot()
    {
      ((OpenStackConnection)this.m_connection).CreateContainer(this.BucketName, this.BucketRegion);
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
      ComponentResourceManager resources = new ComponentResourceManager(typeof(CreateOpenStackContainer));
      this.comboRegion = new ComboBox();
      this.lblS3Location = new Label();
      ButtonsPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // txtBucketName
      // 
      resources.ApplyResources(this.txtBucketName, "txtBucketName");
      // 
      // lblBucketName
      // 
      resources.ApplyResources(this.lblBucketName, "lblBucketName");
      // 
      // lblError
      // 
      resources.ApplyResources(this.lblError, "lblError");
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, "btnOK");
      // 
      // bottomLine
      // 
      resources.ApplyResources(this.bottomLine, "bottomLine");
      // 
      // ButtonsPanel
      // 
      resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
      // 
      // comboRegion
      // 
      resources.ApplyResources(this.comboRegion, "comboRegion");
      this.comboRegion.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboRegion.FormattingEnabled = true;
      this.comboRegion.Name = "comboRegion";
      // 
      // lblS3Location
      // 
      resources.ApplyResources(this.lblS3Location, "lblS3Location");
      this.lblS3Location.Name = "lblS3Location";
      // 
      // CreateOpenStackContainer
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.comboRegion);
      this.Controls.Add(this.lblS3Location);
      this.Name = "CreateOpenStackContainer";
      // 
      // CreateOpenStackContainer
      // 
      this.Controls.SetChildIndex(this.lblError, 0);
      // 
      // CreateOpenStackContainer
      // 
      this.Controls.SetChildIndex(this.lblBucketName, 0);
      // 
      // CreateOpenStackContainer
      // 
      this.Controls.SetChildIndex(this.txtBucketName, 0);
      // 
      // CreateOpenStackContainer
      // 
      this.Controls.SetChildIndex(this.ButtonsPanel, 0);
      // 
      // CreateOpenStackContainer
      // 
      this.Controls.SetChildIndex(this.lblS3Location, 0);
      // 
      // CreateOpenStackContainer
      // 
      this.Controls.SetChildIndex(this.comboRegion, 0);
      ButtonsPanel.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private IContainer components;
    private ComboBox comboRegion;
    private Label lblS3Location;
  }
}
