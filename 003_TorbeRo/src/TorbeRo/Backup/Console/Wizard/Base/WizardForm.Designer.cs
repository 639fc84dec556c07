using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TorbeRo.Backup.Product;

namespace TorbeRo.Backup.Console.Wizard.Base {
    public class WizardForm : TorbeRo.Wizard.BaseWizardForm {

        #region Constructors

        public WizardForm() {
            this.InitializeComponent();
            this.BackupConstructor();
        }

        private void BackupConstructor() {
            this.Icon = ConsoleActions.AppIcon();

            //Replace default images for right top banner and left panel
            this.topRightBannerImage.Image = Resources.WizardBannerRightImage;
            this.panelLeft.BackgroundImage = Resources.WizardLeftPanel;

            //Replacing default images for wizard steps panel
            this.SelectedImage = Properties.Resources.current;
            this.CompletedImage = Properties.Resources.passed;
            this.AvailableImage = Properties.Resources.available;
            this.UnavailableImage = Properties.Resources.dizable;
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WizardForm));
            ((ISupportInitialize)(this.topRightBannerImage)).BeginInit();
            this.SuspendLayout();
            // 
            // panelLeft
            // 
            this.panelLeft.BackgroundImage = Properties.Resources.WizardLeftPanel;
            resources.ApplyResources(this.panelLeft, "panelLeft");
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            // 
            // topRightBannerImage
            // 
            resources.ApplyResources(this.topRightBannerImage, "topRightBannerImage");
            this.topRightBannerImage.Image = Properties.Resources.WizardBannerRightImage;
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.SizeChanged += new System.EventHandler(this.OnDescriptionSizeChanged);
            // 
            // WizardForm
            // 
            resources.ApplyResources(this, "$this");
            this.ImageLeft = Properties.Resources.WizardLeftPanel;
            this.Name = "WizardForm";
            this.TopRightBannerImage = Properties.Resources.WizardBannerRightImage;
            ((ISupportInitialize)(this.topRightBannerImage)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private void OnDescriptionSizeChanged(object sender, System.EventArgs e) {
        }

        internal void RaiseWizardChanged() {
            this.FinishButtonClick(this, System.EventArgs.Empty);
        }

        /// <summary>Moves the wizard on as its Next/Finish button does.</summary>
        private void FinishButtonClick(object sender, System.EventArgs e) {
            this.NextClicked(sender, e);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components=null;
    }
}
