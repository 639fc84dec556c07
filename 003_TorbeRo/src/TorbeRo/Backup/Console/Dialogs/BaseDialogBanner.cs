/*
 * Adds a top banner panel to the base dialog and picks its image by product edition.
 * InitializeComponent first sets a default image. The constructor then replaces it with an
 * edition-specific banner, unless the standard product name is in use or the form is open in the
 * designer. Subclasses reach the panel through the protected bannerPanel field.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Product;

namespace TorbeRo.Backup.Console.Dialogs
{
	public class BaseDialogBanner : BaseDialog
	{
		private IContainer components;

		protected Panel bannerPanel;

		public BaseDialogBanner()
		{
			InitializeComponent();
			// When the standard product name is used, or in the designer, the default image set in
			// InitializeComponent stays. Editions without their own case fall to the generic
			// banner.
			if (!LinkOpener.UseStandardProductName() && !base.DesignMode)
			{
				switch (FeatureFlags.GetProductKind())
				{
				case FeatureFlags.ProductEdition.ExchangeEnterprise:
					bannerPanel.BackgroundImage = Resources.DialogTopBannerEE;
					break;
				case FeatureFlags.ProductEdition.SystemImage:
					bannerPanel.BackgroundImage = Resources.DialogTopBannerSystemImage;
					break;
				case FeatureFlags.ProductEdition.SqlServer:
					bannerPanel.BackgroundImage = Resources.DialogTopBannerSQL;
					break;
				case FeatureFlags.ProductEdition.SbsBackup:
					bannerPanel.BackgroundImage = Resources.DialogTopBannerSBS;
					break;
				case FeatureFlags.ProductEdition.StandardEdition:
					bannerPanel.BackgroundImage = Resources.DialogTopBannerSE;
					break;
				case FeatureFlags.ProductEdition.Exchange:
					bannerPanel.BackgroundImage = Resources.DialogTopBannerExchange;
					break;
				default:
					bannerPanel.BackgroundImage = Resources.DialogTopBanner;
					break;
				}
			}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseDialogBanner));
			this.bannerPanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			resources.ApplyResources(this.bannerPanel, Localization.ResourceKeys.PanelName());
			this.bannerPanel.BackgroundImage = global::TorbeRo.Backup.Console.Properties.Resources.about;
			this.bannerPanel.Name = Localization.ResourceKeys.PanelName();
			resources.ApplyResources(this, Localization.ResourceKeys.FormResourceKey());
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.bannerPanel);
			this.Name = Localization.ResourceKeys.FormName();
			this.Controls.SetChildIndex(this.bannerPanel, 0);
			this.ResumeLayout(false);
		}
	}
}
