using System;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Client.IO;

namespace TorbeRo.Backup.Console.Dialogs.CreateBucket
{
  /// <summary>
  /// Create bucket dialog of an Amazon S3 account: the name and the region (Amazon's locations) of
  /// the new bucket.
  /// </summary>
  public class CreateBucket : CreateRootFolder
  {
    private ComboBox m_ComboRegion;
    private Label lblRegion;

    /// <summary>
    /// Initializes the dialog for an S3 account, with the first location selected.
    /// </summary>
    public CreateBucket(S3Connection connection)
    {
      InitializeComponent();
      m_connection = connection;
      m_storageItemName = Properties.Resources.strBucket;
      foreach (LocationItem item in LocationItem.GetDefaultRegions())
      {
        m_ComboRegion.Items.Add(item);
      }
      m_ComboRegion.SelectedIndex = 0;
    }

    /// <summary>
    /// The selected location's name (a BucketLocation name).
    /// </summary>
    public override string BucketRegion
    {
      get { return ((LocationItem)m_ComboRegion.SelectedItem).GetRegionCode(); }
    }

    /// <summary>
    /// Creates the bucket in the selected location.
    /// </summary>
    protected override void CreateRoot()
    {
      ((S3Connection)m_connection).CreateBucket(BucketName, (BucketLocation)Enum.Parse(typeof(BucketLocation), BucketRegion));
    }

    private void InitializeComponent()
    {
      this.m_ComboRegion = new ComboBox();
      this.lblRegion = new Label();
      this.SuspendLayout();
      // 
      // m_ComboRegion
      // 
      this.m_ComboRegion.DropDownStyle = ComboBoxStyle.DropDownList;
      this.m_ComboRegion.Location = new System.Drawing.Point(88, 102);
      this.m_ComboRegion.Name = "m_ComboRegion";
      this.m_ComboRegion.Size = new System.Drawing.Size(280, 21);
      this.m_ComboRegion.TabIndex = 4;
      // 
      // lblRegion
      // 
      this.lblRegion.AutoSize = true;
      this.lblRegion.Location = new System.Drawing.Point(12, 105);
      this.lblRegion.Name = "lblRegion";
      this.lblRegion.TabIndex = 3;
      this.lblRegion.Text = "lblRegion";
      // 
      // CreateBucket
      // 
      this.Controls.Add(this.m_ComboRegion);
      this.Controls.Add(this.lblRegion);
      this.Name = "CreateBucket";
      this.Text = "CreateBucket";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
