/*
 * Shows a grid of network shares and checks each one on a background worker before the wizard may
 * move forward. FillShareslist turns the two path lists into row items, matching each path to
 * saved credential settings, and binds them to the grid. MovedForward blocks the move, marks the
 * rows Queued and starts the worker. The worker reports each row's state through ProgressChanged
 * on the UI thread, and RunWorkerCompleted raises Completed only when the run was not cancelled
 * and every row ended Available. ConfirmClose and the completion handler share a ManualResetEvent
 * and a pending-result field, so a close question can pause the worker and defer its result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Backup.Engine;
using TorbeRo.Client.Options;
using TorbeRo.Wizard;

public class NetworkSharesStep : WizardStep
{
    /// <summary>
    /// Raised only from RunWorkerCompleted, when the run was not cancelled and every row is
    /// Available, which includes an empty row list; AddCompleted and RemoveCompleted are the only
    /// way to subscribe.
    /// </summary>
    private event EventHandler Completed;

    public void AddCompleted(EventHandler handler)
    {
        Completed += handler;
    }

    public void RemoveCompleted(EventHandler handler)
    {
        Completed -= handler;
    }

    #region Checking network shares availability

    /// <summary>
    /// SetRowItemState indexes this list by the ShareState value, so its order must match the enum:
    /// Queued 0 gives empty, Checking 1 gives start_backup_plan, Available 2 gives ok and Failed 3
    /// gives error.
    /// </summary>
    private readonly List<Image> imgListState = new List<Image>(4)
    {
        Resources.empty,
        Resources.start_backup_plan,
        Resources.ok,
        Resources.error
    };

    #endregion Checking network shares availability

    public override bool IsValid {
        get {
            // unable to leave the page if backgroundWorker is not finished
            return !bkgCheckNetworkShares.IsBusy;
        }
    }

    /// <summary>
    /// GetShares returns this same list object rather than a copy, so changes made through it are
    /// what the next FillShareslist reads as virtual paths.
    /// </summary>
    private readonly List<string> currentSharesList = new List<string>();
    private List<string> historySharesList = new List<string>();

    public List<string> GetShares()
    {
        return currentSharesList;
    }

    public void SetShares(List<string> shares)
    {
        // Keeps the caller's list reference; its paths become the rows after the virtual ones on
        // the next FillShareslist.
        historySharesList = shares;
    }

    public NetworkSharesStep()
    {
        InitializeComponent();
        gridNetworkShares.AutoGenerateColumns = false;
    }

    /// <summary>
    /// Returns true when no check is running. While a check runs it always returns false, after
    /// asking whether to stop; on Yes it requests cancellation and disables the wizard's Cancel
    /// button, which the cancelled branch of RunWorkerCompleted re-enables.
    /// </summary>
    public bool ConfirmClose()
    {
        if (!bkgCheckNetworkShares.IsBusy)
            return true;

        // While the question is showing, the worker stays held at its next gate. Set is always
        // called again below, whatever the answer, or the worker would wait forever. A completion
        // that arrived while the question was open is handled after Set.
        cancelCheckingShareResetEvent.Reset();
        var result = MessageBox.Show(this, Resources.strDoYouWantStopCheckingShares, Title,
            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

        if (result == DialogResult.Yes)
        {
            bkgCheckNetworkShares.CancelAsync();
            m_wizardForm.ButtonCancelEnabled = false;
        }

        cancelCheckingShareResetEvent.Set();
        // MessageBox.Show runs a message loop, so RunWorkerCompleted may have fired during the
        // question and stored its arguments; replaying them with Cancelled forced true on Yes
        // makes a run that had already finished count as cancelled by the user.
        if (pendingCompletedArgs != null)
        {
            RunWorkerCompletedEventArgs pending = pendingCompletedArgs;
            pendingCompletedArgs = null;
            bkgCheckNetworkShares_RunWorkerCompleted(bkgCheckNetworkShares,
                new RunWorkerCompletedEventArgs(null, pending.Error, pending.Cancelled || result == DialogResult.Yes));
        }
        return false;
    }

    /// <summary>
    /// Entering from the previous page rebuilds the rows from both lists, dropping earlier row
    /// states, and forces a new check.
    /// </summary>
    public override void OnShowFromNext(BaseWizardForm wizardForm)
    {
        isShareCheckingNeeded = true;
        FillShareslist();
        base.OnShowFromNext(wizardForm);
    }

    /// <summary>
    /// Coming back from the next page keeps the existing rows and states but still forces a new
    /// check before moving forward again.
    /// </summary>
    public override void OnShowFromPrevious(BaseWizardForm wizardForm)
    {
        isShareCheckingNeeded = true;
        base.OnShowFromPrevious(wizardForm);
    }

    /// <summary>
    /// Forward moves pass straight through when the checkbox is off or the last run left every row
    /// Available; otherwise the move is cancelled and a check starts, and a successful run reports
    /// through Completed instead of through this method.
    /// </summary>
    public override void MovedForward(CancelEventArgs e)
    {
        //check before exit
        if (!chkShareAvailabilityCheck.Checked)
        {
            base.MovedForward(e);
            return;
        }
        if (!isShareCheckingNeeded)
        {
            base.MovedForward(e);
            return;
        }
        // A second forward click during a run is refused without a new start, since RunWorkerAsync
        // on a busy worker throws InvalidOperationException.
        if (bkgCheckNetworkShares.IsBusy)
        {
            e.Cancel = true;
            return;
        }

        //mark all shares as Not-checked
        for (int i = 0; i < mShareRowItemsList.Count; i++)
            SetRowItemState(mShareRowItemsList[i], ShareState.Queued);

        //checking all shares
        bkgCheckNetworkShares.RunWorkerAsync();

        // Back, the checkbox and the grid stay disabled until RunWorkerCompleted re-enables them,
        // so rows cannot be edited and the page cannot be left backward while the worker reads
        // them.
        SetSomeControlsState(false);

        e.Cancel = true;  //we are waiting backgroundWorker for finish
        OnChanged();
    }

    //Assume grid on WizardStep is done way down and that's why we are unable to use column width to show state images, so we are improvising with this crutch.
    [Obfuscation]
    private class ShareRowItem : INotifyPropertyChanged
    {
        private Image m_stateImage;
        private Image m_image;
        private string m_path;
        private string m_creds;

        /// <summary>
        /// Only StateImage, Image, Path and Creds raise PropertyChanged, which lets the bound grid
        /// repaint those cells; PathForCheck, NetworkCredsSettings, IsNew, ErrorMessage and State
        /// are plain properties used by the page's own logic.
        /// </summary>
        public Image StateImage
        {
            get { return m_stateImage; }
            set { m_stateImage = value; OnPropertyChanged("StateImage"); }

        }
        public Image Image
        {
            get { return m_image; }
            set { m_image = value; OnPropertyChanged("Image"); }
        }
        public string Path
        {
            get { return m_path; }
            set { m_path = value; OnPropertyChanged("Path"); }
        }
        public string PathForCheck { get; set; }

        public string Creds
        {
            get { return m_creds; }
            set { m_creds = value; OnPropertyChanged("Creds"); }
        }

        public NetworkCredentialsSettings NetworkCredsSettings { get; set; }
        public bool IsNew { get; set; }

        public string ErrorMessage { get; set; }
        public ShareState State { get; set; }

        void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Called on the UI thread from MovedForward and ProgressChanged; assigning StateImage raises
    /// PropertyChanged so the cell repaints. Example: Failed is 3 and picks the error image.
    /// </summary>
    private void SetRowItemState(ShareRowItem rowItem, ShareState state)
    {
        rowItem.State = state;
        rowItem.StateImage = imgListState[(int)state];
    }

    private void SetSomeControlsState(bool enable)
    {
        m_wizardForm.ButtonBackEnabled = enable;
        chkShareAvailabilityCheck.Enabled = enable;
        gridNetworkShares.Enabled = enable;
    }

    /// <summary>
    /// Row items in grid order. FillShareslist wraps this same list in a BindingList, so a grid row
    /// index is also an index here, which the click handlers and the worker rely on.
    /// </summary>
    private readonly List<ShareRowItem> mShareRowItemsList = new List<ShareRowItem>();
    /// <summary>
    /// Resolved paths of rows built from currentSharesList. The worker tests each row's
    /// PathForCheck with an exact Contains, so a physical path equal to a virtual one also gets
    /// isShareForCheck false.
    /// </summary>
    private readonly List<string> mVshareForCheck = new List<string>();

    /// <summary>
    /// Creds shows strNo when the settings have no login and strYes otherwise; IsNew marks settings
    /// not yet in EngineSettings.NetworkShares, which CellContentClick uses to add them once.
    /// </summary>
    private void AddRowItem(NetworkCredentialsSettings credsSettings, string path, string pathForCheck, bool isNew)
    {
        ShareRowItem item = new ShareRowItem();
        item.StateImage = Resources.empty;
        item.Image = IconProvider.GetImageList().Images[5];
        item.Path = path;
        item.PathForCheck = pathForCheck;
        item.Creds = string.IsNullOrEmpty(credsSettings.Login) ? Resources.strNo : Resources.strYes;
        item.NetworkCredsSettings = credsSettings;
        item.IsNew = isNew;

        mShareRowItemsList.Add(item);
    }

    private void AddNodeInSharesList(string path, bool isVirtual)
    {
        Log.InfoFormat3("AddNodeInSharesList Path={0} isVirtual={1}", path, isVirtual);

        // Stays true only when no saved settings entry matched; a match clears it and stops the
        // search.
        bool isFound = true;

        string pathForCheck = path;
        string displayPath = pathForCheck;
        // Paths not starting with the string from ResourceKeys.DS() are resolved through
        // DrivePathResolver.ResolveMappedPath; the displayed text is formatted from both the given
        // and the resolved path, while matching and checking use the resolved one.
        if (!pathForCheck.StartsWith(Localization.ResourceKeys.DS()))
        {
            pathForCheck = DrivePathResolver.ResolveMappedPath(path);
            displayPath = string.Format(Localization.ResourceKeys.Pn(), path, pathForCheck);
        }

        // Entries are scanned in GetSortedNetworkShares order and the first prefix match wins,
        // ignoring case. Example: pathForCheck \\srv\data\sub\ trims to \\srv\data\sub, which
        // starts with \\srv\data from a saved \\srv\data\.
        List<NetworkCredentialsSettings> sortedList = EngineSettings.Instance.GetSortedNetworkShares();
        foreach (NetworkCredentialsSettings credsSettings in sortedList)
        {
            string tmpPath = pathForCheck.TrimEnd('\\');
            if (tmpPath.StartsWith(credsSettings.ComparableShare.TrimEnd('\\'), StringComparison.InvariantCultureIgnoreCase))
            {
                AddRowItem(credsSettings, displayPath, pathForCheck, false);
                isFound = false;
                break;
            }
        }
        // An unmatched path gets fresh settings holding only Share, and its row is marked IsNew so
        // credentials entered later are added to the saved list.
        if (isFound)
        {
            NetworkCredentialsSettings credsSettings = new NetworkCredentialsSettings();
            credsSettings.Share = pathForCheck;
            AddRowItem(credsSettings, displayPath, pathForCheck, true);
        }

        if (isVirtual)
            mVshareForCheck.Add(pathForCheck);  //do not verify/check virtual shares
    }

    private void FillShareslist()
    {
        // Both lists are cleared first, so a rebuild keeps no stale rows or virtual entries;
        // virtual paths are added before physical ones, so their rows come first.
        mShareRowItemsList.Clear();
        mVshareForCheck.Clear();

        Log.Info2("FillShareslist");

        //virtual shares
        foreach (string path in currentSharesList)
            AddNodeInSharesList(path, true);

        //physical shares
        foreach (string path in historySharesList)
            AddNodeInSharesList(path, false);

        //display rows
        BindingList<ShareRowItem> bindingData = new BindingList<ShareRowItem>(mShareRowItemsList);
        gridNetworkShares.DataSource = bindingData;
        Log.Info2("FillShareslist...End");
    }

    private void chkShareAvailabilityCheck_CheckedChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Column 3 is colCreds, the fourth column added in InitializeComponent. After OK, an empty
    /// login only resets the text to strNo; a non-empty one shows strYes, adds a new row's settings
    /// to EngineSettings.NetworkShares once, clears IsNew so a later edit does not add them again,
    /// then saves. The edited settings are stored on the row in both cases.
    /// </summary>
    private void gridNetworkShares_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
        //edit network creds per path
        if (e.ColumnIndex != 3)
            return;
        if (e.RowIndex < 0)
            return;
        if (mShareRowItemsList.Count <= e.RowIndex)
            return;

        NetworkCredentialsSettings credsSettings = mShareRowItemsList[e.RowIndex].NetworkCredsSettings;
        EditNetworkCreds editForm = new EditNetworkCreds();
        editForm.Credentials = credsSettings;
        editForm.Editable = false;

        DialogResult editResult = editForm.ShowDialog(this);

        if (editResult != DialogResult.OK)
            return;

        credsSettings = editForm.Credentials;
        if (string.IsNullOrEmpty(credsSettings.Login))
        {
            mShareRowItemsList[e.RowIndex].Creds = Resources.strNo;
        }
        else
        {
            mShareRowItemsList[e.RowIndex].Creds = Resources.strYes;
            if (mShareRowItemsList[e.RowIndex].IsNew)
            {
                EngineSettings.Instance.NetworkShares.Add(credsSettings);
                mShareRowItemsList[e.RowIndex].IsNew = false;
            }
            EngineSettings.Save();
        }
        mShareRowItemsList[e.RowIndex].NetworkCredsSettings = credsSettings;
    }

    /// <summary>
    /// ErrorMessage is set only by ProgressChanged for a Failed row, so other rows show nothing;
    /// header clicks arrive with RowIndex -1 and are ignored.
    /// </summary>
    private void gridNetworkShares_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex < 0)
            return;

        if (String.IsNullOrEmpty(mShareRowItemsList[e.RowIndex].ErrorMessage))
            return;

        MessageBox.Show(this, mShareRowItemsList[e.RowIndex].ErrorMessage, Title, MessageBoxButtons.OK,
            MessageBoxIcon.Error); //!!!only error - non-accessiable share now
    }

    #region Checking network shares availability

    /// <summary>
    /// Passed as UserState through ReportProgress, carrying the row index, its new state and, for a
    /// Failed result, the error text.
    /// </summary>
    private class ShareCheckProgress  //progress notification class
    {
        public int RowIndex;
        public ShareState State2;
        public string Message;
    }

    /// <summary>
    /// Starts signalled so the worker runs freely; ConfirmClose resets it to hold the worker at its
    /// next WaitOne, and RunWorkerCompleted probes it with WaitOne(0) to tell whether the close
    /// question is open.
    /// </summary>
    private readonly ManualResetEvent cancelCheckingShareResetEvent = new ManualResetEvent(true);

    /// <summary>
    /// Completion arguments held back while the close question is open; ConfirmClose replays and
    /// clears them.
    /// </summary>
    private RunWorkerCompletedEventArgs pendingCompletedArgs;

    /// <summary>
    /// Runs on a worker thread and passes every change through ReportProgress, so row items are
    /// only written on the UI thread. Each row sits between two gates, so a pause or cancellation
    /// requested during a check takes effect right after that row's result is reported.
    /// </summary>
    private void bkgCheckNetworkShares_DoWork(object sender, DoWorkEventArgs e)
    {
        BackgroundWorker backgroundWorker = sender as BackgroundWorker;

        for (int i = 0; i < mShareRowItemsList.Count; i++)
        {
            cancelCheckingShareResetEvent.WaitOne();
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                break;
            }

            // WriteShareInProgress
            backgroundWorker.ReportProgress(0, new ShareCheckProgress { RowIndex = i, State2 = ShareState.Checking, Message = string.Empty });

            // CheckNetworkShare
            List<string> vshares = mVshareForCheck;
            bool isShareForCheck = true;
            string curShare = string.Empty;
            curShare = mShareRowItemsList[i].PathForCheck;
            if (vshares.Contains(curShare))
                isShareForCheck = false;

            // A null or empty error string makes the row Available and anything else Failed, with
            // the text kept as its message.
            string errorMessage = ConnectionTester.TestNetworkConnection(curShare, string.Empty, string.Empty,
                isShareForCheck, EngineSettings.FileName);

            ShareCheckProgress notifyResult = new ShareCheckProgress {
                RowIndex = i,
                State2 = String.IsNullOrEmpty(errorMessage) ? ShareState.Available : ShareState.Failed,
                Message = errorMessage
            };

            backgroundWorker.ReportProgress(0, notifyResult);

            // Checked again after the report, so a Yes given during the last row's check still
            // ends the run as cancelled.
            cancelCheckingShareResetEvent.WaitOne();
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                break;
            }
        }
    }

    /// <summary>
    /// Runs on the UI thread; a Failed report also stores its message for the double-click popup.
    /// </summary>
    private void bkgCheckNetworkShares_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        SetRowItemState(mShareRowItemsList[((ShareCheckProgress)e.UserState).RowIndex], ((ShareCheckProgress)e.UserState).State2);
        if (((ShareCheckProgress)e.UserState).State2 == ShareState.Failed)
            mShareRowItemsList[((ShareCheckProgress)e.UserState).RowIndex].ErrorMessage = ((ShareCheckProgress)e.UserState).Message;
    }

    /// <summary>
    /// The values double as indices into imgListState, so reordering them changes which image a
    /// state shows.
    /// </summary>
    private enum ShareState
    {
        Queued = 0,
        Checking = 1,
        Available = 2,
        Failed = 3
    }

    private void bkgCheckNetworkShares_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // While a ConfirmClose question is open, the result is kept and handled once it is
        // answered, so the cancelled or finished result reflects the user's choice.
        if (!cancelCheckingShareResetEvent.WaitOne(0))
        {
            pendingCompletedArgs = e;
            return;
        }

        // Starts true and is cleared by a cancellation or by any row not Available; rows left
        // Queued by a cancelled run count as not Available. With no rows and no cancellation it
        // stays true and Completed is raised at once.
        bool isAllSharesChecking = true;
        if (e.Cancelled)
        {
            isAllSharesChecking = false;

            MessageBox.Show(this, Resources.strOprerationCancelledByUser, Title, MessageBoxButtons.OK,
                MessageBoxIcon.Information);
            // Re-enables the Cancel button that ConfirmClose disabled on Yes.
            m_wizardForm.ButtonCancelEnabled = true;

            SetSomeControlsState(true);
            isShareCheckingNeeded = true; //force child Form to re-check if needed over the shares
            OnChanged();
        }

        for (int i = 0; i < mShareRowItemsList.Count; i++)
        {
            if (mShareRowItemsList[i].State != ShareState.Available)
            {
                isAllSharesChecking = false;
                break;
            }
        }

        // Controls come back in every outcome; isShareCheckingNeeded false lets the next
        // MovedForward pass unchecked, while true makes it start a new run.
        SetSomeControlsState(true);
        if (isAllSharesChecking)
        {
            isShareCheckingNeeded = false; //all shares is ok, re-checking is not needed
            if (Completed != null)
                Completed(this, EventArgs.Empty);
        }
        else
        {
            isShareCheckingNeeded = true;
            OnChanged();
        }
    }

    #endregion Checking network shares availability

    /// <summary>
    /// According to this wizardsteps is forced to check the shares.
    /// If false, we may continue the wizard regardless of attainability of the shares
    /// </summary>
    private bool isShareCheckingNeeded = true;

    private IContainer components;
    private Label lblDescription;
    private FlowLayoutPanel flowLayoutPanel;
    private CheckBox chkShareAvailabilityCheck;
    private DataGridView gridNetworkShares;
    private DataGridViewImageColumn colStateImage;
    private DataGridViewImageColumn colImage;
    private DataGridViewTextBoxColumn colPath;
    private DataGridViewLinkColumn colCreds;
    /// <summary>
    /// ReportProgress and CancelAsync rely on WorkerReportsProgress and WorkerSupportsCancellation
    /// being set in InitializeComponent, where its three handlers are also attached.
    /// </summary>
    private BackgroundWorker bkgCheckNetworkShares;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// The grid is read-only with programmatic editing, so clicks reach the page only through
    /// CellContentClick and CellDoubleClick. The AddRange order puts colCreds at index 3, and with
    /// AutoGenerateColumns turned off in the constructor, only these four columns appear.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(NetworkSharesStep));
        DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle rowHeadersCellStyle = new DataGridViewCellStyle();
        lblDescription = new Label();
        flowLayoutPanel = new FlowLayoutPanel();
        chkShareAvailabilityCheck = new CheckBox();
        gridNetworkShares = new DataGridView();
        colStateImage = new DataGridViewImageColumn();
        colImage = new DataGridViewImageColumn();
        colPath = new DataGridViewTextBoxColumn();
        colCreds = new DataGridViewLinkColumn();
        bkgCheckNetworkShares = new BackgroundWorker();
        flowLayoutPanel.SuspendLayout();
        ((ISupportInitialize)gridNetworkShares).BeginInit();
        SuspendLayout();
        // lblDescription
        resources.ApplyResources(lblDescription, Localization.ResourceKeys.Cg());
        lblDescription.Name = Localization.ResourceKeys.Cg();
        // flowLayoutPanel
        flowLayoutPanel.Controls.Add(lblDescription);
        resources.ApplyResources(flowLayoutPanel, Localization.ResourceKeys.iX());
        flowLayoutPanel.Name = Localization.ResourceKeys.iX();
        // chkShareAvailabilityCheck
        resources.ApplyResources(chkShareAvailabilityCheck, Localization.ResourceKeys.PP());
        chkShareAvailabilityCheck.Checked = true;
        chkShareAvailabilityCheck.CheckState = CheckState.Checked;
        chkShareAvailabilityCheck.Name = Localization.ResourceKeys.PP();
        chkShareAvailabilityCheck.UseVisualStyleBackColor = true;
        chkShareAvailabilityCheck.CheckedChanged += new EventHandler(chkShareAvailabilityCheck_CheckedChanged);
        // gridNetworkShares
        gridNetworkShares.AllowUserToAddRows = false;
        gridNetworkShares.AllowUserToDeleteRows = false;
        gridNetworkShares.AllowUserToResizeRows = false;
        gridNetworkShares.BackgroundColor = SystemColors.Window;
        gridNetworkShares.BorderStyle = BorderStyle.Fixed3D;
        gridNetworkShares.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        gridNetworkShares.Columns.AddRange(new DataGridViewColumn[] { colStateImage, colImage, colPath, colCreds });
        defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        defaultCellStyle.BackColor = SystemColors.Window;
        defaultCellStyle.Font = new Font(Localization.ResourceKeys.DB(), 8.25f);
        defaultCellStyle.ForeColor = SystemColors.ControlText;
        defaultCellStyle.SelectionBackColor = SystemColors.Window;
        defaultCellStyle.SelectionForeColor = SystemColors.ControlText;
        defaultCellStyle.WrapMode = DataGridViewTriState.False;
        gridNetworkShares.DefaultCellStyle = defaultCellStyle;
        resources.ApplyResources(gridNetworkShares, Localization.ResourceKeys.mg());
        gridNetworkShares.EditMode = DataGridViewEditMode.EditProgrammatically;
        gridNetworkShares.GridColor = SystemColors.Window;
        gridNetworkShares.MultiSelect = false;
        gridNetworkShares.Name = Localization.ResourceKeys.mg();
        gridNetworkShares.ReadOnly = true;
        rowHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        rowHeadersCellStyle.BackColor = SystemColors.Control;
        rowHeadersCellStyle.Font = new Font(Localization.ResourceKeys.DB(), 8.25f);
        rowHeadersCellStyle.ForeColor = SystemColors.WindowText;
        rowHeadersCellStyle.SelectionBackColor = SystemColors.Control;
        rowHeadersCellStyle.SelectionForeColor = SystemColors.WindowText;
        rowHeadersCellStyle.WrapMode = DataGridViewTriState.True;
        gridNetworkShares.RowHeadersDefaultCellStyle = rowHeadersCellStyle;
        gridNetworkShares.RowHeadersVisible = false;
        gridNetworkShares.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        gridNetworkShares.CellContentClick += new DataGridViewCellEventHandler(gridNetworkShares_CellContentClick);
        gridNetworkShares.CellDoubleClick += new DataGridViewCellEventHandler(gridNetworkShares_CellDoubleClick);
        // colStateImage
        colStateImage.DataPropertyName = Localization.ResourceKeys.Pp();
        resources.ApplyResources(colStateImage, Localization.ResourceKeys.PQ());
        colStateImage.Name = Localization.ResourceKeys.PQ();
        colStateImage.ReadOnly = true;
        colStateImage.Resizable = DataGridViewTriState.False;
        // colImage
        colImage.DataPropertyName = Localization.ResourceKeys.Pq();
        resources.ApplyResources(colImage, Localization.ResourceKeys.PR());
        colImage.Name = Localization.ResourceKeys.PR();
        colImage.ReadOnly = true;
        colImage.Resizable = DataGridViewTriState.False;
        // colPath
        colPath.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        colPath.DataPropertyName = Localization.ResourceKeys.Pr();
        resources.ApplyResources(colPath, Localization.ResourceKeys.PS());
        colPath.Name = Localization.ResourceKeys.PS();
        colPath.ReadOnly = true;
        colPath.SortMode = DataGridViewColumnSortMode.NotSortable;
        // colCreds
        colCreds.DataPropertyName = Localization.ResourceKeys.Ps();
        resources.ApplyResources(colCreds, Localization.ResourceKeys.PT());
        colCreds.Name = Localization.ResourceKeys.PT();
        colCreds.ReadOnly = true;
        colCreds.TrackVisitedState = false;
        // bkgCheckNetworkShares
        bkgCheckNetworkShares.WorkerReportsProgress = true;
        bkgCheckNetworkShares.WorkerSupportsCancellation = true;
        bkgCheckNetworkShares.DoWork += new DoWorkEventHandler(bkgCheckNetworkShares_DoWork);
        bkgCheckNetworkShares.ProgressChanged += new ProgressChangedEventHandler(bkgCheckNetworkShares_ProgressChanged);
        bkgCheckNetworkShares.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bkgCheckNetworkShares_RunWorkerCompleted);
        // NetworkSharesStep
        resources.ApplyResources(this, Localization.ResourceKeys.bY());
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(gridNetworkShares);
        Controls.Add(chkShareAvailabilityCheck);
        Controls.Add(flowLayoutPanel);
        Name = Localization.ResourceKeys.Pt();
        flowLayoutPanel.ResumeLayout(false);
        flowLayoutPanel.PerformLayout();
        ((ISupportInitialize)gridNetworkShares).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
