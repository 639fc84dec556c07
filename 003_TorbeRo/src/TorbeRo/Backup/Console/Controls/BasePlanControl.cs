/*
 * Displays one backup plan as a collapsible card: a header with the plan's name, account and
 * storage, a next-run badge, a run/stop link and a toggle button, above a body holding the run
 * button. Assigning Plan fills the header text through SetPlanInfo. Assigning Status restyles the
 * header through SetStatus, moving to the UI thread when needed. Both setters read the shared
 * State and IsRunning fields, and State indexes the static style lists. Header clicks and the
 * toggle button flip IsCollapsed, while the link and run button start or stop the plan through the
 * presenter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.Buttons;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Utils;
using PlanStore = PlanRepository;

namespace TorbeRo.Backup.Console.Controls
{
    public partial class BasePlanControl : UserControl
    {
        #region protected static fields

        /// <summary>
        /// Header images indexed by (int)State: entry 0 for Idle, 1 for Running, 2 for Failed. All
        /// six lists here follow that order, so a new PlanState member needs an entry in each, or
        /// the lookups in SetStatus and ToggleCollapsed go out of range.
        /// </summary>
        protected static readonly List<Bitmap> HeaderBackgrounds = new List<Bitmap>(3) { Resources.Plan_header_background,
            Resources.Plan_header_background_green, Resources.Plan_header_background_red };

        /// <summary>
        /// Idle uses white text over the default header image; Running and Failed use black over
        /// the green and red images.
        /// </summary>
        protected static readonly List<Color> TextColors = new List<Color>(3){Color.White, Color.Black, Color.Black };

        /// <summary>
        /// Toggle images shown while collapsed; CloseIcons are the matching images shown while
        /// expanded.
        /// </summary>
        protected static readonly List<Bitmap> OpenIcons = new List<Bitmap>(3)
        {
            Resources.open_grey, Resources.open_green, Resources.open_red
        };

        protected static readonly List<Bitmap> CloseIcons = new List<Bitmap>(3)
        {
            Resources.close_grey, Resources.close_green, Resources.close_red
        };

        /// <summary>
        /// Badge fill and border colours; index 0 matches the BadgePanel colours the designer sets
        /// initially.
        /// </summary>
        protected static readonly List<Color> FillColors = new List<Color>(3)
        {
            Color.FromArgb(144, 145, 144), Color.FromArgb(109, 192, 97), Color.FromArgb(249, 160, 160)
        };

        protected static readonly List<Color> BorderColors = new List<Color>(3)
        {
            Color.FromArgb(208, 209, 209), Color.FromArgb(219, 247, 215), Color.FromArgb(251, 236, 236)
        };
        #endregion

        #region PlanState enum

        /// <summary>
        /// The members' integer values are used as list indexes, so their order must stay Idle,
        /// Running, Failed.
        /// </summary>
        protected enum PlanState
        {
            Idle,
            Running,
            Failed
        }
        #endregion

        #region protected fields
        /// <summary>
        /// Chooses the link text in SetStatus and whether RunOrStop stops or starts the plan.
        /// </summary>
        protected bool IsRunning;
        protected PlanState State;
        protected TorbeRo.Backup.Engine.Status.CopyStatus _lastStatus;
        protected PlanPresenter _currentPlan;
        /// <summary>
        /// Starts false; the constructor's call to ToggleCollapsed flips it to true, so a new
        /// control is shown collapsed.
        /// </summary>
        protected bool IsCollapsed;
        #endregion

        #region events

        private EventHandler _planChanged;

        public event EventHandler PlanChanged
        {
            // Delegate.Combine and Delegate.Remove build and shrink the multicast list. Removing a
            // handler that was never added leaves the list unchanged.
            add { _planChanged = (EventHandler)Delegate.Combine(_planChanged, value); }
            remove { _planChanged = (EventHandler)Delegate.Remove(_planChanged, value); }
        }


        private EventHandler _refreshed;

        public event EventHandler Refreshed
        {
            add { _refreshed = (EventHandler)Delegate.Combine(_refreshed, value); }
            remove { _refreshed = (EventHandler)Delegate.Remove(_refreshed, value); }
        }

        protected void OnRefreshed()
        {
            if (_refreshed != null)
                _refreshed(this, EventArgs.Empty);
        }


        /// <summary>
        /// Unlike OnRefreshed, an exception thrown by a subscriber is caught here, logged and shown
        /// to the user instead of reaching the caller.
        /// </summary>
        protected void OnPlanChanged()
        {
            try
            {
                if(_planChanged != null)
                _planChanged(this, EventArgs.Empty);

            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Localization.ResourceKeys.dF(), ex);
                ConsoleActions.ShowError(ex);
            }
        }
        #endregion

        #region props
        protected override CreateParams CreateParams
        {
            get
            {
                // Demands unmanaged-code permission, then clears WS_CLIPCHILDREN so this control's
                // painting is not clipped out of the areas its child controls cover.
                new SecurityPermission(SecurityPermissionFlag.UnmanagedCode).Demand();
                CreateParams cp = base.CreateParams;
                cp.Style &= ~0x02000000; // Turn off WS_CLIPCHILDREN
                return cp;
            }
        }

        public PlanPresenter Plan
        {
            get
            {
                return _currentPlan;
            }

            set
            {
                // Setting the plan refreshes the header text at once. A null plan leaves the old
                // text in place because SetPlanInfo returns early.
                _currentPlan = value;
                SetPlanInfo();
            }
        }

        public TorbeRo.Backup.Engine.Status.CopyStatus Status
        {
            get { return _lastStatus; }
            set 
            {
                _lastStatus = value;
                // When the main view reports a cross-thread call, SetStatus runs synchronously
                // through Invoke on this control; otherwise it runs directly.
                if (ConsoleActions.MainControlView() != null && ConsoleActions.MainControlView().InvokeRequired)
                {
                    Invoke(new System.Threading.ThreadStart(SetStatus));
                    return;
                }
                SetStatus();
            }
        }
        #endregion

        #region ctor
        public BasePlanControl()
        {
            InitializeComponent();
            // These grey images are replaced straight away, because ToggleCollapsed then sets the
            // open icons for the current State.
            ToggleButton.SetImages(Resources.close_grey, Resources.close_over, Resources.close_pressed, Resources.close_grey);
            ToggleCollapsed();

            // Right-clicking the header opens the copy and clone menu.
            Header.ContextMenuStrip = cmsLinkLabels;
        }
        #endregion

        #region display
        public virtual void SetPlanInfo()
        {
            if (_currentPlan == null)
                return;

            if (_currentPlan.Plan == null)
                return;

            // connection is null when no account matches ConnectionID; the text then shows the
            // not-specified string instead of a display name.
            var connection = EngineSettings.Instance.GetAccountByID(_currentPlan.Plan.ConnectionID);

            string text = _currentPlan.Plan.Name;

            bool hasSchedule = false;

            // Example: plan Docs & Photos with account Office gives Docs & Photos (Office); the
            // storage label then follows in a second pair of brackets.
            text += String.Format(@" ({0})", connection != null
                                             ? connection.DisplayName
                                             : Resources.strAccountIsNotSpecified);

            // hasSchedule is set true just before the test, so the storage label is appended for
            // every plan that reaches this point.
            hasSchedule = true;

            if (hasSchedule)
            {
                var storageLabel = ProviderRegistry.GetStorageLabel(connection);
                text += String.Format(@" ({0})", storageLabel);
            }

            // Ampersands are doubled so the label shows them literally instead of treating them as
            // mnemonic markers; Docs & Photos becomes Docs && Photos.
            InfoLabel.Text = text.Replace(@"&", @"&&");
        }

        public void UpdateBadge()
        {
            if (this.InvokeRequired)
            {
                // Re-enters itself on the UI thread and returns, so the rest of the method only
                // runs on the control's own thread.
                Invoke(new System.Threading.ThreadStart(UpdateBadge));
                return;
            }
            // Skips all layout work when the next-run text has not changed.
            if (BadgeLabel.Text == PlanPresenter.NextRunTimeText(_currentPlan.Plan))
                return;
            BadgeLabel.Text = PlanPresenter.NextRunTimeText(_currentPlan.Plan);
            // The badge is shown only for non-empty text. When its visibility flips, InfoLabel
            // gains or loses the badge's width, and LayoutHeader then recomputes the width from
            // the visible header items.
            var hasSchedule = BadgePanel.Visible;
            BadgePanel.Visible = !String.IsNullOrEmpty(BadgeLabel.Text);

            if (hasSchedule && !BadgePanel.Visible)
                InfoLabel.Width += BadgePanel.Width;
            else if (!hasSchedule && BadgePanel.Visible)
                InfoLabel.Width -= BadgePanel.Width;
            LayoutHeader();
        }

        public virtual void OnExtendedInfo()
        { 
        }



        public void ToggleCollapsed()
        {
            // Expanding restores the height to header plus body and hides the link. Collapsing
            // shrinks the control to the header alone and shows the link as its run/stop control.
            // MinimumSize is set before Height so the new height is not clamped by the old
            // minimum.
            if (IsCollapsed)
            {
                MinimumSize = new Size(660, Body.Height + Header.Height);
                Height = Body.Height + Header.Height;
                Body.Visible = true;
                ActionLink.Visible = false;
                IsCollapsed = false;
           
                ToggleButton.SetImages(CloseIcons[(int)State], Resources.close_over,
                    Resources.close_pressed, CloseIcons[(int)State]);
            }
            else
            {
                MinimumSize = new Size(660, Header.Height);
                Height = Header.Height;
                Body.Visible = false;
                ActionLink.Visible = true;
                IsCollapsed = true;

                ToggleButton.SetImages(OpenIcons[(int)State], Resources.open_over,
                    Resources.open_pressed, OpenIcons[(int)State]);
            }
            LayoutHeader();
            ToggleButton.Invalidate();
        }

        protected virtual void SetStatus()
        {
            // Every header style comes from the lists at the same State index, so all colours and
            // images match one state.
            Header.BackgroundImage = HeaderBackgrounds[(int)State];
            InfoLabel.ForeColor = TextColors[(int)State];
            BadgePanel.FillColor = FillColors[(int)State];
            BadgePanel.BorderColor = BorderColors[(int)State];

            // The toggle images follow both the state colour and the collapsed flag.
            ToggleButton.SetImages(IsCollapsed ? OpenIcons[(int)State] :
                CloseIcons[(int)State]);
           
            if (IsRunning)
                ActionLink.Text = Resources.linkTextStop;
            else
                ActionLink.Text = Resources.linkTextRun;
            LayoutHeader();
        }

        protected void LayoutHeader()
        {
            // Packs the visible items leftwards from the toggle button and gives InfoLabel the
            // remaining width. Example: toggle at 600, progress 100 wide, link 60, badge 120 and
            // InfoLabel at 40 give Progress.Left 500, ActionLink.Left 440, BadgePanel.Left 320 and
            // an InfoLabel width of 280.
            var currentWidth = ToggleButton.Left;
            if (Progress.Visible)
            {
                currentWidth -= Progress.Width;
                Progress.Left = currentWidth;
            }
            if (ActionLink.Visible)
            {
                currentWidth -= ActionLink.Width;
                ActionLink.Left = currentWidth;
            }
            if (BadgePanel.Visible)
            {
                currentWidth -= BadgePanel.Width;
                BadgePanel.Left = currentWidth;
            }
            InfoLabel.Width = currentWidth - InfoLabel.Left;
        }

        #endregion

        #region names
        public String PlanName
        {
            get
            {
                // Empty when no presenter or plan is set.
                if (_currentPlan == null)
                    return String.Empty;

                if (_currentPlan.Plan == null)
                    return String.Empty;

                return _currentPlan.Plan.Name;
            }
        }

        #endregion

       
        protected virtual void RunOrStop()
        {
            try
            {
                // IsRunning decides the action; before starting, the previous status description
                // is cleared. Start and stop errors are logged and shown here rather than passed
                // to the caller.
                if (IsRunning)
                    _currentPlan.StopPlan();
                else
                {
                    if (_lastStatus != null)
                        _lastStatus.Description = string.Empty;

                    _currentPlan.StartPlan(FindForm(), false, false);
                }
            }
            catch (Exception e)
            {
                Log.ErrorWithException(Localization.ResourceKeys.dG(), e);
                ConsoleActions.ShowError(e);
            }
        }

        private void setButton_ItemSelected(object sender, ButtonEventArgs e)
        {
            ToggleCollapsed();
        }

        private void lExpand_Click(object sender, EventArgs e)
        {
            ToggleCollapsed();
        }

        private void lblExpanded_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RunOrStop();
        }

        protected void ShowFeedback(object sender, EventArgs e)
        {
            // Opens the feedback dialog in error mode, modal to this control; failures are only
            // logged.
            try
            {
                var dlgError = new TorbeRo.Backup.Console.Dialogs.FeedbackForm();
                dlgError.IsError = true;
                dlgError.ShowDialog(this);
            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Localization.ResourceKeys.dg(), ex);
            }
        }

        private void btnRun_ItemSelected(object sender, ButtonEventArgs e)
        {
            try
            {
                // RunOrStop already catches its own errors; this catch covers anything escaping
                // it, such as a failure in the error display itself.
                RunOrStop();
            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Localization.ResourceKeys.dH(), ex);
                ConsoleActions.ShowError(ex);
            }
        }

        public Guid PlanId
        { 
            get
            {
                // Guid.Empty when there is no presenter or plan; the copy menu then puts that
                // value's text on the clipboard.
                if (_currentPlan == null)
                    return Guid.Empty;

                if (_currentPlan.Plan == null)
                    return Guid.Empty;

                return _currentPlan.Plan.ID;
            }
        }

        void cmsiPlanIdCopy_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(PlanId.ToString());
        }

        void cmsiPlanNameCopy_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(PlanName);
        }

        void cmsiPlanClone_Click(object sender, EventArgs e)
        {
            ClonePlan();
        }

        protected void OpenPlanFromLink(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Edits the plan through the presenter, with the containing form as owner; a
                // logged failure message includes the plan ID.
                _currentPlan.EditPlan(FindForm());
            }
            catch (Exception ex)
            {
                var message = String.Format(Localization.ResourceKeys.dh(), _currentPlan.Plan.ID);
                Log.ErrorWithException(message, ex);
                ConsoleActions.ShowError(ex);
            }
        }

        protected void ClonePlan()
        {
            if (_currentPlan == null)
                return;

            if (_currentPlan.Plan == null)
                return;

            try
            {
                // Proposes a name from the repository and shows it in the clone dialog, whose
                // title is formatted with the current plan name. Only on OK is the plan copied,
                // given the entered name and added to the repository; cancelling changes nothing.
                string newName = PlanStore.GetCopyName(_currentPlan.Plan);

                var dlg = new ClonePlanDialog();
                dlg.Text = string.Format(dlg.Text, _currentPlan.Plan.Name);
                dlg.PlanName = newName;
                // The dialog's owner is the presenter's plan control rather than this control.
                if (dlg.ShowDialog(_currentPlan.GetPlanControl(true)) == DialogResult.OK)
                {
                    var newPlan = _currentPlan.Plan.CreatePlanCopy();
                    newPlan.Name = dlg.PlanName;
                    PlanStore.AddPlan(newPlan);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Localization.ResourceKeys.dI(), ex);
                // Errors are shown relative to this control.
                ConsoleActions.ShowErrorFor(this, ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, which owns the context menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // The restore plan page's names for Plan, Status, PlanChanged and Refreshed.
        public void PlanDataChanged(PlanPresenter plan) { Plan = plan; }
        /// <summary>
        /// Goes through the Status setter, so the same UI-thread marshalling applies.
        /// </summary>
        public void StatusChanged(TorbeRo.Backup.Engine.Status.CopyStatus status) { Status = status; }
        /// <summary>
        /// Handlers added here run through OnPlanChanged, which catches their exceptions.
        /// </summary>
        public void AddHistoryHandler(EventHandler handler) { PlanChanged += handler; }
        public void AddSettingsHandler(EventHandler handler) { Refreshed += handler; }
    }
}
