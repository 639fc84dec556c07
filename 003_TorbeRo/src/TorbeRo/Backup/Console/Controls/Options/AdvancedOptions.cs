using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Controls.Options
{
    /// <summary>
    /// "Advanced" tab of the options dialog: the engine settings no other page edits – the
    /// priority of the backup process, whether the machine may sleep during a run, the number of
    /// simultaneous transfers (0 = one per processor), the chunk size and the temporary folder.
    /// The dialog saves EngineSettings after the pages.
    /// </summary>
    public class AdvancedOptions : BaseOptions
    {
        /// <summary>
        /// The combo box holds these values in this order, so an entry's SelectedIndex is its index
        /// here. Reordering the array changes which priority an index saves. Realtime is not
        /// offered.
        /// </summary>
        private static readonly ProcessPriorityClass[] Priorities =
        {
            ProcessPriorityClass.Idle, ProcessPriorityClass.BelowNormal, ProcessPriorityClass.Normal,
            ProcessPriorityClass.AboveNormal, ProcessPriorityClass.High
        };

        private readonly Label lblPriority;
        private readonly ComboBox cmbPriority;
        private readonly CheckBox chkPreventSleep;
        private readonly Label lblThreads;
        private readonly NumericUpDown nudThreads;
        private readonly Label lblChunkSize;
        private readonly NumericUpDown nudChunkSizeKB;
        private readonly Label lblTempFolder;
        private readonly TextBox txtTempFolder;
        private readonly Button btnBrowseTemp;

        public AdvancedOptions()
        {
            lblPriority = new Label { Name = "lblPriority", Text = "lblPriority", Location = new Point(8, 75), Size = new Size(180, 20) };
            cmbPriority = new ComboBox { Name = "cmbPriority", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(194, 72), Size = new Size(160, 21) };
            // Items are added in array order so that Priorities[SelectedIndex] maps a selection
            // back to its priority.
            foreach (ProcessPriorityClass priority in Priorities)
                cmbPriority.Items.Add(priority.ToString());
            chkPreventSleep = new CheckBox { Name = "chkPreventSleep", Text = "chkPreventSleep", Location = new Point(8, 104), Size = new Size(400, 20) };
            lblThreads = new Label { Name = "lblThreads", Text = "lblThreads", Location = new Point(8, 135), Size = new Size(180, 20) };
            nudThreads = new NumericUpDown { Name = "nudThreads", Minimum = 0, Maximum = 99, Location = new Point(194, 132), Size = new Size(80, 20) };
            lblChunkSize = new Label { Name = "lblChunkSize", Text = "lblChunkSize", Location = new Point(8, 165), Size = new Size(180, 20) };
            // The arrows step 1024 KB at a time, but typed values between the steps are kept.
            nudChunkSizeKB = new NumericUpDown { Name = "nudChunkSizeKB", Minimum = 0, Maximum = 5242880, Increment = 1024, Location = new Point(194, 162), Size = new Size(100, 20) };
            lblTempFolder = new Label { Name = "lblTempFolder", Text = "lblTempFolder", Location = new Point(8, 195), Size = new Size(180, 20) };
            txtTempFolder = new TextBox { Name = "txtTempFolder", Location = new Point(194, 192), Size = new Size(300, 20) };
            btnBrowseTemp = new Button { Name = "btnBrowseTemp", Text = "btnBrowseTemp", Location = new Point(500, 190), Size = new Size(90, 24) };
            btnBrowseTemp.Click += btnBrowseTemp_Click;
            Controls.AddRange(new Control[] { lblPriority, cmbPriority, chkPreventSleep, lblThreads, nudThreads, lblChunkSize, nudChunkSizeKB, lblTempFolder, txtTempFolder, btnBrowseTemp });

            // These handlers are attached once and stay attached. Loading values in PreInit fires
            // them, which is why PreInit clears m_changed at the end.
            cmbPriority.SelectedIndexChanged += OnValueChanged;
            chkPreventSleep.CheckedChanged += OnValueChanged;
            nudThreads.ValueChanged += OnValueChanged;
            nudChunkSizeKB.ValueChanged += OnValueChanged;
            txtTempFolder.TextChanged += OnValueChanged;
        }

        public override void PreInit()
        {
            EngineSettings settings = EngineSettings.Instance;
            // A stored priority outside the list, such as RealTime, shows as Normal. Saving the
            // page then writes Normal back.
            int index = Array.IndexOf(Priorities, settings.Priority);
            cmbPriority.SelectedIndex = index >= 0 ? index : Array.IndexOf(Priorities, ProcessPriorityClass.Normal);
            chkPreventSleep.Checked = settings.PreventSleepMode;
            // NumericUpDown.Value throws outside Minimum..Maximum, so the stored value is clamped
            // first. For example, 150 stored transfers shows as 99 and is saved as 99.
            nudThreads.Value = Math.Max(nudThreads.Minimum, Math.Min(nudThreads.Maximum, settings.MaximumSimultaneousTransfers));
            nudChunkSizeKB.Value = Math.Max(nudChunkSizeKB.Minimum, Math.Min(nudChunkSizeKB.Maximum, settings.ChunkSizeKB));
            txtTempFolder.Text = settings.MemoryManagerTemporaryFolder ?? string.Empty;
            // Loading the values above fired the change handlers, so the page starts unchanged
            // only after this reset.
            m_changed = false;
        }

        public override bool Validate()
        {
            EngineSettings settings = EngineSettings.Instance;
            // With no selection (-1), the stored priority is left as it was.
            if (cmbPriority.SelectedIndex >= 0)
                settings.Priority = Priorities[cmbPriority.SelectedIndex];
            settings.PreventSleepMode = chkPreventSleep.Checked;
            // 0 is stored as is and means one transfer per processor.
            settings.MaximumSimultaneousTransfers = (int)nudThreads.Value;
            settings.ChunkSizeKB = (long)nudChunkSizeKB.Value;
            // A blank field is stored as an empty string, not null.
            settings.MemoryManagerTemporaryFolder = txtTempFolder.Text.Trim();
            return base.Validate();
        }

        private void btnBrowseTemp_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = txtTempFolder.Text;
                // FindForm() is the owner, so the browser stays modal to the dialog hosting this
                // page.
                if (dlg.ShowDialog(FindForm()) == DialogResult.OK)
                    txtTempFolder.Text = dlg.SelectedPath;
            }
        }
    }
}
