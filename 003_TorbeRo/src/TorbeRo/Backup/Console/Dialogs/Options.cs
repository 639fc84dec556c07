/*
 * Builds the settings dialog on the tab control inherited from BaseTabForm, with one options
 * control on each tab page. The constructor drops the notification page unless
 * FeatureFlags.IsSSE() is true. ShowOnlyTab removes every page but one, while OpenOnDiskCache only
 * selects the repository page. Product-key handling is forwarded to the general control.
 */
namespace TorbeRo.Backup.Console.Dialogs
{

  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;


  /// <summary>
  /// Configuration settings form
  /// </summary>
  public class Options : BaseTabForm
  {
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.TabPage tabProxy;
    private TorbeRo.Backup.Console.Controls.Options.ProxyOptions proxyOptions;
    private TorbeRo.Backup.Console.Controls.Options.GeneralOptions generalOptions;
    private System.Windows.Forms.TabPage tabPurge;
    private TorbeRo.Backup.Console.Controls.Options.PurgingOptions purgingOptions;
    private System.Windows.Forms.TabPage tabLogging;
    private TorbeRo.Backup.Console.Controls.Options.DiagnosticOptions diagnosticOptions;
    private System.Windows.Forms.TabPage tabConnection;
    private TorbeRo.Backup.Console.Controls.Options.ConnectionOptions connectionOptions;
    private System.Windows.Forms.TabPage tabAdvanced;
    private TorbeRo.Backup.Console.Controls.Options.AdvancedOptions advancedOptions;
    private System.Windows.Forms.TabPage tabNotification;
    private TorbeRo.Backup.Console.Controls.Options.NotificationOptions notificationOptions;
    private System.Windows.Forms.TabPage tabBandwidth;
    private TorbeRo.Backup.Console.Controls.Options.BandwidthOptions bandwidthOptions;
    private System.Windows.Forms.TabPage tabRepository;
    private TorbeRo.Backup.Console.Controls.Options.RepositoryOptions repositoryOptions;
    public bool ShowLinkToLog { set { diagnosticOptions.ShowLinkToLog = value; } }

    public void InitTabPageControls() { generalOptions.ShowProductKeyTab(); }

    /// <summary>
    /// Only the general page's product key is validated here; no other page is visited.
    /// </summary>
    public void SaveChangedPages() { generalOptions.ValidateProductKey(); }

    #region ctor

    /// <summary>
    /// Init class
    /// </summary>
    public Options()
    {
      InitializeComponent();

      // Only the page is removed from the tab control; the field and its control remain.
      if (!FeatureFlags.IsSSE())
      {
        tabControl.TabPages.Remove(tabNotification);
      }
    }


    #endregion

    #region public methods

    /// <summary>
    /// Shows certain tab page
    /// </summary>
    /// <param name="tab">Tab page</param>
    public void ShowOnlyTab(TabKind tab)
    {
      // Stays null when tab matches no case. ProxySettings shares Proxy's value, so it takes the
      // Proxy case.
      TabPage page = null;
      switch (tab)
      {

        case TabKind.General:
          page = tabGeneral;
          break;
        case TabKind.Proxy:
          page = tabProxy;
          break;
        case TabKind.Notification:
          page = tabNotification;
          break;
        case TabKind.Purge:
          page = tabPurge;
          break;
        case TabKind.Logging:
          page = tabLogging;
          break;
        case TabKind.Advanced:
          page = tabAdvanced;
          break;
      }

      // Walks backwards because RemoveAt shifts later pages down, so a forward loop would skip the
      // page after each removal. If page is null or no longer in the collection, every page is
      // removed.
      for (int i = tabControl.TabPages.Count - 1; i >= 0; i--)
      {
        if (tabControl.TabPages[i] != page)
        {
          tabControl.TabPages.RemoveAt(i);
        }
      }
    }

