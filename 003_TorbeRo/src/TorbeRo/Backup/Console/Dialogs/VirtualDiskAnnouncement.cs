/*
 * Borderless announcement window that shows a caller-supplied image as its background, with a
 * close button and a "don't show" checkbox. ShowAnnouncement creates one, shows it modally and
 * returns whether the checkbox was left unchecked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using System.Resources;

namespace TorbeRo.Backup.Console.Dialogs
{
    public class VirtualDiskAnnouncement : Form
    {
        private IContainer components;
        private Button btnClose;
        private CheckBox cbDontShow;

        /// <summary>
        /// Gets a value indicating whether the announcement should be shown again.
        /// </summary>
        /// <returns><c>true</c> if "don't show" is not checked; otherwise, <c>false</c>.</returns>
        public bool ShouldShow()
        {
            return !this.cbDontShow.Checked;
        }

        public VirtualDiskAnnouncement()
        {
            this.InitializeComponent();
            Text = EngineSettings.ProductName;

            Icon = ConsoleActions.AppIcon();
        }

        public static bool ShowAnnouncement(IWin32Window owner, Image image)
        {
            VirtualDiskAnnouncement form = new VirtualDiskAnnouncement();
            form.BackgroundImage = image;
            // ShowDialog returns once the close button ends the dialog; that button is also the
            // CancelButton, so Esc closes it too. The checkbox is read afterwards from the closed
            // form.
            form.ShowDialog(owner);
            return form.ShouldShow();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VirtualDiskAnnouncement));
            this.btnClose = new Button();
            this.cbDontShow = new CheckBox();
            this.SuspendLayout();
            resources.ApplyResources(this.btnClose, Localization.ResourceKeys.Fe());
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Name = Localization.ResourceKeys.Fe();
            this.btnClose.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.cbDontShow, Localization.ResourceKeys.lK());
            this.cbDontShow.BackColor = Color.Transparent;
            this.cbDontShow.Name = Localization.ResourceKeys.lK();
            this.cbDontShow.UseVisualStyleBackColor = false;
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.cbDontShow);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = Localization.ResourceKeys.lk();
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
