/*
 * Hosts a series of WizardStep controls in one modal dialog, showing one step at a time in
 * stepControlPanel with Back, Next/Finish and Cancel buttons. AddStep stores each step and, when
 * navigation is on, adds a LinkLabel for it in panelLeft; ShowWizard shows the first step and runs
 * the dialog. Every move ends in ShowStepAt, which swaps the visible step, refreshes the title,
 * panels and buttons, then recomputes each step's NavigationMode and restyles the labels. Closing
 * passes through FormClosing, which tells Finish from cancel via m_closeByFinish and lets
 * Cancelling handlers and a Yes/No prompt veto it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using log4net;
using System.Drawing;
using TorbeRo.Wizard.Properties;
using NAV_MODE = NavigationMode;

namespace TorbeRo.Wizard
{
    public class BaseWizardForm : Form
    {
        #region Constants

        /// <summary>
        /// MF_BYCOMMAND is zero, so passing it alone to EnableMenuItem re-enables the Close item;
        /// MF_GRAYED greys it out.
        /// </summary>
        private const uint MF_BYCOMMAND = 0X00000000;
        private const uint MF_GRAYED = 0X00000001;
        private const uint SC_CLOSE = 0xF060;

        /// <summary>
        /// Bottom margin in pixels under each navigation label in panelLeft.
        /// </summary>
        private const int NAV_INTERVAL = 8;
	    #endregion

        #region properties

        public Image TopRightBannerImage
        {
            get { return topRightBannerImage.Image; }
            set { topRightBannerImage.Image = value; }
        }

        public Image ImageLeft
        {
            get { return panelLeft.BackgroundImage; }
            set { panelLeft.BackgroundImage = value; }
        }

        public int StepIndex
        {
            // Returns -1 while no step has been shown yet or when the current step is not in
            // Steps.
            get { return Steps.IndexOf(m_currentStep); }
            set
            {
                // With no steps, any assigned value is ignored and Back and Next are simply
                // disabled.
                if (Steps.Count == 0)
                {
                    ShowStepAt(-1);
                    return;
                }

                // -1 is accepted: ShowStepAt(-1) disables Back and Next but keeps the current step
                // on screen.
                if (value < -1 || value >= Steps.Count)
                {
                    throw new ArgumentOutOfRangeException("value", value,
                        string.Format(Resources.strWizardButtonFinish, Steps.Count - 1));
                }

                ShowStepAt(value);
            }
        }

        public WizardStep CurrentStep
        {
            get { return m_currentStep; }
        }

        public bool IsLastStep
        {
            // Also true before any step is shown on an empty wizard, since -1 equals Count - 1
            // when Count is 0.
            get { return StepIndex == Steps.Count - 1; }
        }

        public bool ButtonBackEnabled
        {
            get { return btnBack.Enabled; }
            set { btnBack.Enabled = value; }
        }

        public bool ButtonNextEnabled
        {
            get { return btnNext.Enabled; }
            set { btnNext.Enabled = value; }
        }

        public bool ButtonCancelEnabled
        {
            get { return btnCancel.Enabled; }
            set
            {
                btnCancel.Enabled = value;
                try
                {
                    // Reading Handle creates the window handle if it does not exist yet, so this
                    // works before the form is shown.
                    IntPtr hMenu = GetSystemMenu(Handle, 0);
                    // Greys the title-bar Close item in step with the Cancel button; FormClosing
                    // enforces the same rule for every other close path.
                    EnableMenuItem(hMenu, SC_CLOSE, (uint)(value ? MF_BYCOMMAND : MF_GRAYED));
                }
                catch (TypeLoadException)
                {
                    // Outside Windows (Mono) user32 or its entry points are missing; the system menu
                    // is left alone there and FormClosing still blocks closing while Cancel is off.
                }
            }
        }

        public bool ShowExitMessage
        {
            get { return m_showExitMessage; }
            set { m_showExitMessage = value; }
        }

        public Font BaseNavigationFont
        {
            get { return m_baseNavigationFont; }
            set { m_baseNavigationFont = value; }
        }

        public Font SelectedNavigationFont
        {
            get { return m_selectedNavigationFont; }
            set { m_selectedNavigationFont = value; }
        }

        /// <summary>
        /// The field starts as true, matching this attribute. It has to be set before
        /// steps are added, because CreateNavigationRow checks it once per step.
        /// </summary>
        [DefaultValue(true)]
        public bool UseNavigation
        {
            get { return m_useNavigation; }
            set { m_useNavigation = value; }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, int bRevert);

        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, uint
                                                                   uIDEnableItem, uint uEnable);
        #endregion

        /// <summary>
        /// Set only when Next is pressed on the last step; FormClosing uses it to allow closing
        /// while Cancel is disabled and to skip the Cancel event.
        /// </summary>
        private bool m_closeByFinish = false;
        private bool m_useNavigation = true;
        private WizardStep m_currentStep;
        private StepCollection m_steps;
        private Dictionary<WizardStep, LinkLabel> m_navigation;
        private bool m_showExitMessage = true;

        /// <summary>
        /// Both fonts use the resource string as a family name at 8.25 points; the selected one
        /// differs only by bold.
        /// </summary>
        private Font m_baseNavigationFont = new Font(Resources.strViaCloud, 8.25f);
        private Font m_selectedNavigationFont = new Font(Resources.strViaCloud, 8.25f, FontStyle.Bold);

        private Color m_completedStepColor = Color.FromArgb(1, 116, 06);

        private Color m_selectedStepColor = Color.FromArgb(21, 22, 24);

        private Color m_availableStepColor = Color.FromArgb(0, 103, 198);

        //#757575
        private Color m_unavailableStepColor = Color.FromArgb(117, 117, 117);

	    public BaseWizardForm()
        {
            InitializeComponent();
        }

        #region Navigation buttons event

        private void btnBack_Click(object sender, EventArgs e)
        {
            try
            {
                var args = new CancelEventArgs(false);
                // The step can veto going back by setting Cancel on the args.
                m_currentStep.MovedBackward(args);
                if (args.Cancel)
                    return;

                // If every earlier step is hidden, MoveStep does not move and the current step
                // still receives OnShowFromBack.
                MoveStep(-1); 
                m_currentStep.OnShowFromBack(this);
            }
            catch (Exception ex)
            {
                WizardLogger.LogError(Resources.strIStepPanelUpdated, ex);
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected void NextClicked(object sender, EventArgs e)
        {
            try
            {
                var args = new CancelEventArgs(false);
                // Only a call whose sender is the form itself skips the step's MovedForward veto;
                // GoNext passes null, so it still asks the step.
                if (sender != this)
                    m_currentStep.MovedForward(args);
                
                if (args.Cancel)
                    return;

                if (StepIndex < Steps.Count - 1)
                {
                    MoveStep(1);
                    m_currentStep.OnShowFromNext(this);
                }
                else
                {
                    // Finishing suppresses the exit prompt and marks the close as a Finish, so
                    // FormClosing neither blocks it nor raises Cancel.
                    ShowExitMessage = false;
                    m_closeByFinish = true;

                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            catch (Exception ex)
            {
                WizardLogger.LogError(Resources.strBtnNextClick, ex);
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
	    #endregion

        #region events

        public event EventHandler Cancel;
        public event CancelEventHandler Cancelling;

        #endregion

        #region public methods

        public void AddStep(WizardStep step)
        {
            // Dictionary.Add in CreateNavigationRow throws ArgumentException for a step that
            // already has a navigation label.
            Steps.Add(step);
            CreateNavigationRow(step);
        }

        public void GoToStep(WizardStep step)
        {
            // A step not in Steps gives -1, so Back and Next are disabled and the current step
            // stays.
            var nextIndex = Steps.IndexOf(step);
            ShowStepAt(nextIndex);
        }

        public void GoNext()
        {
            NextClicked(null, null);
        }
	    #endregion

        #region showing

        public DialogResult ShowWizard(IWin32Window owner)
        {
            // Needs at least one step: on an empty list ShowStepAt(0) leaves m_currentStep unset
            // before OnShowFromNext is called on it.
            ShowStepAt(0);
            m_currentStep.OnShowFromNext(this);

            return ShowDialog(owner);
        }
        #endregion

        #region forms events

        /// <summary>
        /// Walks in the direction of shift past steps whose ShowStep is false. Example: at index 2
        /// with shift +1, step 3 hidden and step 4 shown, step 4 is displayed; running past either
        /// end returns without changing the step.
        /// </summary>
        private void MoveStep(int shift)
        {
            var nextStep = StepIndex + shift;
            var stepFound = false;

            while (!stepFound)
            {
                if (nextStep < 0 || nextStep >= Steps.Count)
                    return;
                if (Steps[nextStep].ShowStep)
                    stepFound = true;
                else
                    nextStep += shift;
            }

            ShowStepAt(nextStep);
        }

        private void ShowStepAt(int nextIndex)
        {
            // An out-of-range index disables both buttons and leaves the current step visible and
            // selected.
            if (nextIndex < 0 || nextIndex >= Steps.Count)
            {
                btnNext.Enabled = false;
                btnBack.Enabled = false;
                return;
            }

            var step = Steps[nextIndex];

            if (m_currentStep != null)
            {
                m_currentStep.Visible = false;
                m_currentStep.IsSelected = false;
            }

            m_currentStep = step;
            m_currentStep.IsSelected = true;
            // The new step is kept hidden while it is docked, reparented and the header is
            // updated, and is shown only once it sits in stepControlPanel.
            m_currentStep.Visible = false;
            m_currentStep.Dock = DockStyle.Fill;
            m_currentStep.BringToFront();

            if (m_currentStep.Controls.Count > 0)
                m_currentStep.Controls[0].Focus();

            // Changing these panels' visibility fires VisibleChanged, which runs OnResize to refit
            // stepControlPanel.
            panelLeft.Visible = step.ShowLeftPanel;
            panelTop.Visible = step.ShowTopPanel;
            lblTitle.Text = step.Title;
            lblDescription.Text = step.Description;

            m_currentStep.Parent = this;
            if (!stepControlPanel.Controls.Contains(m_currentStep))
                stepControlPanel.Controls.Add(m_currentStep);
            m_currentStep.Visible = true;

            // Back is enabled on any step after the first, even if every earlier step is hidden,
            // in which case MoveStep does nothing.
            btnBack.Enabled = StepIndex > 0;

            if (Steps.IndexOf(m_currentStep) < Steps.Count - 1)
            {
                btnNext.Text = Resources.strNext;
                btnNext.Enabled = true;
            }
            else
            {
                btnNext.Text = Resources.strFinish;
                btnNext.Enabled = true;
            }

            m_currentStep.Invalidate();
            m_currentStep.OnShow();

            // Overrides the Enabled = true set above with the step's validity; a change fires
            // btnNext_EnabledChanged, which also refreshes navigation.
            ButtonNextEnabled = m_currentStep.IsValid;

            UpdateNavigationState();
        }

        /// <summary>
        /// Does nothing when UseNavigation is false, so toggling it later does not create labels
        /// for steps added earlier.
        /// </summary>
        private void CreateNavigationRow(WizardStep step)
        {
            if (!UseNavigation)
                return;

            // Layout is suspended so the label is positioned once after all its properties are
            // set.
            panelLeft.SuspendLayout();

            var box = new LinkLabel();
            box.AutoSize = true;
            box.Margin = new Padding(0, 0, 0, NAV_INTERVAL);
            box.Padding = new Padding(20, 3, 0, 0);
            box.Text = step.GetTitle();
            // Tag carries the step back to NavButton_Click.
            box.Tag = step;
            box.BackColor = Color.Transparent;
            box.ActiveLinkColor = Color.FromArgb(21, 22, 24);
            box.Click += NavButton_Click;
            box.ImageAlign = ContentAlignment.TopLeft;

            SetupNavigationBoxState(box, step);

            panelLeft.Controls.Add(box);
            Navigation.Add(step, box);

            panelLeft.ResumeLayout(false);
            panelLeft.PerformLayout();
        }

        /// <summary>
        /// A selected step's label is disabled so it cannot be clicked, and its disabled colour
        /// becomes SelectedStepColor; unavailable steps are disabled and drawn in
        /// UnavailableStepColor. The selected image wins over the mode image.
        /// </summary>
        private void SetupNavigationBoxState(LinkLabel box, WizardStep step)
        {
            box.Visible = step.ShowStep;
            box.Font = step.IsSelected ? SelectedNavigationFont : BaseNavigationFont;
            box.LinkColor = step.NavigationMode == NAV_MODE.COMPLETED ? CompletedStepColor : AvailableStepColor;
            box.DisabledLinkColor = step.IsSelected ? SelectedStepColor : UnavailableStepColor;
            box.Enabled = (step.NavigationMode != NAV_MODE.UNAVAILABLE && !step.IsSelected);
            
            if(step.IsSelected)
            {
                box.Image = SelectedImage;
                return;
            }

            switch (step.NavigationMode)
            {
                case NAV_MODE.AVAILABLE:
                    box.Image = AvailableImage;
                    break;
                case NAV_MODE.COMPLETED:
                    box.Image = CompletedImage;
                    break;
                case NAV_MODE.UNAVAILABLE:
                    box.Image = UnavailableImage;
                    break;
            }
        }

        /// <summary>
        /// With fewer than two steps nothing is recomputed and the labels are not restyled.
        /// </summary>
        private void UpdateNavigationState()
        {
            if (!UseNavigation)
                return;

            if (Steps.Count < 2)
                return;

            Steps[0].NavigationMode = NAV_MODE.COMPLETED; //first step is always completed

            // wasSelected becomes true once any step before i is the selected one.
            var wasSelected = false;
            for (int i = 1; i < Steps.Count; i++)
            {
                // Example with four valid steps and step 1 selected: step 0 is COMPLETED, step 1
                // stays COMPLETED (nothing selected before it), step 2 becomes AVAILABLE, step 3
                // AVAILABLE. If step 2 were invalid, step 3 and every later step would be
                // UNAVAILABLE.
                wasSelected = wasSelected || Steps[i - 1].IsSelected;
                switch (Steps[i - 1].NavigationMode)
                {
                    case NAV_MODE.COMPLETED:
                        Steps[i].NavigationMode = Steps[i - 1].IsValid ? wasSelected ? NAV_MODE.AVAILABLE : NAV_MODE.COMPLETED : NAV_MODE.UNAVAILABLE;
                        break;
                    case NAV_MODE.AVAILABLE:
                        Steps[i].NavigationMode = Steps[i - 1].IsValid ? NAV_MODE.AVAILABLE : NAV_MODE.UNAVAILABLE;
                        break;
                    case NAV_MODE.UNAVAILABLE:
                        Steps[i].NavigationMode = NAV_MODE.UNAVAILABLE;
                        break;
                }
            }

            UpdateNavigationUIState();
        }

        private void UpdateNavigationUIState()
        {
            if (!UseNavigation)
                return;

            foreach (var kv in Navigation)
            {
                SetupNavigationBoxState(kv.Value, kv.Key);
            }
        }

        /// <summary>
        /// btnCancel also carries DialogResult.Cancel, so in a modal dialog a click already
        /// requests closing; either way FormClosing decides.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Keeps navigation in step with Next: a step turning valid or invalid changes which later
        /// steps are reachable.
        /// </summary>
        private void btnNext_EnabledChanged(object sender, EventArgs e)
        {
            UpdateNavigationState();
        }

        private void BaseWizardForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Respects a cancel already set by an earlier FormClosing handler.
            if (e.Cancel)
                return;

            // While Cancel is disabled only a Finish may close the form, covering Escape, the
            // title bar and Alt+F4.
            if (!ButtonCancelEnabled && !m_closeByFinish)
            {
                e.Cancel = true;
                return;
            }

            if (Cancelling != null)
            {
                // Cancelling handlers run on every close that gets this far, Finish included, and
                // may veto by setting e.Cancel.
                Cancelling(this, e);
                if (e.Cancel)
                    return;
            }

            if (m_showExitMessage)
            {
                // The default button is No, so pressing Enter keeps the wizard open.
                var dlgResult = MessageBox.Show(this, Resources.strCloseWizardConfirmationMessage, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (dlgResult != DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Cancel is raised only after every veto has passed and only for non-Finish closes.
            if (!m_closeByFinish && Cancel != null)
                Cancel(this, EventArgs.Empty);
        }

        private void BaseWizardForm_SizeChanged(object sender, EventArgs e)
        {
            OnResize(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// Jumps straight to the step, bypassing MovedForward/MovedBackward and the OnShowFrom
        /// calls that the buttons make.
        /// </summary>
        private void NavButton_Click(object sender, EventArgs e)
        {
            var nav = (LinkLabel)sender;

            var tag = nav.Tag as WizardStep;
            if (tag == null)
                return;

            var newIndex = Steps.IndexOf(tag);
            if (newIndex < 0)
                return;

            ShowStepAt(newIndex);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Fits stepControlPanel between the visible side and top panels and panelBottom. Example
        /// with both panels visible: Left is panelLeft.Right + 20, Width is the client width minus
        /// Left minus 20, and Height runs to 10 pixels above panelBottom.Top.
        /// </summary>
        private void OnResize(object sender, EventArgs e)
        {
            Padding padding =
                panelTop.Visible
                    ? panelLeft.Visible
                          ? new Padding(20, 10, 20, 10)
                          : new Padding(30, 15, 30, 15)
                    : new Padding(0, 0, 0, 0);

            stepControlPanel.Left = panelLeft.Visible ? panelLeft.Right + padding.Left : padding.Left;
            stepControlPanel.Top = panelTop.Visible ? panelTop.Bottom + padding.Top : padding.Top;
            stepControlPanel.Width = ClientRectangle.Width - stepControlPanel.Left - padding.Right;
            stepControlPanel.Height = panelBottom.Top - stepControlPanel.Top - padding.Bottom;
        }

        private void Steps_Changed(object sender, EventArgs e)
        {
            UpdateNavigationState();
        }
        #endregion

        #region properties

        protected StepCollection Steps
        {
            get
            {
                // Created on first use and subscribed to StepChanged, so any step change
                // recomputes navigation.
                if (m_steps == null)
                {
                    m_steps = new StepCollection(this);
                    m_steps.StepChanged += Steps_Changed;
                }
                return m_steps;
            }
        }

        protected Dictionary<WizardStep, LinkLabel> Navigation
        {
            get
            {
                if (m_navigation == null)
                    m_navigation = new Dictionary<WizardStep, LinkLabel>();
                return m_navigation;
            }
        }

        public Color CompletedStepColor
        {
            get { return m_completedStepColor; }
            set { m_completedStepColor = value; }
        }

        public Color SelectedStepColor
        {
            get { return m_selectedStepColor; }
            set { m_selectedStepColor = value; }
        }

        public Color AvailableStepColor
        {
            get { return m_availableStepColor; }
            set { m_availableStepColor = value; }
        }

        public Color UnavailableStepColor
        {
            get { return m_unavailableStepColor; }
            set { m_unavailableStepColor = value; }
        }

        public Image CompletedImage { get; set; }

        public Image SelectedImage { get; set; }

        public Image AvailableImage { get; set; }

        public Image UnavailableImage { get; set; }
	    #endregion

        #region designer

        private IContainer components;
        private Label lineBottom;
        private Panel panelTop;
        private Label lblTitle;
        private Label lineTop;
        private Panel stepControlPanel;
        private Panel panelBottom;
        public Button btnCancel;
        public Button btnNext;
        public Button btnBack;
        protected PictureBox topRightBannerImage;
        protected Label lblDescription;
        protected FlowLayoutPanel panelLeft;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the button, visibility, size and closing handlers; AcceptButton makes Enter
        /// trigger NextClicked, and CancelButton makes Escape click btnCancel.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(BaseWizardForm));
            stepControlPanel = new Panel();
            panelBottom = new Panel();
            lineBottom = new Label();
            btnCancel = new Button();
            btnNext = new Button();
            btnBack = new Button();
            panelTop = new Panel();
            topRightBannerImage = new PictureBox();
            lineTop = new Label();
            lblTitle = new Label();
            lblDescription = new Label();
            panelLeft = new FlowLayoutPanel();
            panelBottom.SuspendLayout();
            panelTop.SuspendLayout();
            ((ISupportInitialize)topRightBannerImage).BeginInit();
            SuspendLayout();
            // 
            // stepControlPanel
            // 
            resources.ApplyResources(stepControlPanel, "stepControlPanel");
            stepControlPanel.BackColor = Color.Transparent;
            stepControlPanel.Name = "stepControlPanel";
            // 
            // panelBottom
            // 
            panelBottom.Controls.Add(lineBottom);
            resources.ApplyResources(panelBottom, "panelBottom");
            panelBottom.Name = "panelBottom";
            // 
            // lineBottom
            // 
            resources.ApplyResources(lineBottom, "lineBottom");
            lineBottom.BorderStyle = BorderStyle.Fixed3D;
            lineBottom.Name = "lineBottom";
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += buttonCancel_Click;
            // 
            // btnNext
            // 
            resources.ApplyResources(btnNext, "btnNext");
            btnNext.Name = "btnNext";
            btnNext.UseVisualStyleBackColor = true;
            btnNext.Click += NextClicked;
            btnNext.EnabledChanged += btnNext_EnabledChanged;
            // 
            // btnBack
            // 
            resources.ApplyResources(btnBack, "btnBack");
            btnBack.Name = "btnBack";
            btnBack.UseVisualStyleBackColor = true;
            btnBack.Click += btnBack_Click;
            // 
            // panelTop
            // 
            panelTop.BackColor = Color.White;
            panelTop.Controls.Add(topRightBannerImage);
            panelTop.Controls.Add(lineTop);
            panelTop.Controls.Add(lblTitle);
            panelTop.Controls.Add(lblDescription);
            resources.ApplyResources(panelTop, "panelTop");
            panelTop.Name = "panelTop";
            panelTop.VisibleChanged += OnResize;
            // 
            // topRightBannerImage
            // 
            resources.ApplyResources(topRightBannerImage, "topRightBannerImage");
            topRightBannerImage.BackColor = Color.Transparent;
            topRightBannerImage.Name = "topRightBannerImage";
            topRightBannerImage.TabStop = false;
            // 
            // lineTop
            // 
            resources.ApplyResources(lineTop, "lineTop");
            lineTop.BorderStyle = BorderStyle.Fixed3D;
            lineTop.Name = "lineTop";
            // 
            // lblTitle
            // 
            resources.ApplyResources(lblTitle, "lblTitle");
            lblTitle.Name = "lblTitle";
            // 
            // lblDescription
            // 
            resources.ApplyResources(lblDescription, "lblDescription");
            lblDescription.Name = "lblDescription";
            // 
            // panelLeft
            // 
            resources.ApplyResources(panelLeft, "panelLeft");
            panelLeft.Name = "panelLeft";
            panelLeft.VisibleChanged += OnResize;
            // 
            // BaseWizardForm
            // 
            AcceptButton = btnNext;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            Controls.Add(stepControlPanel);
            Controls.Add(btnNext);
            Controls.Add(btnBack);
            Controls.Add(btnCancel);
            Controls.Add(panelTop);
            Controls.Add(panelBottom);
            Controls.Add(panelLeft);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BaseWizardForm";
            ShowInTaskbar = false;
            SizeChanged += BaseWizardForm_SizeChanged;
            FormClosing += BaseWizardForm_FormClosing;
            panelBottom.ResumeLayout(false);
            panelTop.ResumeLayout(false);
            panelTop.PerformLayout();
            ((ISupportInitialize)topRightBannerImage).EndInit();
            ResumeLayout(false);
        }

        #endregion

        // The console's names for the members above.
        public void A(WizardStep step) { AddStep(step); }
        public DialogResult A(IWin32Window owner) { return ShowWizard(owner); }
        public void a() { GoNext(); }
        public void Next() { GoNext(); }
        public void MoveNext() { GoNext(); }
        public void MoveToNextStep() { GoNext(); }
        public void SkipToNextStep() { GoNext(); }
        public void BackupNow() { GoNext(); }
        public void SkipToStep(WizardStep step) { GoToStep(step); }
        public void AddOnCancel(EventHandler handler) { Cancel += handler; }
        public void AddCancel(CancelEventHandler handler) { Cancelling += handler; }
        /// <summary>
        /// Adding or removing a handler here changes Cancelling, so its subscribers are invoked
        /// during FormClosing.
        /// </summary>
        public event CancelEventHandler Wizard { add { Cancelling += value; } remove { Cancelling -= value; } }
    }
}