    /// <summary>
    /// Opens on the repository tab, the settings of the local copy of the storage's listing
    /// (the home-server tab's "Options" link); the other tabs stay.
    /// </summary>
    public void OpenOnDiskCache()
    {
      // Only changes the selection; pages removed by ShowOnlyTab are not restored.
      tabControl.SelectedTab = tabRepository;
    }
    #endregion


    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Each SetChildIndex(…, 0) call moves a page to the front, from tabAdvanced up to tabGeneral,
    /// so tabGeneral ends at index 0.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options));
      this.tabProxy = new System.Windows.Forms.TabPage();
      this.proxyOptions = new TorbeRo.Backup.Console.Controls.Options.ProxyOptions();
      this.generalOptions = new TorbeRo.Backup.Console.Controls.Options.GeneralOptions();
      this.tabPurge = new System.Windows.Forms.TabPage();
      this.purgingOptions = new TorbeRo.Backup.Console.Controls.Options.PurgingOptions();
      this.tabLogging = new System.Windows.Forms.TabPage();
      this.diagnosticOptions = new TorbeRo.Backup.Console.Controls.Options.DiagnosticOptions();
      this.tabConnection = new System.Windows.Forms.TabPage();
      this.connectionOptions = new TorbeRo.Backup.Console.Controls.Options.ConnectionOptions();
      this.tabAdvanced = new System.Windows.Forms.TabPage();
      this.advancedOptions = new TorbeRo.Backup.Console.Controls.Options.AdvancedOptions();
      this.tabNotification = new System.Windows.Forms.TabPage();
      this.notificationOptions = new TorbeRo.Backup.Console.Controls.Options.NotificationOptions();
      this.tabBandwidth = new System.Windows.Forms.TabPage();
      this.bandwidthOptions = new TorbeRo.Backup.Console.Controls.Options.BandwidthOptions();
      this.tabRepository = new System.Windows.Forms.TabPage();
      this.repositoryOptions = new TorbeRo.Backup.Console.Controls.Options.RepositoryOptions();
      this.tabControl.SuspendLayout();
      this.tabGeneral.SuspendLayout();
      this.ButtonsPanel.SuspendLayout();
      this.tabProxy.SuspendLayout();
      this.tabPurge.SuspendLayout();
      this.tabLogging.SuspendLayout();
      this.tabConnection.SuspendLayout();
      this.tabAdvanced.SuspendLayout();
      this.tabNotification.SuspendLayout();
      this.tabBandwidth.SuspendLayout();
      this.tabRepository.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl
      // 
      this.tabControl.Controls.Add(this.tabConnection);
      this.tabControl.Controls.Add(this.tabBandwidth);
      this.tabControl.Controls.Add(this.tabProxy);
      this.tabControl.Controls.Add(this.tabNotification);
      this.tabControl.Controls.Add(this.tabPurge);
      this.tabControl.Controls.Add(this.tabLogging);
      this.tabControl.Controls.Add(this.tabRepository);
      this.tabControl.Controls.Add(this.tabAdvanced);
      this.tabControl.Multiline = true;
      resources.ApplyResources(this.tabControl, "tabControl");
      this.tabControl.Controls.SetChildIndex(this.tabAdvanced, 0);
      this.tabControl.Controls.SetChildIndex(this.tabRepository, 0);
      this.tabControl.Controls.SetChildIndex(this.tabLogging, 0);
      this.tabControl.Controls.SetChildIndex(this.tabPurge, 0);
      this.tabControl.Controls.SetChildIndex(this.tabNotification, 0);
      this.tabControl.Controls.SetChildIndex(this.tabProxy, 0);
      this.tabControl.Controls.SetChildIndex(this.tabBandwidth, 0);
      this.tabControl.Controls.SetChildIndex(this.tabConnection, 0);
      this.tabControl.Controls.SetChildIndex(this.tabGeneral, 0);
      // 
      // tabGeneral
      // 
      this.tabGeneral.Controls.Add(this.generalOptions);
      resources.ApplyResources(this.tabGeneral, "tabGeneral");
      // 
      // btnApply
      // 
      resources.ApplyResources(this.btnApply, "btnApply");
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
      // tabProxy
      // 
      this.tabProxy.Controls.Add(this.proxyOptions);
      resources.ApplyResources(this.tabProxy, "tabProxy");
      this.tabProxy.Name = "tabProxy";
      this.tabProxy.UseVisualStyleBackColor = true;
      // 
      // proxyOptions
      // 
      this.proxyOptions.CustomTabControl = null;
      resources.ApplyResources(this.proxyOptions, "proxyOptions");
      this.proxyOptions.IsChanged = true;
      this.proxyOptions.IsInit = true;
      this.proxyOptions.Name = "proxyOptions";
      this.proxyOptions.TabPage = null;
      // 
      // generalOptions
      // 
      this.generalOptions.CustomTabControl = null;
      resources.ApplyResources(this.generalOptions, "generalOptions");
      this.generalOptions.IsChanged = true;
      this.generalOptions.IsInit = true;
      this.generalOptions.Name = "generalOptions";
      this.generalOptions.TabPage = null;
      // 
      // tabPurge
      // 
      this.tabPurge.Controls.Add(this.purgingOptions);
      resources.ApplyResources(this.tabPurge, "tabPurge");
      this.tabPurge.Name = "tabPurge";
      this.tabPurge.UseVisualStyleBackColor = true;
      // 
      // purgingOptions
      // 
      this.purgingOptions.CustomTabControl = null;
      resources.ApplyResources(this.purgingOptions, "purgingOptions");
      this.purgingOptions.IsChanged = true;
      this.purgingOptions.IsInit = true;
      this.purgingOptions.Name = "purgingOptions";
      this.purgingOptions.TabPage = null;
      // 
      // tabLogging
      // 
      this.tabLogging.Controls.Add(this.diagnosticOptions);
      resources.ApplyResources(this.tabLogging, "tabLogging");
      this.tabLogging.Name = "tabLogging";
      this.tabLogging.UseVisualStyleBackColor = true;
      // 
      // diagnosticOptions
      // 
      this.diagnosticOptions.CustomTabControl = null;
      resources.ApplyResources(this.diagnosticOptions, "diagnosticOptions");
      this.diagnosticOptions.IsChanged = true;
      this.diagnosticOptions.IsInit = true;
      this.diagnosticOptions.Name = "diagnosticOptions";
      this.diagnosticOptions.TabPage = null;
      // 
      // tabConnection
      // 
      this.tabConnection.Controls.Add(this.connectionOptions);
      resources.ApplyResources(this.tabConnection, "tabConnection");
      this.tabConnection.Name = "tabConnection";
      this.tabConnection.UseVisualStyleBackColor = true;
      // 
      // connectionOptions
      // 
      this.connectionOptions.CustomTabControl = null;
      resources.ApplyResources(this.connectionOptions, "connectionOptions");
      this.connectionOptions.IsChanged = true;
      this.connectionOptions.IsInit = true;
      this.connectionOptions.Name = "connectionOptions";
      this.connectionOptions.TabPage = null;
      // 
      // tabAdvanced
      // 
      this.tabAdvanced.Controls.Add(this.advancedOptions);
      resources.ApplyResources(this.tabAdvanced, "tabAdvanced");
      this.tabAdvanced.Name = "tabAdvanced";
      this.tabAdvanced.UseVisualStyleBackColor = true;
      // 
      // advancedOptions
      // 
      this.advancedOptions.CustomTabControl = null;
      resources.ApplyResources(this.advancedOptions, "advancedOptions");
      this.advancedOptions.IsChanged = true;
      this.advancedOptions.IsInit = true;
      this.advancedOptions.Name = "advancedOptions";
      this.advancedOptions.TabPage = null;
      // 
      // tabNotification
      // 
      this.tabNotification.Controls.Add(this.notificationOptions);
      resources.ApplyResources(this.tabNotification, "tabNotification");
      this.tabNotification.Name = "tabNotification";
      this.tabNotification.UseVisualStyleBackColor = true;
      // 
      // notificationOptions
      // 
      this.notificationOptions.CustomTabControl = null;
      resources.ApplyResources(this.notificationOptions, "notificationOptions");
      this.notificationOptions.IsChanged = true;
      this.notificationOptions.IsInit = true;
      this.notificationOptions.Name = "notificationOptions";
      this.notificationOptions.TabPage = null;
      // 
      // tabBandwidth
      // 
      this.tabBandwidth.Controls.Add(this.bandwidthOptions);
      resources.ApplyResources(this.tabBandwidth, "tabBandwidth");
      this.tabBandwidth.Name = "tabBandwidth";
      this.tabBandwidth.UseVisualStyleBackColor = true;
      // 
      // bandwidthOptions
      // 
      this.bandwidthOptions.CustomTabControl = null;
      resources.ApplyResources(this.bandwidthOptions, "bandwidthOptions");
      this.bandwidthOptions.IsChanged = true;
      this.bandwidthOptions.IsInit = true;
      this.bandwidthOptions.Name = "bandwidthOptions";
      this.bandwidthOptions.TabPage = null;
      // 
      // tabRepository
      // 
      this.tabRepository.Controls.Add(this.repositoryOptions);
      resources.ApplyResources(this.tabRepository, "tabRepository");
      this.tabRepository.Name = "tabRepository";
      this.tabRepository.UseVisualStyleBackColor = true;
      // 
      // repositoryOptions
      // 
      this.repositoryOptions.CustomTabControl = null;
      resources.ApplyResources(this.repositoryOptions, "repositoryOptions");
      this.repositoryOptions.IsChanged = true;
      this.repositoryOptions.IsInit = true;
      this.repositoryOptions.Name = "repositoryOptions";
      this.repositoryOptions.TabPage = null;
      // 
      // Options
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "Options";
      this.tabControl.ResumeLayout(false);
      this.tabGeneral.ResumeLayout(false);
      this.ButtonsPanel.ResumeLayout(false);
      this.tabProxy.ResumeLayout(false);
      this.tabPurge.ResumeLayout(false);
      this.tabLogging.ResumeLayout(false);
      this.tabConnection.ResumeLayout(false);
      this.tabAdvanced.ResumeLayout(false);
      this.tabNotification.ResumeLayout(false);
      this.tabBandwidth.ResumeLayout(false);
      this.tabRepository.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Connection, Bandwidth and Repository pages have no member, so ShowOnlyTab cannot choose
    /// them.
    /// </summary>
    public enum TabKind
    {
      General = 0,
      Proxy = 1,
      Notification = 2,
      Purge = 3,
      Logging = 4,
      Advanced = 5,
      ProxySettings = Proxy,
    }
  }
}
