/*
 * Options page that lets the user turn a virtual disk on, pick its drive letter, and install or
 * uninstall the disk driver it needs. The constructor reads the driver's expiration time and
 * installed status once. It disables the checkbox and the letter list when the driver has expired,
 * is not installed, or cannot be read. PreInit then fills the letter list with drive letters not
 * already in use. The button handler switches between install and uninstall, using UacElevation in
 * user mode and TryInstallDriver or UninstallDriver otherwise, then refreshes the status line;
 * Validate asks whether to restart the backup service and IsRestartRequired reports the answer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using Exception = System.Exception;
using TorbeRo.Backup.Engine.Driver;
using ExternalLauncher = TorbeRo.Backup.Console.LinkOpener;

namespace TorbeRo.Backup.Console.Controls.Options
{
  public class VirtualDiskOptions:BaseOptions
  {
    /// <summary>
    /// Enabled state last assigned through VirtualDiskEnabled; IsChanged compares the checkbox
    /// against it, and InitCbLetters keeps the saved letter selectable only while it is true.
    /// </summary>
    private bool saveDiskDriveLetter;
    /// <summary>
    /// Set by Validate when the user answers Yes to the service restart question, and returned by
    /// IsRestartRequired.
    /// </summary>
    private bool virtualDiskRestore;
    /// <summary>
    /// True once the driver's expiration time has passed; the driver is then never queried,
    /// Validate asks nothing and the letter controls stay disabled.
    /// </summary>
    private bool isNeedInstallDriver;
    /// <summary>
    /// Decides which action the install/uninstall button performs and whether the letter combo may
    /// be enabled.
    /// </summary>
    private bool isDriverInstalled;
    /// <summary>
    /// Refreshed by each GetInstalledDriverInfo call here and shown through the strDriverVersion
    /// format in lblDriverVersion.
    /// </summary>
    private Version m_driverVersion;
    private DriverStatus driverStatus;
    private IContainer components;
    private CheckBox chkUseVirtualDisk;
    private Label lblLetter;
    private ComboBox cbLetter;
    private Label lblDriverVersion;
    private Button btnUnistall;
    private PictureBox pbStatus;
    private Label lblStatus;
    private BackgroundWorker m_driverStatusWorker;
    private LinkLabel lnkError;
    /// <summary>
    /// True when the checkbox differs from the last assigned enabled state, or when it is on and
    /// the combo's letter differs from the saved one; e.g. saved "E", enabled, user picks "F" gives
    /// true, and unchecking gives true whatever the letter.
    /// </summary>
    public override bool IsChanged
    {
      get
      {
        if (saveDiskDriveLetter != chkUseVirtualDisk.Checked)
        {
          return true;
        }
        return (chkUseVirtualDisk.Checked && SelectedDriveLetter != savedDiskDriveLetter);
      }
    }
    [Localizable(false)]
    public bool VirtualDiskEnabled
    {
      get
      {
        return chkUseVirtualDisk.Checked;
      }
      set
      {
        saveDiskDriveLetter = value;
        this.chkUseVirtualDisk.Checked = value;
      }
    }
    /// <summary>
    /// Reading returns the combo's current text, but writing only stores the saved letter that
    /// InitCbLetters and IsChanged use, so it must be set before PreInit for the combo to preselect
    /// it.
    /// </summary>
    [Localizable(false)]
    public string SelectedDriveLetter
    {
      get { return cbLetter.Text; }
      set { savedDiskDriveLetter = value; }
    }
    public bool IsRestartRequired()
    {
      return virtualDiskRestore;
    }
    private string savedDiskDriveLetter = string.Empty;

    public VirtualDiskOptions()
    {
      this.InitializeComponent();
      this.SetStyle(true);
      // Past the expiration time the page stays inert: the controls are disabled and the version
      // label and button are hidden.
      if (DateTime.Now > DriverManager.GetExpirationTime())
      {
        isNeedInstallDriver = true;
        chkUseVirtualDisk.Enabled = false;
        lblLetter.Enabled = false;
        cbLetter.Enabled = false;
        lblDriverVersion.Visible = false;
        btnUnistall.Visible = false;
        return;
      }
      try
      {
        driverStatus = DriverManager.GetInstalledDriverInfo(Product.Resources.strProductName, out m_driverVersion);
        // Every status except UnInstalled, Stopped included, counts as installed.
        isDriverInstalled = (driverStatus != DriverStatus.UnInstalled);
        if (isDriverInstalled)
        {
          lblDriverVersion.Text =
            string.Format(Resources.strDriverVersion, m_driverVersion);
          btnUnistall.Text = Resources.strUninstallDriverButton;
          FillDriverStatus(driverStatus);
        }
        else
        {
          chkUseVirtualDisk.Enabled = false;
          lblLetter.Enabled = false;
          cbLetter.Enabled = false;
        }
      }
      catch (Exception ex)
      {
        Log.Error2(ex);
        // A FileLoadException keeps the link label's resource text and link area, so clicking it
        // reaches lnkError_LinkClicked; any other error shows its message with a zero-length link
        // area, leaving nothing clickable.
        if (!(ex is FileLoadException))
        {
          lnkError.Text = ex.Message;
          lnkError.LinkArea = new LinkArea(0,0);
        }
        lblDriverVersion.Visible = false;
        btnUnistall.Visible = false;
        lnkError.Visible = true;
        chkUseVirtualDisk.Enabled = false;
        lblLetter.Enabled = false;
        cbLetter.Enabled = false;
      }
    }

    public override void PreInit()
    {
      InitCbLetters();
    }

    /// <summary>
    /// Always returns true and only records the restart choice; the question appears only when
    /// something changed and the driver is installed and not expired.
    /// </summary>
    public override bool Validate()
    {
      if (IsChanged 
          && !isNeedInstallDriver 
          && isDriverInstalled 
          && MessageBox.Show(this.FindForm(), 
                            Resources.strYouNeedRestartBackupService,
                            lblDescription.Text,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button1) == DialogResult.Yes) 
      {
        virtualDiskRestore = true;
      }
      return true;
    }

    /// <summary>
    /// Static, so it needs no page instance: it re-reads the driver status, returns quietly when
    /// nothing is installed, processes desktop icons before uninstalling, tells the user when a
    /// reboot is needed, and logs any exception rather than throwing.
    /// </summary>
    public static void UninstallDriver()
    {
      try
      {
        Version driverVersion;
        DriverStatus driverStatus =
          DriverManager.GetInstalledDriverInfo(Product.Resources.strProductName, out driverVersion);
        Log.InfoFormat3("Driver status= {0}, version= {1}", driverStatus, driverVersion);
        if (driverStatus == DriverStatus.UnInstalled)
        {
          return;
        }
        bool restartRequired;
        bool isAppliedToDesktop = false;
        DriverManager.ForceProcessDesktopIcons(Windows.User.GetDesktopFolder(), ref isAppliedToDesktop);
        DriverManager.UninstallDriver(Product.Resources.strProductName, out restartRequired);
        if (restartRequired)
        {
          MessageBox.Show(Resources.strYouHaveToRestartComputerToUninstallDriver,
            Resources.strUninstallDiskDriver,
            MessageBoxButtons.OK,
            MessageBoxIcon.Asterisk);
          Log.InfoFormat6("Driver uninstall is requiring restart", new object[0]);
        }
      }
      catch (Exception ex)
      {
        Log.ErrorWithException("VerifyInstallDriver failed", ex);
      }
    }

    

    /// <summary>
    /// Shows the warning icon and status text for every status except Stopped and UnInstalled; for
    /// those two both are hidden.
    /// </summary>
    private void FillDriverStatus(DriverStatus status)
    {
      if (status != DriverStatus.Stopped && status!= DriverStatus.UnInstalled)
      {
        pbStatus.Visible = true;
        lblStatus.Text = string.Format(Resources.strDriverStatus, SizeFormatter.ToLocalString(status));
        lblStatus.Visible = true;
      }
      else
      {
        pbStatus.Visible = false;
        lblStatus.Visible = false;
      }
    }
    /// <summary>
    /// Returns false when the install throws and true otherwise; on success driverStatus and
    /// m_driverVersion are re-read, which btnUnistall_Click relies on to show the new version.
    /// </summary>
    public bool TryInstallDriver(IWin32Window owner)
    {
      bool restartRequired;
      try
      {
        DriverManager.InstallDriver(Product.Resources.strProductName, out restartRequired);
        driverStatus = DriverManager.GetInstalledDriverInfo(Product.Resources.strProductName, out m_driverVersion);
      }
      catch (Win32Exception ex)
      {
        // These two error codes are handled as a declined install: only a warning is logged, no
        // message box appears, and the checkbox is cleared.
        if (ex.ErrorCode == -536870333 || ex.ErrorCode == -536870329)
        {
          Log.WarnWithException("Driver install declined(user gave no permissions to do this)", ex);
          chkUseVirtualDisk.Checked = false;
          return false;
        }
        Log.ErrorWithException("Exception while installing driver", ex);
        MessageBox.Show(owner, ex.Message, lblDescription.Text, MessageBoxButtons.OK,
          MessageBoxIcon.Error);
        return false;
      }
      catch (Exception ex)
      {
        Log.WarnWithException("Exception while installing driver", ex);
        MessageBox.Show(owner, ex.Message, lblDescription.Text, MessageBoxButtons.OK,
          MessageBoxIcon.Error);
        return false;
      }
      try
      {
        // The main icon is saved to a temporary file because SetDesktopIcon takes a path; the file
        // is deleted once the icon is set.
        string tmpIco = Path.GetTempFileName();
        using (FileStream stream = File.OpenWrite(tmpIco))
        {
          Resources.MainIcon.Save(stream);
        }
        bool isAppliedToDesktop = false;
        DriverManager.ForceProcessDesktopIcons(Windows.User.GetDesktopFolder(), ref isAppliedToDesktop);
        // Reset so the logged flag reflects SetDesktopIcon rather than the value left by
        // ForceProcessDesktopIcons.
        isAppliedToDesktop = false;
        DriverManager.SetDesktopIcon(tmpIco, Windows.User.GetDesktopFolder(), ref isAppliedToDesktop);
        Log.InfoFormat4("Remove Icon={0}", isAppliedToDesktop);
        File.Delete(tmpIco);
      }
      catch (Exception ex)
      {
        // Icon errors are only logged; the driver install has already succeeded, so the method
        // still returns true.
        Log.WarnWithException("Error removing Desktop Icon Info from User Mode: {0}.", ex);
      }

      if (restartRequired)
      {
        MessageBox.Show(owner, Resources.strYouHaveToRestartComputer, lblDescription.Text, MessageBoxButtons.OK,
          MessageBoxIcon.Asterisk);
      }
      return true;
    }

    private void InitCbLetters()
    {
      List<char> driveLetters = new List<char>();
      string available = string.Empty;
      // Starts from the 24 letters C through Z; A and B are never offered.
      for (int i = (int) 'C'; i < (int) 'Z' + 1; i++)
      {
        driveLetters.Add((char) i);
        available += (char) i;
      }
      Log.Info2(string.Format(@"Avaible disk letters ={0} (A, B are reserved for physical drives)", available));

      DriveInfo[] drives = DriveInfo.GetDrives();
      available = string.Empty;
      foreach (DriveInfo drive in drives)
      {
        // Each existing drive's letter is removed, except the saved letter while the disk is
        // enabled, so its own mounted letter stays pickable; e.g. drives C and E, saved "E",
        // enabled, leaves D through Z.
        if (string.IsNullOrEmpty(savedDiskDriveLetter) || !saveDiskDriveLetter 
          || !drive.Name.StartsWith(savedDiskDriveLetter, StringComparison.InvariantCultureIgnoreCase))
        {
          driveLetters.Remove(drive.Name[0]);
          available += @", " + drive.Name + @":\";
        }
      }
      Log.Info2(string.Format(@"Not avaible disk letters ={0} (the device is mounted or the drive is mapped to LAN CD/DVD)", available));

      // Binding replaces the combo's items; the saved letter is selected only while the disk is
      // enabled, otherwise the binding's default selection stays.
      cbLetter.DataSource = driveLetters;
      if (!string.IsNullOrEmpty(savedDiskDriveLetter) && saveDiskDriveLetter)
      {
        cbLetter.Text = savedDiskDriveLetter;
      }

    }

    private void SetStyle(bool isUserMode)
    {
      btnUnistall.FlatStyle = FlatStyle.System;
      ButtonStyler.SetFont(btnUnistall, isUserMode);
    }

    /// <summary>
    /// The letter combo is usable only while the checkbox is on and the driver is installed and not
    /// expired.
    /// </summary>
    private void chkUseVirtualDisk_CheckedChanged(object sender, EventArgs e)
    {
      cbLetter.Enabled = chkUseVirtualDisk.Checked && !isNeedInstallDriver && isDriverInstalled;
    }

    /// <summary>
    /// One button does both jobs: with the driver installed it asks for confirmation (default No)
    /// and uninstalls, otherwise it installs. In user mode both paths go through UacElevation, and
    /// a false result from Uninstall leaves the page as it was. Both paths end by re-reading status
    /// and version.
    /// </summary>
    private void btnUnistall_Click(object sender, EventArgs e)
    {
      try
      {
        if (isDriverInstalled)
        {
          if (MessageBox.Show(this,
                              Resources.strUninstallDriverWarning,
                              Resources.strUninstallDiskDriver,
                              MessageBoxButtons.YesNo,
                              MessageBoxIcon.Warning,
                              MessageBoxDefaultButton.Button2) == DialogResult.No)
          {
            return;
          }
          if (ButtonStyler.IsUserMode())
          {
            if (!UacElevation.Uninstall(this))
            {
              return;
            }
          }
          else
          {
            UninstallDriver();
          }
          
          
          isDriverInstalled = false;
          chkUseVirtualDisk.Enabled = false;
          lblLetter.Enabled = false;
          cbLetter.Enabled = false;
          lblDriverVersion.Text = Resources.strYouHaveToInstallDriver;
          btnUnistall.Text = Resources.strInstallDriverButton;
        }
        else
        {
          
          if (ButtonStyler.IsUserMode())
          {
            isDriverInstalled = UacElevation.Install(this);
          }
          else
          {
            isDriverInstalled = TryInstallDriver(FindForm());
          }
          
          if (isDriverInstalled)
          {
            chkUseVirtualDisk.Enabled = true;
            lblLetter.Enabled = true;
            // After a successful install the combo follows the checkbox again.
            cbLetter.Enabled = chkUseVirtualDisk.Checked;
            lblDriverVersion.Text = string.Format(Resources.strDriverVersion, m_driverVersion);
            btnUnistall.Text = Resources.strUninstallDriverButton;
          }
        }
        driverStatus = DriverManager.GetInstalledDriverInfo(Product.Resources.strProductName, out m_driverVersion);
        FillDriverStatus(driverStatus);
      }
      catch(Exception ex)
      {
        Log.ErrorWithException("Error while installing/uninstalling driver", ex);
        ConsoleActions.ShowErrorMessageFor(this, ex.Message);
      }
    }

    private void m_driverStatusWorker_DoWork(object sender, DoWorkEventArgs e)
    {
     
    }

    /// <summary>
    /// IA64 and Amd64 get the x64 driver package; every other architecture gets the x86 one.
    /// </summary>
    private void lnkError_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      switch (ProcessorInfo.GetArchitecture())
      {
        case ProcessorArchitecture.IA64:
        case ProcessorArchitecture.Amd64:
          ExternalLauncher.OpenURL(Resources.strDriverPackageX64);
          break;
        default:
          ExternalLauncher.OpenURL(Resources.strDriverPackageX86);
          break;
      }
      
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
    /// Designer layout: creates the controls, applies resource-based properties, wires the
    /// checkbox, button, link and worker events, and moves each control to child index 0 in turn,
    /// so the last one moved ends up in front.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(VirtualDiskOptions));
      this.chkUseVirtualDisk = new CheckBox();
      this.lblLetter = new Label();
      this.cbLetter = new ComboBox();
      this.lblDriverVersion = new Label();
      this.btnUnistall = new Button();
      this.pbStatus = new PictureBox();
      this.lblStatus = new Label();
      m_driverStatusWorker = new BackgroundWorker();
      lnkError = new LinkLabel();
      ((ISupportInitialize)(this.pictureBox)).BeginInit();
      ((ISupportInitialize)(this.pbStatus)).BeginInit();
      this.SuspendLayout();
      this.pictureBox.Image = global::TorbeRo.Backup.Console.Properties.Resources.disk_32;
      resources.ApplyResources(this.pictureBox, "pictureBox");
      resources.ApplyResources(this.lblDescription, "lblDescription");
      resources.ApplyResources(this.chkUseVirtualDisk, "chkUseVirtualDisk");
      this.chkUseVirtualDisk.Name = "chkUseVirtualDisk";
      this.chkUseVirtualDisk.UseVisualStyleBackColor = true;
      this.chkUseVirtualDisk.CheckedChanged += new System.EventHandler(this.chkUseVirtualDisk_CheckedChanged);
      resources.ApplyResources(this.lblLetter, "lblLetter");
      this.lblLetter.Name = "lblLetter";
      this.cbLetter.DropDownStyle = ComboBoxStyle.DropDownList;
      resources.ApplyResources(this.cbLetter, "cbLetter");
      this.cbLetter.FormattingEnabled = true;
      this.cbLetter.Name = "cbLetter";
      resources.ApplyResources(this.lblDriverVersion, "lblDriverVersion");
      this.lblDriverVersion.Name = "lblDriverVersion";
      resources.ApplyResources(this.btnUnistall, "btnUnistall");
      this.btnUnistall.Name = "btnUnistall";
      this.btnUnistall.UseVisualStyleBackColor = true;
      this.btnUnistall.Click += new System.EventHandler(this.btnUnistall_Click);
      this.pbStatus.Image = global::TorbeRo.Backup.Console.Properties.Resources.warn;
      resources.ApplyResources(this.pbStatus, "pbStatus");
      this.pbStatus.Name = "pbStatus";
      this.pbStatus.TabStop = false;
      resources.ApplyResources(this.lblStatus, "lblStatus");
      this.lblStatus.Name = "lblStatus";
      m_driverStatusWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.m_driverStatusWorker_DoWork);
      resources.ApplyResources(lnkError, "lnkError");
      lnkError.Name = "lnkError";
      lnkError.TabStop = true;
      lnkError.UseCompatibleTextRendering = true;
      lnkError.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkError_LinkClicked);
      this.AutoScaleMode = AutoScaleMode.Inherit;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.lnkError);
      this.Controls.Add(this.lblStatus);
      this.Controls.Add(this.pbStatus);
      this.Controls.Add(this.btnUnistall);
      this.Controls.Add(this.lblDriverVersion);
      this.Controls.Add(this.chkUseVirtualDisk);
      this.Controls.Add(this.lblLetter);
      this.Controls.Add(this.cbLetter);
      this.Name = "VirtualDiskOptions";
      this.Controls.SetChildIndex(this.cbLetter, 0);
      this.Controls.SetChildIndex(this.lblLetter, 0);
      this.Controls.SetChildIndex(this.chkUseVirtualDisk, 0);
      this.Controls.SetChildIndex(this.pictureBox, 0);
      this.Controls.SetChildIndex(this.line, 0);
      this.Controls.SetChildIndex(this.lblDescription, 0);
      this.Controls.SetChildIndex(this.lblDriverVersion, 0);
      this.Controls.SetChildIndex(this.btnUnistall, 0);
      this.Controls.SetChildIndex(this.pbStatus, 0);
      this.Controls.SetChildIndex(this.lblStatus, 0);
      this.Controls.SetChildIndex(this.lnkError, 0);
      ((ISupportInitialize)(this.pictureBox)).EndInit();
      ((ISupportInitialize)(this.pbStatus)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
