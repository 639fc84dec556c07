using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Dialogs
{
    /// <summary>
    ///     Base class for our all dialogs
    /// </summary>
    public class BaseDialog : Form
    {
        #region Constructors

        /// <summary>
        ///     Default constructor for Designer support
        /// </summary>
        public BaseDialog()
        {
            // InitializeComponent runs first, so the icon set below is not overwritten when
            // resources are applied.
            InitializeComponent();
            // The application icon is set only when LinkOpener.IsDialog() returns false; otherwise
            // the form keeps the icon it got from its resources.
            if (!LinkOpener.IsDialog())
            {
                Icon = ConsoleActions.AppIcon();
            }
            // Subscribed before the derived dialog's own OK handler (see MonoDialogResult).
            if (MonoDialogResult != null)
            {
                btnOK.Click += delegate { if (monoAcceptResult != DialogResult.None) MonoDialogResult.SetValue(this, monoAcceptResult); };
            }
        }

        #endregion

        #region methods

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless container-owned components are added, so the check is
            // required.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        ///     Mono's form field behind DialogResult (null elsewhere). Mono closes a modal form as soon as an OK
        ///     button sets its DialogResult, before the button's Click handlers run, so a handler that sets
        ///     DialogResult.None to keep the dialog open cannot. Under Mono the OK button's result is therefore
        ///     given to the form quietly before the dialog's own handlers, and the form closes after them
        ///     unless one of them set DialogResult.None.
        /// </summary>
        private static readonly FieldInfo MonoDialogResult = typeof(Form).GetField("dialog_result", BindingFlags.NonPublic | BindingFlags.Instance);

        private DialogResult monoAcceptResult = DialogResult.None;

        protected override void OnLoad(System.EventArgs e)
        {
            if (MonoDialogResult != null && btnOK.DialogResult != DialogResult.None)
            {
                monoAcceptResult = btnOK.DialogResult;
                btnOK.DialogResult = DialogResult.None;
                btnOK.Click += delegate { if (DialogResult != DialogResult.None) DialogResult = DialogResult; };
            }
            base.OnLoad(e);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseDialog));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.bottomLine = new System.Windows.Forms.Label();
            this.ButtonsPanel = new System.Windows.Forms.Panel();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            this.bottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.bottomLine.Name = "bottomLine";
            // 
            // ButtonsPanel
            // 
            this.ButtonsPanel.Controls.Add(this.bottomLine);
            this.ButtonsPanel.Controls.Add(this.btnCancel);
            this.ButtonsPanel.Controls.Add(this.btnOK);
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            this.ButtonsPanel.Name = "ButtonsPanel";
            // 
            // BaseDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.ButtonsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseDialog";
            this.ShowInTaskbar = false;
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        ///     Cancel button
        /// </summary>
        protected System.Windows.Forms.Button btnCancel;

        /// <summary>
        ///     Ok button
        /// </summary>
        protected System.Windows.Forms.Button btnOK;

        /// <summary>
        ///     Control we use to draw line just above Ok and Cancel buttons
        /// </summary>
        protected System.Windows.Forms.Label bottomLine;

        /// <summary>
        ///     Panel with Ok/Cancel buttons
        /// </summary>
        protected System.Windows.Forms.Panel ButtonsPanel;
    }
}
