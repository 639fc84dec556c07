/*
 * Wizard step that exposes block-level backup choices as properties backed directly by its
 * designer checkboxes. UseDifferential and ForceUseVss read and write the Checked states, while
 * IsSupportDifferential also enables or disables the differential checkbox.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;

namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
    [System.Reflection.Obfuscation]
    public partial class BlockLevelOptions : WizardStep
    {
        /// <summary>
        /// Written only by IsSupportDifferential, so it matches the differential checkbox's Enabled
        /// state.
        /// </summary>
        private bool m_isSupportDifferential;

        public bool UseDifferential
        {
            get
            {
                return chkUseDifferential.Checked;
            }

            set
            {
                chkUseDifferential.Checked = value;
            }
        }

        public bool ForceUseVss
        {
            get
            {
                return chkUseVSS.Checked;
            }

            set
            {
                chkUseVSS.Checked = value;
            }
        }


        public bool IsSupportDifferential
        {
            get { return m_isSupportDifferential; }
            set
            {
                m_isSupportDifferential = value;
                // Disabling leaves Checked unchanged, so UseDifferential can still return true.
                chkUseDifferential.Enabled = value;
            }
        }

        public BlockLevelOptions()
        {
            // Must run before any property is used, since every property reads or writes the
            // checkboxes it creates.
            InitializeComponent();
        }
    }
}
