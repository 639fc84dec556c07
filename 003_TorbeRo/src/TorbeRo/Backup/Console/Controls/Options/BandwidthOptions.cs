/*
 * Edits the global and local bandwidth limits and a list of bandwidth schedules held in the engine
 * settings. PreInit copies the settings into the two speed controls, the checkbox and the list,
 * where each item's Tag holds its schedule object. Validate writes them all back, so PreInit must
 * run first, or the stored schedules are replaced by an empty list. The add, edit and delete
 * handlers change only the list, and ScheduleChange keeps the buttons enabled to match the
 * checkbox and the selection.
 */
using System;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Utils.Schedule;

namespace TorbeRo.Backup.Console.Controls.Options
{
    public partial class BandwidthOptions : BaseOptions
    {
        #region ctor
        public BandwidthOptions()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// All three properties always return true; IsValid also records this in m_isValid.
        /// </summary>
        public override bool IsInit
        {
            get { return true; }
        }

        public override bool IsChanged
        {
            get { return true; }
        }

        public override bool IsValid
        {
            get
            {
                m_isValid = true;
                return true;
            }
        }

        #region public methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void PreInit()
        {
            // Unlimited is the inverse of the enabled flag stored in settings.
            ctlTransferOption.Unlimited = !EngineSettings.Instance.Bandwidth.BandwidthLimitEnabled;
            ctlTransferOption.MaxSpeed = EngineSettings.Instance.Bandwidth.BandwidthLimit;
            ctlTransferLocalOption.Unlimited = !EngineSettings.Instance.Bandwidth.BandwidthLocalLimitEnabled;
            ctlTransferLocalOption.MaxSpeed = EngineSettings.Instance.Bandwidth.BandwidthLocalLimit;

            chkScheduleTransferSpeed.Checked = EngineSettings.Instance.UseBandwidthSchedule;
            foreach (BandwidthSchedule schedule in EngineSettings.Instance.BandwidthSchedule)
            {
                var item = new System.Windows.Forms.ListViewItem(schedule.ToString());
                item.Tag = schedule;
                lvSchedule.Items.Add(item);
            }

            // Applies the enabled states after the list is filled, so Edit and Delete start
            // disabled while nothing is selected.
            ScheduleChange();
        }

        public override bool Validate()
        {
            // A limit value is written only when its limit is enabled, so choosing unlimited keeps
            // the previously stored number.
            EngineSettings.Instance.Bandwidth.BandwidthLimitEnabled = !ctlTransferOption.Unlimited;
            if (EngineSettings.Instance.Bandwidth.BandwidthLimitEnabled)
            {
                EngineSettings.Instance.Bandwidth.BandwidthLimit = ctlTransferOption.MaxSpeed;
            }
            EngineSettings.Instance.Bandwidth.BandwidthLocalLimitEnabled = !ctlTransferLocalOption.Unlimited;
            if (EngineSettings.Instance.Bandwidth.BandwidthLocalLimitEnabled)
            {
                EngineSettings.Instance.Bandwidth.BandwidthLocalLimit = ctlTransferLocalOption.MaxSpeed;
            }

            EngineSettings.Instance.UseBandwidthSchedule = chkScheduleTransferSpeed.Checked;

            // The stored schedule list is rebuilt from the item Tags in list order, replacing
            // whatever was stored before.
            EngineSettings.Instance.BandwidthSchedule.Clear();
            foreach (System.Windows.Forms.ListViewItem item in lvSchedule.Items)
            {
                EngineSettings.Instance.BandwidthSchedule.Add((BandwidthSchedule)item.Tag);
            }
            return true;
        }
        #endregion

        #region events
        private void btnAdd_Click(object sender, EventArgs e)
        {
            var dlg = new BandwidthScheduleForm();
            // A schedule is added only when the dialog returns OK; the item shows the schedule's
            // ToString text.
            if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                BandwidthSchedule item = dlg.Schedule;
                var li = new System.Windows.Forms.ListViewItem(item.ToString());
                li.Tag = item;
                lvSchedule.Items.Add(li);
            }

        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // The list allows one selection, so the first selected item is the one edited. The
            // dialog starts from its schedule, and on OK both the item's text and its Tag are
            // replaced.
            if (lvSchedule.SelectedItems.Count > 0)
            {
                var dlg = new BandwidthScheduleForm();
                dlg.Schedule = (BandwidthSchedule)lvSchedule.SelectedItems[0].Tag;
                if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    BandwidthSchedule item = dlg.Schedule;
                    lvSchedule.SelectedItems[0].Text = item.ToString();
                    lvSchedule.SelectedItems[0].Tag = item;
                }
            }
        }

        private void lvSchedule_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking behaves as the Edit button, including doing nothing when no item is
            // selected.
            btnEdit_Click(this, EventArgs.Empty);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (lvSchedule.SelectedItems.Count > 0)
            {
                // Removes the item only from the list; the settings change when Validate runs.
                lvSchedule.Items.Remove(lvSchedule.SelectedItems[0]);
            }
        }

        private void lvSchedule_SelectedIndexChanged(object sender, EventArgs e)
        {
            ScheduleChange();
        }

        private void ScheduleChange()
        {
            // With scheduling on, Add is enabled and Edit and Delete need a selected item. With
            // scheduling off, the list and all three buttons are disabled.
            if (chkScheduleTransferSpeed.Checked)
            {
                btnAdd.Enabled = true;
                btnEdit.Enabled = true;
                btnDelete.Enabled = true;
                lvSchedule.Enabled = true;

                btnEdit.Enabled = lvSchedule.SelectedItems.Count > 0;
                btnDelete.Enabled = lvSchedule.SelectedItems.Count > 0;
            }
            else
            {
                btnAdd.Enabled = false;
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
                lvSchedule.Enabled = false;

                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
            }
        }

        private void chkScheduleTransferSpeed_CheckedChanged(object sender, EventArgs e)
        {
            ScheduleChange();
        }
        #endregion

    }
}
