/*
 * Builds the overview page, which shows one panel per backup plan, a space-usage tile per account,
 * the current engine transfer settings and the state of the background service. The constructor
 * subscribes to engine settings, account, plan and sync-state events, and each handler re-enters
 * itself through Invoke so controls are only touched on the UI thread. Plan retention figures come
 * from a BackgroundWorker that handles one connection's plans per pass and records each presenter
 * it has finished in deletedInUpdatedList. Run, Load and plan add or modify events clear entries
 * from that list where needed and call StartRefresh, so only the cleared presenters are
 * recomputed.
 */
using TorbeRo;
using TorbeRo.Backup.Console;
using TorbeRo.Backup.Console.Controls.Overview;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.Exchange;
using TorbeRo.Backup.Engine.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls.Pages
{
  using PlanActionEventArgs = PlanEventArgs;
  public class OverviewPage : UserControl, IRunnable
  {
    /// <summary>
    /// Runs RefreshWorker_DoWork; StartRefresh only starts it while it is idle.
    /// </summary>
    private readonly BackgroundWorker m_bworker;
    private IContainer components;
    private Panel leftPanel;
    private Label vLine;
    private Panel topLeftPanel;
    private Label lblWhatsNewDescription;
    private Label line2;
    private Label lblWelcome;
    private LinkLabel lnkBackupPlan;
    private LinkLabel lnkRestore;
    private PictureBox pictureBox2;
    private Label lblWhatsNew;
    private LinkLabel lnkOnline;
    private BaseOverview totalOverview;
    private Label bottomLine1;
    private BaseOverview networkSettings;
    private BaseOverview backupPlans;
    private Label bottomLine2;
    private FlowLayoutPanel flowLayoutPanelAccounts;
    private SpaceUsed spaceUsed1;
    private SpaceUsed spaceUsed2;
    private Label lblProcessPriority;
    private Label lblProcessPriorityName;
    private Label lblThreadCount;
    private Label lblThreadCountName;
    private Label lblRetryAttempts;
    private Label lblRetryAttemptsName;
    private Label lblBandwidth;
    private Label lblBandwidthName;
    private Panel plansPanel;
    private ContextMenuStrip contextStartService;
    private ToolStripMenuItem menuStartService;
    private PictureBox pbServiceIcon;
    private ToolTip toolTip;
    private ToolStripMenuItem changeServiceAccountToolStripMenuItem;
    private Panel picturePanel;
    private PictureBox pictureBoxLeft;
    private PictureBox pictureBoxRight;
    private LinkLabel lnkHelp;
    private ToolStripMenuItem stopServiceToolStripMenuItem;
    private LinkLabel lnkArchiveToGlacier;
    private LinkLabel lnkBackupMSSQLServer;
    private LinkLabel lnkBackupMSExchange;
    private LinkLabel lnkLocalBackup;
    /// <summary>
    /// Created once on first use and reused by every later refresh pass, since UpdatePlanProgress
    /// is static.
    /// </summary>
    private static Action<ConsoleActions.RetentionEstimate> updateProgressCallback;
    /// <summary>
    /// Presenters that the refresh loop has already handled, either by computing an estimate or by
    /// resetting their recurrence. Removing a presenter from here makes the next refresh recompute
    /// it. The worker thread and the UI-thread handlers both read and change this list.
    /// </summary>
    private readonly List<OverviewPlanPresenter> deletedInUpdatedList;

    public OverviewPage()
    {
      deletedInUpdatedList = new List<OverviewPlanPresenter>();
      // Must run before any designer-created control is touched below; the statements that follow
      // override the visibility and text set there.
      this.InitializeComponent();
      lnkLocalBackup.Visible = true;
      // The Glacier link is shown only when Glacier is available and the build is neither B2-only
      // nor GCS-only.
      this.lnkArchiveToGlacier.Visible = FeatureFlags.IsGlacierAvailable() && !FeatureFlags.IsOnlyB2() && !FeatureFlags.IsOnlyGcs();
      this.lnkBackupMSSQLServer.Visible = FeatureFlags.IsDatabaseBackupAvailable();
      this.lnkBackupMSExchange.Visible = FeatureFlags.IsExchangeAvailable();
      // The label's resource text is used as a format string, and its placeholder receives the
      // product name after the token substitution.
      lblWelcome.Text = string.Format(lblWelcome.Text, EngineSettings.ProductName.Replace(Localization.ResourceKeys.ProductNameToken(), Localization.ResourceKeys.ProductNameReplacement()));
      flowLayoutPanelAccounts.BringToFront();
      plansPanel.BringToFront();
      EngineSettings.SettingsChanged += new EventHandler(UpdateSettings);
      // Fills the settings labels once now; later updates arrive through SettingsChanged.
      UpdateSettings((object) null, EventArgs.Empty);
      ConsoleActions.BackupPlanFactory().PlanAction += new EventHandler<PlanActionEventArgs>(this.OnPlanAction);
      ConsoleActions.AddSyncStateChanged(new EventHandler<StatusEventArgs<Guid>>(OnExecutionStateChanged));
      // Clearing also drops the two designer placeholder tiles, spaceUsed1 and spaceUsed2, so only
      // real accounts are listed.
      this.flowLayoutPanelAccounts.Controls.Clear();
      if (EngineSettings.Instance.Accounts.Count > 0)
      {
        foreach (BaseConnection account in EngineSettings.Instance.Accounts)
          AddAccount(account);
      }
      EngineSettings.AccountAdded += new EventHandler(SpaceUsed_AccountAdded);
      EngineSettings.AccountRemoved += new EventHandler(this.SpaceUsed_AccountRemoved);
      EngineSettings.AccountChanged += new EventHandler(this.SpaceUsed_AccountChanged);
      m_bworker = new BackgroundWorker();
      m_bworker.DoWork += new DoWorkEventHandler(this.RefreshWorker_DoWork);
      ConsoleActions.AddSyncStateChanged(new EventHandler(OverviewPage_ServiceStatusChanged));
      // Sets the service icon and menu state once before any status event arrives.
      OverviewPage_ServiceStatusChanged((object) null, EventArgs.Empty);
      ButtonStyler.SetWhiteBringPanel(this.menuStartService);
      ButtonStyler.SetWhiteBringPanel(this.changeServiceAccountToolStripMenuItem);
      ButtonStyler.SetWhiteBringPanel(this.stopServiceToolStripMenuItem);
      // In these restricted builds the help and web-access links are hidden.
      if (TorbeRo.Backup.Product.Resources.OnlyS3AndAzure || FeatureFlags.IsOnlyB2() || FeatureFlags.IsOnlyGcs())
      {
        this.lnkHelp.Visible = false;
        this.lnkOnline.Visible = false;
      }
      this.lblWhatsNew.Visible = WhatsNewHelper.IsWhatsNewAvailable();
      this.lblWhatsNewDescription.Visible = WhatsNewHelper.IsWhatsNewAvailable();
      this.pictureBox2.Visible = WhatsNewHelper.IsWhatsNewAvailable();
      this.lblWhatsNewDescription.Text = WhatsNewHelper.GetWhatsNewDescription();
      this.pictureBox2.Image = WhatsNewHelper.GetWhatsNewImage();
    }

    /// <summary>
    /// Event which is risen, when user need online help.
    /// </summary>
    private event EventHandler OnlineHelpLinkClicked;

    public void AddOnlineHelpLinkClicked(EventHandler handler) => OnlineHelpLinkClicked += handler;

    public void RemoveOnlineHelpLinkClicked(EventHandler handler) => OnlineHelpLinkClicked -= handler;

    /// <summary>
    /// The event value is a connection ID. Every already-handled presenter whose actual connection
    /// has that ID is cleared so its estimate is recomputed, and a refresh starts only if at least
    /// one was cleared.
    /// </summary>
    private void OnExecutionStateChanged(object sender, StatusEventArgs<Guid> statusEventArgs)
    {
      var result = false;
      foreach (OverviewPlanPresenter planPresenter in ConsoleActions.BackupPlanFactory().GetPlans())
      {
        // GetActualConnection is called twice and is checked for null first, so plans with no
        // connection are skipped.
        if (planPresenter.Plan.GetActualConnection() != null && planPresenter.Plan.GetActualConnection().ID == statusEventArgs.GetValue() && deletedInUpdatedList.Contains(planPresenter))
        {
          deletedInUpdatedList.Remove(planPresenter);
          result = true;
        }
      }
      if (!result)
        return;
      StartRefresh();
    }

    /// <summary>
    /// A call while the worker is busy is dropped. The running loop re-reads the plan list on each
    /// pass, so presenters cleared before its final pass are still picked up.
    /// </summary>
    private void StartRefresh()
    {
      if (m_bworker.IsBusy)
        return;
      m_bworker.RunWorkerAsync();
    }

    /// <summary>
    /// Each pass collects unhandled presenters. Plans without DeleteCloudVersionIfDeletedLocally,
    /// and presenters whose Plan is not a Plan, are marked handled with an empty recurrence.
    /// Flagged plans are batched only if they share the first flagged plan's ConnectionID. Example:
    /// A (flagged, connection X), B (flagged, connection Y), C (not flagged). Pass 1 resets C and
    /// estimates A. Pass 2 estimates B. Pass 3 finds nothing and ends.
    /// </summary>
    private void RefreshWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      StartupInitializer.Initialize();
      // Start time used for the elapsed-time log entry when the loop ends.
      var now = DateTime.Now;
      while (true)
      {
        var planPresenterList = new List<OverviewPlanPresenter>();
        var planConnectionId = Guid.Empty;
        foreach (OverviewPlanPresenter planPresenter in ConsoleActions.BackupPlanFactory().GetPlans())
        {
          if (!deletedInUpdatedList.Contains(planPresenter))
          {
            if (planPresenter.Plan is TorbeRo.Backup.Engine.Plan.Plan)
            {
              if (((TorbeRo.Backup.Engine.Plan.Plan) planPresenter.Plan).DeleteCloudVersionIfDeletedLocally)
              {
                // The first flagged plan found in this pass fixes the connection; plans on other
                // connections wait for a later pass.
                if (planConnectionId == Guid.Empty)
                  planConnectionId = planPresenter.Plan.ConnectionID;
                if (planConnectionId == planPresenter.Plan.ConnectionID)
                  planPresenterList.Add(planPresenter);
              }
              else
              {
                deletedInUpdatedList.Add(planPresenter);
                planPresenter.SetRecurrence(false, 0, TimeSpan.Zero);
              }
            }
            else
            {
              deletedInUpdatedList.Add(planPresenter);
              planPresenter.SetRecurrence(false, 0, TimeSpan.Zero);
            }
          }
        }
        if (planPresenterList.Count == 0)
        {
          Log.DebugFormat5("Actual plan list refresh completed in {0}", (object) DateTime.Now.Subtract(now));
          break;
        }
        // The batch is marked handled before estimating, so the next pass moves on to another
        // connection instead of repeating this one.
        deletedInUpdatedList.AddRange((IEnumerable<OverviewPlanPresenter>) planPresenterList);
        var estimateList = new List<ConsoleActions.RetentionEstimate>();
        foreach (OverviewPlanPresenter planPresenter in planPresenterList)
        {
          var estimateList2 = estimateList;
          var estimate = new ConsoleActions.RetentionEstimate((TorbeRo.Backup.Engine.Plan.Plan) planPresenter.Plan);
          // The tag lets UpdatePlanProgress find the presenter that receives this estimate's
          // result.
          estimate.SetTag(planPresenter);
          estimateList2.Add(estimate);
        }
        var guidFromPlan = planConnectionId;
        var refreshInfoList = estimateList;
        if (updateProgressCallback == null)
          updateProgressCallback = new Action<ConsoleActions.RetentionEstimate>(OverviewPage.UpdatePlanProgress);
        // Hands the connection ID, the batch of estimates and the write-back callback to the
        // engine.
        ConsoleActions.ForEachRetentionEstimate(guidFromPlan, refreshInfoList, updateProgressCallback);
      }
    }

    /// <summary>
    /// Replaces all plan panels. Controls are removed from the end, and plans are added from the
    /// last index down. With Dock Top, the last-added control docks topmost, so the factory's first
    /// plan appears at the top. Layout is suspended so the panel is arranged only once.
    /// </summary>
    private void RebuildPlansPanel()
    {
      SuspendLayout();
      for (var index = plansPanel.Controls.Count - 1; index >= 0; --index)
        plansPanel.Controls.RemoveAt(index);
      for (var index = ConsoleActions.BackupPlanFactory().Count - 1; index >= 0; --index)
      {
        PlanControlOverview planControl = ((OverviewPlanPresenter) ConsoleActions.BackupPlanFactory()[index]).GetPlanControl(true);
        planControl.Dock = DockStyle.Top;
        this.plansPanel.Controls.Add(planControl);
      }
      ResumeLayout(true);
    }

    /// <summary>
    /// Each account gets its own tile, bound to its connection.
    /// </summary>
    private void AddAccount(BaseConnection baseConnection)
    {
      this.flowLayoutPanelAccounts.Controls.Add(
                new SpaceUsed
                {
                    Connection = baseConnection
                }
            );
    }

    private void lnkBackupMSSQLServer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => ConsoleActions.OpenPlanDialog(typeof (TorbeRo.Backup.Engine.Plan.BackupDatabasePlan), new object[0]);

    private void lnkBackupMSExchange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => ConsoleActions.OpenPlanDialog(typeof (BackupExchangePlan), new object[0]);

    private void lnkBackupPlan_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => ConsoleActions.OpenPlanDialog(typeof (TorbeRo.Backup.Engine.Plan.Plan), new object[0]);

    private void lnkRestore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => ConsoleActions.RestoreLatest();

    private void lnkLocalBackup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => ConsoleActions.OpenPlanDialog(typeof (TorbeRo.Backup.Engine.Plan.Plan), new object[] { true });

    private void lnkArchiveToGlacier_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => ConsoleActions.ShowGlacierArchiveSettings();

    private void lnkHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // The event is null when no handler has been added through AddOnlineHelpLinkClicked.
      if (this.OnlineHelpLinkClicked == null)
        return;
      this.OnlineHelpLinkClicked((object) this, EventArgs.Empty);
    }

    private void lnkOnline_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => ConsoleActions.OpenOnlineWebAccess();

    /// <summary>
    /// The sender is the added connection; a null sender is ignored.
    /// </summary>
    private void SpaceUsed_AccountAdded(object sender, EventArgs e)
    {
      if (sender == null)
        return;
      if (InvokeRequired)
      {
        Invoke((Delegate) new EventHandler(this.SpaceUsed_AccountAdded), sender, e);
      }
      else
      {
        AddAccount((BaseConnection) sender);
      }
    }

    /// <summary>
    /// Removes the first tile whose connection ID matches the sender's. The loop breaks right after
    /// removing so the collection is not enumerated after it changes.
    /// </summary>
    private void SpaceUsed_AccountRemoved(object sender, EventArgs e)
    {
      if (sender == null)
        return;
      if (InvokeRequired)
      {
        Invoke((Delegate) new EventHandler(this.SpaceUsed_AccountRemoved), sender, e);
      }
      else
      {
        foreach (Control control in this.flowLayoutPanelAccounts.Controls)
        {
          if (control is SpaceUsed && ((SpaceUsed) control).Connection.ID.Equals(((BaseConnection) sender).ID))
          {
            this.flowLayoutPanelAccounts.Controls.Remove(control);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Rebinds the first tile with a matching connection ID to the updated connection object.
    /// </summary>
    private void SpaceUsed_AccountChanged(object sender, EventArgs e)
    {
      if (sender == null)
        return;
      if (InvokeRequired)
      {
        Invoke((Delegate) new EventHandler(this.SpaceUsed_AccountChanged), sender, e);
      }
      else
      {
        foreach (Control control in this.flowLayoutPanelAccounts.Controls)
        {
          if (control is SpaceUsed && ((SpaceUsed) control).Connection.ID.Equals(((BaseConnection) sender).ID))
          {
            ((SpaceUsed) control).Connection = (BaseConnection) sender;
            break;
          }
        }
      }
    }

    /// <summary>
    /// The sender must be an OverviewPlanPresenter. Add appends the plan's panel and refreshes, and
    /// the new presenter is not yet in the handled list. Remove drops the panel and the list entry.
    /// Modify clears the entry and refreshes so the changed plan is recomputed. Any other action is
    /// ignored.
    /// </summary>
    private void OnPlanAction(object sender, PlanActionEventArgs eventArgs)
    {
      if (InvokeRequired)
      {
        Invoke((Delegate) new EventHandler<PlanActionEventArgs>(this.OnPlanAction), sender, (object) eventArgs);
      }
      else
      {
        var planPresenter = (OverviewPlanPresenter) sender;
        if (eventArgs.GetAction() == EnumPlanAction.Add)
        {
          var planControlOverview = planPresenter.GetPlanControl(false);
          planControlOverview.Dock = DockStyle.Top;
          this.plansPanel.Controls.Add((Control) planControlOverview);
          StartRefresh();
        }
        else if (eventArgs.GetAction() == EnumPlanAction.Remove)
        {
          var control = (Control) planPresenter.GetPlanControl(false);
          this.plansPanel.Controls.Remove(control);
          // When the presenter was never handled there is nothing more to remove.
          if (!deletedInUpdatedList.Contains(planPresenter))
            return;
          deletedInUpdatedList.Remove(planPresenter);
        }
        else
        {
          if (eventArgs.GetAction() != EnumPlanAction.Modify)
            return;
          if (deletedInUpdatedList.Contains(planPresenter))
            deletedInUpdatedList.Remove(planPresenter);
          StartRefresh();
        }
      }
    }

    private void UpdateSettings(object sender, EventArgs e)
    {
      if (InvokeRequired)
      {
        Invoke((Delegate) new EventHandler(UpdateSettings), sender, e);
      }
      else
      {
        // Bandwidth shows the limit through the KB/s format only when limiting is enabled.
        if (EngineSettings.Instance.Bandwidth.BandwidthLimitEnabled)
          lblBandwidth.Text = string.Format(Resources.strKByteSec, (object) EngineSettings.Instance.Bandwidth.BandwidthLimit);
        else
          lblBandwidth.Text = Resources.strUnlimited;
        lblRetryAttempts.Text = EngineSettings.Instance.RetryAttempts.ToString();
        // Example: 3 attempts gives "3" followed by the interval text, 1 gives "1" followed by the
        // single-attempt text, and 0 gives just "0".
        if (EngineSettings.Instance.RetryAttempts > 1)
          lblRetryAttempts.Text += string.Format(Resources.strTimeBetweenAttemps, EngineSettings.Instance.RetryInterval);
        else if (EngineSettings.Instance.RetryAttempts == 1)
          lblRetryAttempts.Text += Resources.strAttemp;
        lblThreadCount.Text = EngineSettings.Instance.RealSimultaneousTransfers.ToString();
        lblProcessPriority.Text = SizeFormatter.ToLocalizedString(EngineSettings.Instance.Priority);
      }
    }

    /// <summary>
    /// Forgets every handled presenter and blanks every plan's recurrence, so the refresh
    /// recomputes all plans.
    /// </summary>
    public void Run()
    {
      deletedInUpdatedList.Clear();
      foreach (OverviewPlanPresenter planPresenter in ConsoleActions.BackupPlanFactory().GetPlans())
        planPresenter.SetRecurrence(false, 0, TimeSpan.Zero);
      StartRefresh();
    }

    /// <summary>
    /// The panels are built on Load rather than in the constructor, and then the first refresh
    /// starts.
    /// </summary>
    private void OverviewPage_Load(object sender, EventArgs e)
    {
      RebuildPlansPanel();
      StartRefresh();
    }

    private void changeServiceAccountToolStripMenuItem_Click(object sender, EventArgs e) => ConsoleActions.ShowProgressInBackground();

    /// <summary>
    /// A running sync shows the started icon, enables only Stop and turns the tooltip off.
    /// Otherwise the stopped icon is shown, only Start is enabled and the tooltip is turned on.
    /// </summary>
    private void OverviewPage_ServiceStatusChanged(object sender, EventArgs e)
    {
      if (InvokeRequired)
      {
        Invoke((Delegate) new EventHandler(OverviewPage_ServiceStatusChanged), sender, e);
      }
      else
      {
        if (ConsoleActions.IsSyncRunning())
        {
          pbServiceIcon.Image = (Image) Resources.BackupServiceStarted;
          menuStartService.Enabled = false;
          stopServiceToolStripMenuItem.Enabled = true;
          toolTip.Active = false;
        }
        else
        {
          pbServiceIcon.Image = (Image) Resources.BackupServiceStopped;
          menuStartService.Enabled = true;
          stopServiceToolStripMenuItem.Enabled = false;
          toolTip.Active = true;
        }
      }
    }

    /// <summary>
    /// Only a right click opens the menu. The status is re-read first so the menu items match the
    /// current state.
    /// </summary>
    private void pbServiceIcon_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Right)
        return;
      OverviewPage_ServiceStatusChanged(this, EventArgs.Empty);
      // The menu is positioned at the cursor, converted to this control's coordinates.
      this.contextStartService.Show((Control) this, this.PointToClient(Cursor.Position));
    }

    private void menuStartService_Click(object sender, EventArgs e)
    {
      // The icon and menu update only when ConfigureServiceLogon returns true.
      if (!ConsoleActions.ConfigureServiceLogon(true))
        return;
      OverviewPage_ServiceStatusChanged(this, EventArgs.Empty);
    }

    private void stopServiceToolStripMenuItem_Click(object sender, EventArgs e) => ConsoleActions.HideProgressInBackground();

    /// <inheritdoc />
    protected override void Dispose(bool disposing)
    {
      // The components container owns the context menu and the tooltip created in
      // InitializeComponent.
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. Resource values from ComponentResourceManager set most sizes and text, and
    /// the event handlers are wired here.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      var componentResourceManager = new ComponentResourceManager(typeof (OverviewPage));
      this.leftPanel = new Panel();
      this.pictureBox2 = new PictureBox();
      this.lblWhatsNewDescription = new Label();
      this.lblWhatsNew = new Label();
      this.line2 = new Label();
      this.topLeftPanel = new Panel();
      this.lnkOnline = new LinkLabel();
      this.lnkHelp = new LinkLabel();
      this.lnkArchiveToGlacier = new LinkLabel();
      this.lnkLocalBackup = new LinkLabel();
      this.lnkRestore = new LinkLabel();
      this.lnkBackupPlan = new LinkLabel();
      this.lnkBackupMSExchange = new LinkLabel();
      this.lnkBackupMSSQLServer = new LinkLabel();
      this.picturePanel = new Panel();
      this.pbServiceIcon = new PictureBox();
      this.pictureBoxRight = new PictureBox();
      this.pictureBoxLeft = new PictureBox();
      this.lblWelcome = new Label();
      this.vLine = new Label();
      this.contextStartService = new ContextMenuStrip(this.components);
      this.menuStartService = new ToolStripMenuItem();
      this.changeServiceAccountToolStripMenuItem = new ToolStripMenuItem();
      this.stopServiceToolStripMenuItem = new ToolStripMenuItem();
      this.toolTip = new ToolTip(this.components);
      this.backupPlans = new BaseOverview();
      this.plansPanel = new Panel();
      this.bottomLine2 = new Label();
      this.networkSettings = new BaseOverview();
      this.lblProcessPriority = new Label();
      this.lblProcessPriorityName = new Label();
      this.lblThreadCount = new Label();
      this.lblThreadCountName = new Label();
      this.lblRetryAttempts = new Label();
      this.lblRetryAttemptsName = new Label();
      this.lblBandwidth = new Label();
      this.lblBandwidthName = new Label();
      this.totalOverview = new BaseOverview();
      this.flowLayoutPanelAccounts = new FlowLayoutPanel();
      this.spaceUsed1 = new SpaceUsed();
      this.spaceUsed2 = new SpaceUsed();
      this.bottomLine1 = new Label();
      this.leftPanel.SuspendLayout();
      ((ISupportInitialize) this.pictureBox2).BeginInit();
      this.topLeftPanel.SuspendLayout();
      this.picturePanel.SuspendLayout();
      ((ISupportInitialize) this.pbServiceIcon).BeginInit();
      ((ISupportInitialize) this.pictureBoxRight).BeginInit();
      ((ISupportInitialize) this.pictureBoxLeft).BeginInit();
      this.contextStartService.SuspendLayout();
      this.backupPlans.SuspendLayout();
      this.networkSettings.SuspendLayout();
      this.totalOverview.SuspendLayout();
      this.flowLayoutPanelAccounts.SuspendLayout();
      this.SuspendLayout();
      this.leftPanel.BackColor = Color.FromArgb(238, 238, 238);
      this.leftPanel.Controls.Add(this.pictureBox2);
      this.leftPanel.Controls.Add(this.lblWhatsNewDescription);
      this.leftPanel.Controls.Add(this.lblWhatsNew);
      this.leftPanel.Controls.Add(this.line2);
      this.leftPanel.Controls.Add(this.topLeftPanel);
      this.leftPanel.Controls.Add(this.vLine);
      componentResourceManager.ApplyResources(this.leftPanel, "leftPanel");
      this.leftPanel.Name = "leftPanel";
      componentResourceManager.ApplyResources(this.pictureBox2, "pictureBox2");
      this.pictureBox2.Image = (Image) Resources.WhatsNew_RealTimeBackup;
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.TabStop = false;
      componentResourceManager.ApplyResources(this.lblWhatsNewDescription, "lblWhatsNewDescription");
      this.lblWhatsNewDescription.Name = "lblWhatsNewDescription";
      componentResourceManager.ApplyResources(this.lblWhatsNew, "lblWhatsNew");
      this.lblWhatsNew.Name = "lblWhatsNew";
      this.line2.BackColor = Color.FromArgb(171, 171, 171);
      componentResourceManager.ApplyResources(this.line2, "line2");
      this.line2.Name = "line2";
      componentResourceManager.ApplyResources(this.topLeftPanel, "topLeftPanel");
      this.topLeftPanel.Controls.Add(this.lnkOnline);
      this.topLeftPanel.Controls.Add(this.lnkHelp);
      this.topLeftPanel.Controls.Add(this.lnkArchiveToGlacier);
      this.topLeftPanel.Controls.Add(this.lnkLocalBackup);
      this.topLeftPanel.Controls.Add(this.lnkRestore);
      this.topLeftPanel.Controls.Add(this.lnkBackupPlan);
      this.topLeftPanel.Controls.Add(this.lnkBackupMSExchange);
      this.topLeftPanel.Controls.Add(this.lnkBackupMSSQLServer);
      this.topLeftPanel.Controls.Add(this.picturePanel);
      this.topLeftPanel.Controls.Add(this.lblWelcome);
      this.topLeftPanel.Name = "topLeftPanel";
      componentResourceManager.ApplyResources(this.lnkOnline, "lnkOnline");
      this.lnkOnline.Image = (Image) Resources.web_access;
      this.lnkOnline.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lnkOnline.LinkColor = Color.FromArgb(1, 125, 196);
      this.lnkOnline.Name = "lnkOnline";
      this.lnkOnline.TabStop = true;
      this.lnkOnline.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkOnline_LinkClicked);
      componentResourceManager.ApplyResources(this.lnkHelp, "lnkHelp");
      this.lnkHelp.Image = (Image) Resources.help;
      this.lnkHelp.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lnkHelp.LinkColor = Color.FromArgb(1, 125, 196);
      this.lnkHelp.Name = "lnkHelp";
      this.lnkHelp.TabStop = true;
      this.lnkHelp.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkHelp_LinkClicked);
      componentResourceManager.ApplyResources(this.lnkArchiveToGlacier, "lnkArchiveToGlacier");
      this.lnkArchiveToGlacier.Image = (Image) Resources.glacier26;
      this.lnkArchiveToGlacier.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lnkArchiveToGlacier.LinkColor = Color.FromArgb(1, 125, 196);
      this.lnkArchiveToGlacier.Name = "lnkArchiveToGlacier";
      this.lnkArchiveToGlacier.TabStop = true;
      this.lnkArchiveToGlacier.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkArchiveToGlacier_LinkClicked);
      componentResourceManager.ApplyResources(this.lnkLocalBackup, "lnkLocalBackup");
      this.lnkLocalBackup.Image = (Image) Resources.disk_net_24;
      this.lnkLocalBackup.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lnkLocalBackup.LinkColor = Color.FromArgb(1, 125, 196);
      this.lnkLocalBackup.Name = "lnkLocalBackup";
      this.lnkLocalBackup.TabStop = true;
      this.lnkLocalBackup.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkLocalBackup_LinkClicked);
      componentResourceManager.ApplyResources(this.lnkRestore, "lnkRestore");
      this.lnkRestore.Image = (Image) Resources.arrow2;
      this.lnkRestore.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lnkRestore.LinkColor = Color.FromArgb(1, 125, 196);
      this.lnkRestore.Name = "lnkRestore";
      this.lnkRestore.TabStop = true;
      this.lnkRestore.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkRestore_LinkClicked);
      componentResourceManager.ApplyResources(this.lnkBackupPlan, "lnkBackupPlan");
      this.lnkBackupPlan.Image = (Image) Resources.arrow2;
      this.lnkBackupPlan.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lnkBackupPlan.LinkColor = Color.FromArgb(1, 125, 196);
      this.lnkBackupPlan.Name = "lnkBackupPlan";
      this.lnkBackupPlan.TabStop = true;
      this.lnkBackupPlan.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkBackupPlan_LinkClicked);
      componentResourceManager.ApplyResources(this.lnkBackupMSExchange, "lnkBackupMSExchange");
      this.lnkBackupMSExchange.Image = (Image) Resources.arrow2;
      this.lnkBackupMSExchange.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lnkBackupMSExchange.LinkColor = Color.FromArgb(1, 125, 196);
      this.lnkBackupMSExchange.Name = "lnkBackupMSExchange";
      this.lnkBackupMSExchange.TabStop = true;
      this.lnkBackupMSExchange.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkBackupMSExchange_LinkClicked);
      componentResourceManager.ApplyResources(this.lnkBackupMSSQLServer, "lnkBackupMSSQLServer");
      this.lnkBackupMSSQLServer.Image = (Image) Resources.arrow2;
      this.lnkBackupMSSQLServer.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lnkBackupMSSQLServer.LinkColor = Color.FromArgb(1, 125, 196);
      this.lnkBackupMSSQLServer.Name = "lnkBackupMSSQLServer";
      this.lnkBackupMSSQLServer.TabStop = true;
      this.lnkBackupMSSQLServer.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkBackupMSSQLServer_LinkClicked);
      this.picturePanel.Controls.Add(this.pbServiceIcon);
      this.picturePanel.Controls.Add(this.pictureBoxRight);
      this.picturePanel.Controls.Add(this.pictureBoxLeft);
      componentResourceManager.ApplyResources(this.picturePanel, "picturePanel");
      this.picturePanel.Name = "picturePanel";
      componentResourceManager.ApplyResources(this.pbServiceIcon, "pbServiceIcon");
      this.pbServiceIcon.Image = (Image) Resources.BackupServiceStarted;
      this.pbServiceIcon.Name = "pbServiceIcon";
      this.pbServiceIcon.TabStop = false;
      this.toolTip.SetToolTip((Control) this.pbServiceIcon, componentResourceManager.GetString("pbServiceIcon.ToolTip"));
      this.pbServiceIcon.MouseUp += new MouseEventHandler(this.pbServiceIcon_MouseUp);
      componentResourceManager.ApplyResources(this.pictureBoxRight, "pictureBoxRight");
      this.pictureBoxRight.Image = (Image) Resources.welcome2_rigth;
      this.pictureBoxRight.Name = "pictureBoxRight";
      this.pictureBoxRight.TabStop = false;
      componentResourceManager.ApplyResources(this.pictureBoxLeft, "pictureBoxLeft");
      this.pictureBoxLeft.Image = (Image) Resources.welcome2_left;
      this.pictureBoxLeft.Name = "pictureBoxLeft";
      this.pictureBoxLeft.TabStop = false;
      componentResourceManager.ApplyResources(this.lblWelcome, "lblWelcome");
      this.lblWelcome.Name = "lblWelcome";
      this.vLine.BackColor = Color.FromArgb(171, 171, 171);
      componentResourceManager.ApplyResources(this.vLine, "vLine");
      this.vLine.Name = "vLine";
      this.contextStartService.Items.AddRange(new ToolStripItem[3]
      {
        (ToolStripItem) this.menuStartService,
        (ToolStripItem) this.changeServiceAccountToolStripMenuItem,
        (ToolStripItem) this.stopServiceToolStripMenuItem
      });
      this.contextStartService.Name = "contextStartService";
      componentResourceManager.ApplyResources(this.contextStartService, "contextStartService");
      this.menuStartService.Name = "menuStartService";
      componentResourceManager.ApplyResources(this.menuStartService, "menuStartService");
      this.menuStartService.Click += new EventHandler(this.menuStartService_Click);
      this.changeServiceAccountToolStripMenuItem.Name = "changeServiceAccountToolStripMenuItem";
      componentResourceManager.ApplyResources(this.changeServiceAccountToolStripMenuItem, "changeServiceAccountToolStripMenuItem");
      this.changeServiceAccountToolStripMenuItem.Click += new EventHandler(this.changeServiceAccountToolStripMenuItem_Click);
      this.stopServiceToolStripMenuItem.Name = "stopServiceToolStripMenuItem";
      componentResourceManager.ApplyResources(this.stopServiceToolStripMenuItem, "stopServiceToolStripMenuItem");
      this.stopServiceToolStripMenuItem.Click += new EventHandler(this.stopServiceToolStripMenuItem_Click);
      this.toolTip.AutoPopDelay = 5000;
      this.toolTip.InitialDelay = 100;
      this.toolTip.ReshowDelay = 100;
      this.toolTip.ToolTipTitle = "Service Status";
      this.backupPlans.BackColor = Color.White;
      componentResourceManager.ApplyResources(this.backupPlans, "backupPlans");
      this.backupPlans.Controls.Add(this.plansPanel);
      this.backupPlans.Controls.Add(this.bottomLine2);
      this.backupPlans.Name = "backupPlans";
      componentResourceManager.ApplyResources(this.plansPanel, "plansPanel");
      this.plansPanel.Name = "plansPanel";
      this.bottomLine2.BackColor = Color.FromArgb(171, 171, 171);
      componentResourceManager.ApplyResources(this.bottomLine2, "bottomLine2");
      this.bottomLine2.Name = "bottomLine2";
      this.networkSettings.BackColor = Color.White;
      componentResourceManager.ApplyResources(this.networkSettings, "networkSettings");
      this.networkSettings.Controls.Add(this.lblProcessPriority);
      this.networkSettings.Controls.Add(this.lblProcessPriorityName);
      this.networkSettings.Controls.Add(this.lblThreadCount);
      this.networkSettings.Controls.Add(this.lblThreadCountName);
      this.networkSettings.Controls.Add(this.lblRetryAttempts);
      this.networkSettings.Controls.Add(this.lblRetryAttemptsName);
      this.networkSettings.Controls.Add(this.lblBandwidth);
      this.networkSettings.Controls.Add(this.lblBandwidthName);
      this.networkSettings.Name = "networkSettings";
      componentResourceManager.ApplyResources(this.lblProcessPriority, "lblProcessPriority");
      this.lblProcessPriority.Name = "lblProcessPriority";
      componentResourceManager.ApplyResources(this.lblProcessPriorityName, "lblProcessPriorityName");
      this.lblProcessPriorityName.Name = "lblProcessPriorityName";
      componentResourceManager.ApplyResources(this.lblThreadCount, "lblThreadCount");
      this.lblThreadCount.Name = "lblThreadCount";
      componentResourceManager.ApplyResources(this.lblThreadCountName, "lblThreadCountName");
      this.lblThreadCountName.Name = "lblThreadCountName";
      componentResourceManager.ApplyResources(this.lblRetryAttempts, "lblRetryAttempts");
      this.lblRetryAttempts.Name = "lblRetryAttempts";
      componentResourceManager.ApplyResources(this.lblRetryAttemptsName, "lblRetryAttemptsName");
      this.lblRetryAttemptsName.Name = "lblRetryAttemptsName";
      componentResourceManager.ApplyResources(this.lblBandwidth, "lblBandwidth");
      this.lblBandwidth.Name = "lblBandwidth";
      componentResourceManager.ApplyResources(this.lblBandwidthName, "lblBandwidthName");
      this.lblBandwidthName.Name = "lblBandwidthName";
      this.totalOverview.BackColor = Color.White;
      componentResourceManager.ApplyResources(this.totalOverview, "totalOverview");
      this.totalOverview.Controls.Add(this.flowLayoutPanelAccounts);
      this.totalOverview.Controls.Add(this.bottomLine1);
      this.totalOverview.Name = "totalOverview";
      componentResourceManager.ApplyResources(this.flowLayoutPanelAccounts, "flowLayoutPanelAccounts");
      this.flowLayoutPanelAccounts.Controls.Add(this.spaceUsed1);
      this.flowLayoutPanelAccounts.Controls.Add(this.spaceUsed2);
      this.flowLayoutPanelAccounts.Name = "flowLayoutPanelAccounts";
      componentResourceManager.ApplyResources(this.spaceUsed1, "spaceUsed1");
      this.spaceUsed1.BackColor = Color.Transparent;
      this.spaceUsed1.Connection = (BaseConnection) null;
      this.spaceUsed1.Name = "spaceUsed1";
      componentResourceManager.ApplyResources(this.spaceUsed2, "spaceUsed2");
      this.spaceUsed2.BackColor = Color.Transparent;
      this.spaceUsed2.Connection = (BaseConnection) null;
      this.spaceUsed2.Name = "spaceUsed2";
      this.bottomLine1.BackColor = Color.FromArgb(171, 171, 171);
      componentResourceManager.ApplyResources(this.bottomLine1, "bottomLine1");
      this.bottomLine1.Name = "bottomLine1";
      this.AutoScaleMode = AutoScaleMode.Inherit;
      this.BackColor = Color.White;
      this.Controls.Add(this.backupPlans);
      this.Controls.Add(this.networkSettings);
      this.Controls.Add(this.totalOverview);
      this.Controls.Add(this.leftPanel);
      componentResourceManager.ApplyResources(this, "$this");
      this.Name = nameof (OverviewPage);
      this.Load += new EventHandler(this.OverviewPage_Load);
      this.leftPanel.ResumeLayout(false);
      this.leftPanel.PerformLayout();
      ((ISupportInitialize) this.pictureBox2).EndInit();
      this.topLeftPanel.ResumeLayout(false);
      this.picturePanel.ResumeLayout(false);
      this.picturePanel.PerformLayout();
      ((ISupportInitialize) this.pbServiceIcon).EndInit();
      ((ISupportInitialize) this.pictureBoxRight).EndInit();
      ((ISupportInitialize) this.pictureBoxLeft).EndInit();
      this.contextStartService.ResumeLayout(false);
      this.backupPlans.ResumeLayout(false);
      this.networkSettings.ResumeLayout(false);
      this.networkSettings.PerformLayout();
      this.totalOverview.ResumeLayout(false);
      this.flowLayoutPanelAccounts.ResumeLayout(false);
      this.flowLayoutPanelAccounts.PerformLayout();
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Writes an estimate's version flag, its count within a day and its shortest interval into the
    /// presenter stored as its tag.
    /// </summary>
    private static void UpdatePlanProgress(ConsoleActions.RetentionEstimate estimate) => ((OverviewPlanPresenter) estimate.Tag).SetRecurrence(estimate.HasVersions, estimate.CountWithinDay, estimate.Shortest);
  }
}
