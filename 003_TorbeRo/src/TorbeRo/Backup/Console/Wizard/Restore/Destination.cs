namespace TorbeRo.Backup.Console.Wizard.Restore
{
    using System;
    using TorbeRo.Wizard;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Base;
    using Properties;

    /// <summary>
    /// Location of restored files
    /// </summary>
    public class Destination : WizardStep
    {
        /// <summary>
        /// Invalid characters.
        /// </summary>
        private readonly string[] m_invalidCharacters = { "/", "\\", ":", "*", "?", "\"", "|" };

        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <value>The path.</value>
        public string Path
        {
            // With the original location chosen the path is an empty string, not the typed text;
            // callers saving or checking it get the empty value.
            get { return UseOriginalLocaiton ? string.Empty : txtDestination.Text; }
            set { txtDestination.Text = value; }
        }

        /// <summary>
        /// Gets a value indicating whether [save as default].
        /// </summary>
        /// <value><c>true</c> if [save as default]; otherwise, <c>false</c>.</value>
        public bool SaveAsDefault
        {
            // A disabled checkbox never counts, whatever its checked state.
            get { return chkUseAsDefault.Enabled && chkUseAsDefault.Checked; }
        }

        /// <summary>
        /// Gets if destination path exist
        /// </summary>
        public bool PathIsExist
        {
            get
            {
                try
                {
                    // DirectoryInfo throws on malformed or empty paths; any such failure is
                    // reported as a missing folder.
                    var di = new DirectoryInfo(Path);
                    return di.Exists;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets if current step is valid
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (rdbOriginalLocation.Checked)
                    return true;

                // Whitespace-only text counts as empty.
                if (String.IsNullOrEmpty(txtDestination.Text.Trim()))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [use original locaiton].
        /// </summary>
        /// <value><c>true</c> if [use original locaiton]; otherwise, <c>false</c>.</value>
        public bool UseOriginalLocaiton
        {
            get { return rdbOriginalLocation.Checked; }
            set
            {
                if (value)
                    rdbOriginalLocation.Checked = true;
                else
                    rdbSpecificFolder.Checked = true;   
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [overwrite existed files].
        /// </summary>
        /// <value><c>true</c> if [overwrite existed files]; otherwise, <c>false</c>.</value>
        public bool OverwriteExistedFiles
        {
            get
            {
                return chkOverwriteExistedFiles.Checked;
            }
            set
            {
                chkOverwriteExistedFiles.Checked = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [restore only new files].
        /// </summary>
        /// <value><c>true</c> if [restore only new files]; otherwise, <c>false</c>.</value>
        public bool RestoreOnlyNewFiles
        {
            get { return checkRestoreOnlyNewFiles.Checked; }
            set
            {
                checkRestoreOnlyNewFiles.Checked = value;
            }
        }


        /// <summary>
        /// Disables the original location option and selects a specific folder when set.
        /// </summary>
        /// <param name="value">if set to <c>true</c> the original location is disabled.</param>
        public void SetOriginalLocationEnabled(bool value)
        {
            // The argument is inverted: true disables the original-location option and forces a
            // specific folder.
            rdbOriginalLocation.Enabled = !value;

            if (value)
                rdbSpecificFolder.Checked = true;
        }


        /// <summary>
        /// Gets the current step summary text
        /// </summary>
        public override string SummaryText
        {
            get
            {
                var dest = Path;
                // The summary shows a resource string in place of the empty path used for the
                // original location.
                if (UseOriginalLocaiton)
                    dest = Resources.strRestoreDestinationSummaryText;

                return Resources.strDestinationFolder + ": " + dest;
            }
        }

        /// <summary>
        /// Shows or hides the remote computer restore warning.
        /// </summary>
        /// <param name="value">if set to <c>true</c> the warning is shown.</param>
        public void SetRemoteWarningVisible(bool value)
        {
            warningRemoteComputerRestore.Visible = value;
        }

        /// <summary>
        /// Initializes a new instance of the Destination class
        /// </summary>
        public Destination()
        {
            InitializeComponent();
            Title = Resources.strRestoreDesctinationTitle;
            Description = Resources.strRestoreDesctinationDescription;

            // A stored default path switches the step to a specific folder at start-up.
            string defaultPath = AppSettingsStore.GetGlobal().DefaultRestorePath;
            if (!String.IsNullOrEmpty(defaultPath))
            {
                rdbSpecificFolder.Checked = true;
                txtDestination.Text = defaultPath;
            }

            // Called once by hand so the text box and browse button reflect the initial choice;
            // the event is wired only to rdbSpecificFolder, whose CheckedChanged fires for either
            // change of choice.
            DestinationTypeChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Saves the current path as the default restore path
        /// </summary>
        public void SaveDefaultRestorePath()
        {
            // Saves Path as returned, so with the original location chosen an empty string is
            // stored as the default.
            AppSettingsStore.GetGlobal().DefaultRestorePath = Path;
            AppSettingsStore.SaveGlobal();
        }

        private string m_prevDestination = String.Empty;

        /// <summary>
        /// Shows invalid character message
        /// </summary>
        private void ShowMessage()
        {
            if (ParentForm == null)
                return;

            // Places the tooltip two text-box heights below the box's top, converted into the
            // parent form's coordinates, and shows it for 5000 ms.
            Point p = new Point(txtDestination.Location.X, txtDestination.Location.Y + txtDestination.Height * 2);
            p = ParentForm.PointToClient(PointToScreen(p));
            toolTip.Show(Resources.strDestinationPathCannotContainsCharacters, ParentForm, p, 5000);
        }

        /// <summary>
        /// When destination folder browse button pressed
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void OnBrowseFolderPressed(object sender, EventArgs e)
        {
            var fb = new FolderBrowserDialog
                         {
                             Description = Resources.strSelectDestinationForRestore,
                             RootFolder = Environment.SpecialFolder.Desktop,
                             ShowNewFolderButton = true,
                             SelectedPath = txtDestination.Text
                         };

            if (fb.ShowDialog(FindForm()) == DialogResult.OK)
                txtDestination.Text = fb.SelectedPath;
        }

        /// <summary>
        /// When destination path changed
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void OnPathChanged(object sender, EventArgs e)
        {
            // Catches invalid characters that reach the text by any route the key handlers miss;
            // restoring the previous text raises TextChanged again, which then passes and leaves
            // m_prevDestination unchanged.
            foreach (string invalidChar in m_invalidCharacters)
            {
                if (txtDestination.Text.Contains(invalidChar))
                {
                    ShowMessage();
                    txtDestination.Text = m_prevDestination;

                    return;
                }
            }

            // Only text free of invalid characters becomes the value to roll back to.
            m_prevDestination = txtDestination.Text;
            OnChanged();
        }

       /// <summary>
        /// Destination type changed
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void DestinationTypeChanged(object sender, EventArgs e)
        {
            txtDestination.Enabled = rdbSpecificFolder.Checked;
            btnBrowse.Enabled = rdbSpecificFolder.Checked;
            OnChanged();
        }

       /// <summary>
        /// OnKeyDown of destination text
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void OnPathKeyDown(object sender, KeyEventArgs e)
        {
            // Reset on every key so a rejected paste blocks only the KeyPress that follows it.
            m_invalidSymbol = false;

            if (ParentForm == null)
                return;

            // Ctrl+V and Shift+Insert are the paste keys checked; a paste from the context menu is
            // left to OnPathChanged.
            if ((e.KeyCode == Keys.V && e.Control) || (e.KeyCode == Keys.Insert && e.Shift))
            {
                foreach (string invalidChar in m_invalidCharacters)
                {
                    if (Clipboard.GetText().Contains(invalidChar))
                    { 
                        m_invalidSymbol = true;
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// OnKeyPress of destination text, rejects invalid keys
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void OnPathKeyPress(object sender, KeyPressEventArgs e)
        {
            if (ParentForm == null)
                return;

            // Suppresses the character produced by the rejected paste key and shows the message.
            if (m_invalidSymbol)
            {
                e.Handled = true;
                ShowMessage();

                return;
            }

            foreach (string invalidChar in m_invalidCharacters)
            {
                if (e.KeyChar.ToString() == invalidChar)
                {
                    e.Handled = true;
                    ShowMessage();
                    break;
                }
            }
        }

        /// <summary>
        /// Overwrite files checkbox checked event
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event arguments</param>
        private void OverwriteFilesSelected(object sender, EventArgs e)
        {
            // Restoring only new files makes sense only while overwriting is on, so turning
            // overwriting off also clears that option.
            if (chkOverwriteExistedFiles.Checked)
            {
                checkRestoreOnlyNewFiles.Enabled = true;
            }
            else
            {
                checkRestoreOnlyNewFiles.Enabled = false;
                checkRestoreOnlyNewFiles.Checked = false;
            }
        }

        private bool m_invalidSymbol;

        private IContainer components;

        private Label lblDestination;
        private TextBox txtDestination;
        private Button btnBrowse;
        private CheckBox chkUseAsDefault;
        private RadioButton rdbOriginalLocation;
        private RadioButton rdbSpecificFolder;
        private CheckBox chkOverwriteExistedFiles;
        private ToolTip toolTip;
        private Shared.Controls.WarningPrompt warningRemoteComputerRestore;
        private CheckBox checkRestoreOnlyNewFiles;
        private Shared.Controls.NoteControl noteControl1;

        /// <summary>
        /// Release all resources used
        /// </summary>
        /// <param name="disposing">True when res. need dispose</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize component design
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(Destination));
            lblDestination = new Label();
            txtDestination = new TextBox();
            btnBrowse = new Button();
            chkUseAsDefault = new CheckBox();
            rdbOriginalLocation = new RadioButton();
            rdbSpecificFolder = new RadioButton();
            chkOverwriteExistedFiles = new CheckBox();
            toolTip = new ToolTip(components);
            warningRemoteComputerRestore = new Shared.Controls.WarningPrompt();
            checkRestoreOnlyNewFiles = new CheckBox();
            noteControl1 = new Shared.Controls.NoteControl();
            SuspendLayout();
            // 
            // lblDestination
            // 
            resources.ApplyResources(lblDestination, "lblDestination");
            lblDestination.Name = "lblDestination";
            // 
            // txtDestination
            // 
            resources.ApplyResources(txtDestination, "txtDestination");
            txtDestination.Name = "txtDestination";
            txtDestination.TextChanged += OnPathChanged;
            txtDestination.KeyDown += OnPathKeyDown;
            txtDestination.KeyPress += OnPathKeyPress;
            // 
            // btnBrowse
            // 
            resources.ApplyResources(btnBrowse, "btnBrowse");
            btnBrowse.Name = "btnBrowse";
            btnBrowse.UseVisualStyleBackColor = true;
            btnBrowse.Click += OnBrowseFolderPressed;
            // 
            // chkUseAsDefault
            // 
            resources.ApplyResources(chkUseAsDefault, "chkUseAsDefault");
            chkUseAsDefault.Name = "chkUseAsDefault";
            chkUseAsDefault.UseVisualStyleBackColor = true;
            // 
            // rdbOriginalLocation
            // 
            resources.ApplyResources(rdbOriginalLocation, "rdbOriginalLocation");
            rdbOriginalLocation.Checked = true;
            rdbOriginalLocation.Name = "rdbOriginalLocation";
            rdbOriginalLocation.TabStop = true;
            rdbOriginalLocation.UseVisualStyleBackColor = true;
            // 
            // rdbSpecificFolder
            // 
            resources.ApplyResources(rdbSpecificFolder, "rdbSpecificFolder");
            rdbSpecificFolder.Name = "rdbSpecificFolder";
            rdbSpecificFolder.UseVisualStyleBackColor = true;
            rdbSpecificFolder.CheckedChanged += DestinationTypeChanged;
            // 
            // chkOverwriteExistedFiles
            // 
            resources.ApplyResources(chkOverwriteExistedFiles, "chkOverwriteExistedFiles");
            chkOverwriteExistedFiles.Name = "chkOverwriteExistedFiles";
            chkOverwriteExistedFiles.UseVisualStyleBackColor = true;
            chkOverwriteExistedFiles.CheckedChanged += OverwriteFilesSelected;
            // 
            // warningRemoteComputerRestore
            // 
            resources.ApplyResources(warningRemoteComputerRestore, "warningRemoteComputerRestore");
            warningRemoteComputerRestore.BackColor = Color.FromArgb(255, 255, 192);
            warningRemoteComputerRestore.BorderStyle = BorderStyle.FixedSingle;
            warningRemoteComputerRestore.Image = (Image)resources.GetObject("warningRemoteComputerRestore.Image");
            warningRemoteComputerRestore.Name = "warningRemoteComputerRestore";
            // 
            // checkRestoreOnlyNewFiles
            // 
            resources.ApplyResources(checkRestoreOnlyNewFiles, "checkRestoreOnlyNewFiles");
            checkRestoreOnlyNewFiles.Name = "checkRestoreOnlyNewFiles";
            checkRestoreOnlyNewFiles.UseVisualStyleBackColor = true;
            //
            // noteControl1
            // 
            noteControl1.BackColor = Color.Transparent;
            resources.ApplyResources(noteControl1, "noteControl1");
            noteControl1.Name = "noteControl1";
            noteControl1.TabStop = false;
            // 
            // Destination
            // 
            Controls.Add(noteControl1);
            Controls.Add(warningRemoteComputerRestore);
            Controls.Add(checkRestoreOnlyNewFiles);
            Controls.Add(chkOverwriteExistedFiles);
            Controls.Add(rdbSpecificFolder);
            Controls.Add(rdbOriginalLocation);
            Controls.Add(chkUseAsDefault);
            Controls.Add(btnBrowse);
            Controls.Add(txtDestination);
            Controls.Add(lblDestination);
            resources.ApplyResources(this, "$this");
            Name = "Destination";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
