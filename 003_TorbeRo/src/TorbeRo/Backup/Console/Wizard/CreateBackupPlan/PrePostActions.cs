/*
 * Wizard page for a command run before the backup and one run after it. Each is edited in a
 * SpecifyActionControl with an enable box, a command-line text box and two radio buttons. The
 * Actions setter keeps the BackupActionPre and BackupActionPost objects it is given and loads them
 * into the controls. The getter writes the control state back into those same objects, creating
 * new ones when none were given. A browse handler shared by both controls swaps the program part
 * of the command line for a chosen file while keeping its arguments. IsValid and SummaryText read
 * the controls directly.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Engine.Plan;

namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
    [Obfuscation]
    public class PrePostActions : WizardStep
    {
        /// <summary>
        /// Kept between set and get so that the getter returns the caller's objects. Only Enabled,
        /// FullCommandLine and one failure flag are overwritten, and any other state on them is
        /// kept.
        /// </summary>
        private BackupActionPre m_pre;
        private BackupActionPost m_post;

        private System.ComponentModel.IContainer components;
        private SpecifyActionControl preAction;
        private PictureBox pictureBox;
        private SpecifyActionControl postAction;
        private OpenFileDialog openFileDialog;

        public PrePostActions()
        {
            InitializeComponent();
        }

        public Actions Actions
        {
            get
            {
                // A new Actions wrapper is made on every call, but its Pre and Post are the stored
                // objects, so the caller's objects are updated too.
                Actions actions = new Actions();

                if (m_pre == null)
                    m_pre = new BackupActionPre();

                actions.Pre = m_pre;
                actions.Pre.Enabled = preAction.CheckBoxChecked;
                actions.Pre.FullCommandLine = preAction.TextBoxText;
                // For the pre action, radio button 1 means stop the backup when the command fails.
                actions.Pre.TerminateOnFailure = preAction.RadioButton1Checked;

                if (m_post == null)
                    m_post = new BackupActionPost();

                actions.Post = m_post;
                actions.Post.Enabled = postAction.CheckBoxChecked;
                actions.Post.FullCommandLine = postAction.TextBoxText;
                // For the post action, radio button 2 means run even when the backup failed. The
                // setter and SummaryText use the same mapping.
                actions.Post.RunOnBackupFailure = postAction.RadioButton2Checked;

                return actions;
            }
            set
            {
                // A null value leaves both the controls and the stored objects unchanged.
                if (value == null)
                    return;

                // Stored even when null; the getter then creates fresh objects.
                m_pre = value.Pre;
                m_post = value.Post;

                // When Pre is null, the pre controls keep whatever they showed before.
                if (value.Pre != null)
                {
                    preAction.CheckBoxChecked = value.Pre.Enabled;
                    // Command and arguments are joined back into one line, because the control has
                    // a single text box.
                    preAction.TextBoxText =
                        CombineApplicationPathAndArguments
                            (value.Pre.CommandLine, value.Pre.Arguments);

                    if (value.Pre.TerminateOnFailure)
                    {
                        preAction.RadioButton1Checked = true;
                    }
                    else
                    {
                        preAction.RadioButton2Checked = true;
                    }
                }

                if (value.Post != null)
                {
                    postAction.CheckBoxChecked = value.Post.Enabled;
                    postAction.TextBoxText =
                        CombineApplicationPathAndArguments
                            (value.Post.CommandLine, value.Post.Arguments);

                    if (value.Post.RunOnBackupFailure)
                    {
                        postAction.RadioButton2Checked = true;
                    }
                    else
                    {
                        postAction.RadioButton1Checked = true;
                    }
                }
            }
        }

        // We store preCmdLine + " " + preCmdArgs in preAction.TextBox
        public static string CombineApplicationPathAndArguments(string path, string args)
        {
            // A path containing a space is quoted and the arguments follow after one space. For
            // example, "my tool.exe" with "-v" gives "\"my tool.exe\" -v", while "app.exe" with
            // null or "" gives "app.exe".
            string cmdLine = path;

            if (cmdLine.Contains(" "))
            {
                cmdLine = String.Format("\"{0}\"", cmdLine);
            }

            if (String.IsNullOrEmpty(args))
            {
                return cmdLine;
            }
            return cmdLine + " " + args;
        }

        public override bool IsValid
        {
            get
            {
                // An action that is enabled but has only whitespace as its command makes the page
                // invalid. A disabled action may be left empty.
                if (preAction.CheckBoxChecked && String.IsNullOrEmpty(preAction.TextBoxText.Trim())) return false;
                if (postAction.CheckBoxChecked && String.IsNullOrEmpty(postAction.TextBoxText.Trim())) return false;
                return true;
            }
        }

        public override string SummaryText
        {
            get
            {
                // When the page is disabled, the summary is only this message plus a line break.
                if (!Enabled)
                    return Resources.strPrePostActionsSummaryActions_are_not_available_for_real_time_backup +
                        Environment.NewLine;

                string summary = String.Empty;
                if (preAction.CheckBoxChecked)
                {
                    // Each enabled action adds a heading, a tab-indented command line and a
                    // tab-indented failure rule, each ending with a line break.
                    summary = Resources.strPrePostActionsSummaryExecuteBefore + Environment.NewLine + "\t";
                    summary += preAction.TextBoxText + Environment.NewLine + "\t";
                    if (preAction.RadioButton1Checked)
                    {
                        summary += Resources.strPrePostActionsSummaryExitIfActionFailed + Environment.NewLine;
                    }
                    else
                    {
                        summary += Resources.strPrePostActionsSummaryContinueifActionFailed + Environment.NewLine;
                    }
                }
                if (postAction.CheckBoxChecked)
                {
                    summary += Resources.strPrePostActionsSummaryExecuteAfter + Environment.NewLine + "\t";
                    summary += postAction.TextBoxText + Environment.NewLine + "\t";
                    // Radio button 1 means run only after a completed backup, matching
                    // RunOnBackupFailure being false.
                    if (postAction.RadioButton1Checked)
                    {
                        summary += Resources.strPrePostActionsSummaryExecuteIfBackupCompleted + Environment.NewLine;
                    }
                    else
                    {
                        summary += Resources.strPrePostActionsSummaryExecuteInAnyCase + Environment.NewLine;
                    }
                }
                return summary;
            }
        }

        private void action_btnBrowseClick(object sender, EventArgs e)
        {
            // Both SpecifyActionControl instances share this handler, so sender tells which one to
            // update.
            SpecifyActionControl action = (SpecifyActionControl)sender;
            // The handler reads element 0 as the program path and element 1 as its arguments.
            String[] args = BackupAction.SplitApplicationPathAndArguments(action.TextBoxText);

            String rootDirectory = String.Empty;
            String fileName = String.Empty;
            // The Path methods can throw on a malformed path. The dialog then starts in the
            // Program Files folder.
            try
            {
                if (!String.IsNullOrEmpty((string)args.GetValue(0)))
                {
                    rootDirectory = System.IO.Path.GetDirectoryName((string)args.GetValue(0));
                    fileName = System.IO.Path.GetFileName((string)args.GetValue(0));
                }
            }
            catch
            {
                rootDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }

            // With an empty command, both values are empty and the dialog opens at its default
            // location.
            openFileDialog.InitialDirectory = rootDirectory;
            openFileDialog.FileName = fileName;

            // Cancelling leaves the text box as it was.
            if (openFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            string cmdLine = openFileDialog.FileName;

            // Uses the same quoting rule as CombineApplicationPathAndArguments.
            if (cmdLine.Contains(" "))
            {
                cmdLine = String.Format("\"{0}\"", cmdLine);
            }

            // The old arguments are added back, so "old.exe -x" followed by picking "new.exe"
            // gives "new.exe -x".
            if (!String.IsNullOrEmpty((string)args.GetValue(1)))
            {
                cmdLine += " " + (string)args.GetValue(1);
            }

            action.TextBoxText = cmdLine;
        }

        private void action_Changed(object sender, EventArgs e)
        {
            // Any edit in either action control marks the page changed.
            OnChanged();
        }

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrePostActions));
            this.preAction = new TorbeRo.Backup.Console.Controls.SpecifyActionControl();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.postAction = new TorbeRo.Backup.Console.Controls.SpecifyActionControl();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // preAction
            // 
            this.preAction.CheckBoxChecked = false;
            resources.ApplyResources(this.preAction, "preAction");
            this.preAction.Name = "preAction";
            this.preAction.RadioButton1Checked = true;
            this.preAction.RadioButton2Checked = false;
            this.preAction.TextBoxText = "";
            this.preAction.btnBrowseClick += new System.EventHandler(this.action_btnBrowseClick);
            this.preAction.Changed += new System.EventHandler(this.action_Changed);
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Image = global::TorbeRo.Backup.Console.Properties.Resources.BackupWelcome;
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // postAction
            // 
            this.postAction.CheckBoxChecked = false;
            resources.ApplyResources(this.postAction, "postAction");
            this.postAction.Name = "postAction";
            this.postAction.RadioButton1Checked = true;
            this.postAction.RadioButton2Checked = false;
            this.postAction.TextBoxText = "";
            this.postAction.btnBrowseClick += new System.EventHandler(this.action_btnBrowseClick);
            this.postAction.Changed += new System.EventHandler(this.action_Changed);
            // 
            // openFileDialog
            // 
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            this.openFileDialog.RestoreDirectory = true;
            // 
            // PrePostActions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.postAction);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.preAction);
            this.Name = "PrePostActions";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
