/*
 * Defines the wizard's opening step: a white WizardStep with no top panel, laid out from its own
 * resources and labelled in navigation by the strWelcome resource.
 */
namespace TorbeRo.Wizard
{
    using System.ComponentModel;
    using System.Drawing;
    using Localization;
    using SR = global::TorbeRo.Wizard.Properties.Resources;

    public class WelcomeStep : WizardStep
    {
        private IContainer components;
 
        public WelcomeStep()
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so it replaces any NavigationText the applied
            // resources set.
            NavigationText = SR.strWelcome;
        }

        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            ComponentResourceManager l_Resources = new ComponentResourceManager( typeof( WelcomeStep ) );
            this.SuspendLayout();
            l_Resources.ApplyResources( this, StringTable.GetString17() );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Name = StringTable.GetString21();
            this.ShowTopPanel = false;
            this.ResumeLayout( false );
        }
    }
}
