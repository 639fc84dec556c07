/*
 * An options page that shows the folder holding the engine's database file and the file's size,
 * with buttons to shrink the database, reassign the repository and move the settings folder.
 * Shrinking runs in a ProgressForm whose DoWork calls BaseDatabaseUtil.ShrinkDatabase. Each
 * progress message updates the dialog and is kept in strErrorMessage, which becomes the text of
 * the completion box. Moving the folder writes the quoted path into a config file beside the
 * running assembly, reloads EngineSettings and shows the new path. The page always reports itself
 * as initialized, changed and valid.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using TorbeRo.Backup.Console.Controls.Options;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using static TorbeRo.Backup.Engine.PlanHistory.SqliteDatabaseAccessor;
using ShrinkProgressEventArgs = MessageEventArgs;

    namespace TorbeRo.Backup.Console.Controls.Options
    {
        public class RepositoryOptions : BaseOptions
        {
            /// <summary>
            /// Non-null only while btnShrink_Click runs; the progress callback checks it and drops
            /// messages that arrive at other times.
            /// </summary>
            private ProgressForm workingDialog;
            private IContainer components;
            private Label databaseSize;
            private Label lblPath;
            private TextBox tbPath;
            private Button btnOpenSettingsFolder;
            private Button btnShrink;
            private Button btnReassignRepo;
            private FolderBrowserDialog folderBrowserDialog;

            /// <summary>
            /// Holds the latest shrink progress message, not only error text.
            /// </summary>
            private string strErrorMessage = string.Empty;

            public RepositoryOptions()
            {
                InitializeComponent();
            }

            public override bool IsInit
            {
                get { return true; }
            }

            public override bool IsChanged
            {
                get { return true; }
            }

            public override bool IsValid { get { return true; } }

            private void ShowDatabaseInformation()
            {
                try
                {
                    // A missing database file leaves the label's text as it was; other failures
                    // are logged and also leave the text unchanged.
                    databaseSize.Text = string.Format(Resources.AdvancedOptions_CurrentDatabaseSize, BackupTypeNames.FormatSize(new DatabaseFile(EngineSettings.CurrentDatabaseFilePath).Length));
                }
                catch (FileNotFoundException)
                { }
                catch (Exception exception)
                {
                    Log.ErrorWithException("Failed to read the database size", exception);
                }
            }

            public override void PreInit()
            {
                Log.Debug2("PreInit");

                InitializeDatabasePath();
                btnOpenSettingsFolder.FlatStyle = FlatStyle.System;
                ButtonStyler.SendFlatStyle(btnOpenSettingsFolder, true);
                ShowDatabaseInformation();
            }

            private void InitializeDatabasePath()
            {
                tbPath.Text = Path.GetDirectoryName(EngineSettings.CurrentDatabaseFilePath);
            }

            public override bool Validate()
            {
                Log.Debug2("Validate");

                return true;
            }

            private void BackgroundWorker_DoWork(Object sender, DoWorkEventArgs e)
            {
                BaseDatabaseUtil.ShrinkDatabase(Database_ShrinkProgress);
            }

            private void Database_ShrinkProgress(object sender, ShrinkProgressEventArgs e)
            {
                if (workingDialog != null)
                {
                    // Progress stays at 0 because the bar is in marquee style and shows no
                    // percentage.
                    workingDialog.UpdateProgress(0, e.Message);
                    strErrorMessage = e.Message;
                }
            }

            private void btnShrink_Click(object sender, EventArgs e)
            {
                try
                {
                    workingDialog = new ProgressForm();
                    workingDialog.HideCancelButton();
                    workingDialog.Text = Resources.AdvancedOptions_ShrinkDialogText;
                    workingDialog.DoWork = BackgroundWorker_DoWork;
                    workingDialog.SetProgressStyle(ProgressBarStyle.Marquee);
                    workingDialog.ShowProgress(this);
                    // The box text is the last message the shrink reported; after that the size
                    // label is read again.
                    MessageBox.Show(FindForm(), strErrorMessage, Resources.AdvancedOptions_ShrinkCompleted, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ShowDatabaseInformation();
                }
                catch (Exception ex)
                {
                    Log.ErrorWithException("Failed to shrink the database", ex);
                    ConsoleActions.ShowError(ex);
                }
                finally
                {
                    // Cleared in finally, so callbacks that arrive after the click no longer touch
                    // the dialog.
                    workingDialog = null;
                }
            }

            private void btnReassignRepo_Click(object sender, EventArgs ea)
            {
                ConsoleActions.ShowUpdateRepository(null);
            }

            private void Browse_Click(object sender, EventArgs e)
            {
                try
                {
                    folderBrowserDialog.SelectedPath = tbPath.Text;

                    if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        // Trailing backslashes are trimmed from both paths and case is ignored, so
                        // C:\Settings\ equals c:\settings and nothing is written.
                        string selectedPath = folderBrowserDialog.SelectedPath.TrimEnd('\\');
                        if (string.Compare(selectedPath, tbPath.Text.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            Cursor = Cursors.WaitCursor;
                            EngineController.WaitForFileRelease();
                            Log.InfoFormat4("Settings folder changed to {0}", folderBrowserDialog.SelectedPath);

                            var helper = new SettingsFileWriter();

                            // The config file sits in the folder of the executing assembly.
                            helper.SetFilePath(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), EngineConstants.ConfigFileName));
                            // The value written is the selected path, untrimmed, wrapped in double
                            // quotes.
                            helper.SetOption(String.Format("\"{0}\"", folderBrowserDialog.SelectedPath, EngineSettings.DefaultSettingsFolder));
                            helper.SaveSettings();
                            // Settings are reloaded first so that tbPath shows the directory of
                            // the new database file path.
                            EngineSettings.RefreshEngineSettings();
                            InitializeDatabasePath();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.ErrorWithException("Failed to change the settings folder", ex);
                    // The cursor is reset before the error box appears, and finally resets it
                    // again on every path.
                    Cursor = Cursors.Arrow;
                    ConsoleActions.ShowError(ex);
                }
                finally
                {
                    Cursor = Cursors.Arrow;
                }
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

            private void InitializeComponent()
            {
                var resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoryOptions));
                databaseSize = new Label();
                lblPath = new Label();
                tbPath = new TextBox();
                btnOpenSettingsFolder = new Button();
                btnShrink = new Button();
                btnReassignRepo = new Button();
                folderBrowserDialog = new FolderBrowserDialog();
                ((ISupportInitialize)pictureBox).BeginInit();
                SuspendLayout();
                // 
                // lblDescription
                // 
                resources.ApplyResources(lblDescription, "lblDescription");
                // 
                // line
                // 
                resources.ApplyResources(line, "line");
                // 
                // databaseSize
                // 
                resources.ApplyResources(databaseSize, "databaseSize");
                databaseSize.Name = "databaseSize";
                // 
                // lblPath
                // 
                resources.ApplyResources(lblPath, "lblPath");
                lblPath.Name = "lblPath";
                // 
                // tbPath
                // 
                resources.ApplyResources(tbPath, "tbPath");
                tbPath.Name = "tbPath";
                tbPath.ReadOnly = true;
                // 
                // btnOpenSettingsFolder
                // 
                resources.ApplyResources(btnOpenSettingsFolder, "btnOpenSettingsFolder");
                btnOpenSettingsFolder.Name = "btnOpenSettingsFolder";
                btnOpenSettingsFolder.UseVisualStyleBackColor = true;
                btnOpenSettingsFolder.Click += Browse_Click;
                // 
                // btnShrink
                // 
                resources.ApplyResources(btnShrink, "btnShrink");
                btnShrink.Name = "btnShrink";
                btnShrink.UseVisualStyleBackColor = true;
                btnShrink.Click += btnShrink_Click;
                // 
                // btnReassignRepo
                // 
                resources.ApplyResources(btnReassignRepo, "btnReassignRepo");
                btnReassignRepo.Name = "btnReassignRepo";
                btnReassignRepo.UseVisualStyleBackColor = true;
                btnReassignRepo.Click += btnReassignRepo_Click;
                // 
                // RepositoryOptions
                // 
                AutoScaleMode = AutoScaleMode.Inherit;
                Controls.Add(databaseSize);
                Controls.Add(btnShrink);
                Controls.Add(btnReassignRepo);
                Controls.Add(btnOpenSettingsFolder);
                Controls.Add(lblPath);
                Controls.Add(tbPath);
                Name = "RepositoryOptions";
                resources.ApplyResources(this, "$this");
                Controls.SetChildIndex(tbPath, 0);
                Controls.SetChildIndex(lblPath, 0);
                Controls.SetChildIndex(btnOpenSettingsFolder, 0);
                Controls.SetChildIndex(btnReassignRepo, 0);
                Controls.SetChildIndex(btnShrink, 0);
                Controls.SetChildIndex(databaseSize, 0);
                Controls.SetChildIndex(line, 0);
                Controls.SetChildIndex(pictureBox, 0);
                Controls.SetChildIndex(lblDescription, 0);
                ((ISupportInitialize)pictureBox).EndInit();
                ResumeLayout(false);
                PerformLayout();
            }
        }
    }
