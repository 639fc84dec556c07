using System;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Controls.Options
{
    /// <summary>
    /// "Purge" tab of the options dialog: the default retention new plans start with (versions to
    /// keep, age, whether the last version may go; EngineSettings.DefaultRetention*) and the
    /// retention of the history records (HistoryPurgeOptions). The dialog saves EngineSettings
    /// after the pages.
    /// </summary>
    public class PurgingOptions : BaseOptions
    {
        private readonly PurgeOptions purgeOptions;
        private readonly HistoryPurgeOptions historyPurgeOptions;

        public PurgingOptions()
        {
            purgeOptions = new PurgeOptions();
            purgeOptions.Name = "purgeOptions";
            purgeOptions.Location = new Point(8, 72);
            historyPurgeOptions = new HistoryPurgeOptions();
            historyPurgeOptions.Name = "historyPurgeOptions";
            historyPurgeOptions.Location = new Point(8, purgeOptions.Bottom + 8);
            Controls.Add(purgeOptions);
            Controls.Add(historyPurgeOptions);
            purgeOptions.AddPurgeOptionsChanged(OnValueChanged);
        }

        public override void PreInit()
        {
            purgeOptions.NumberOfVersions = EngineSettings.Instance.DefaultRetentionNumberOfVersions;
            purgeOptions.RetentionTime = EngineSettings.Instance.DefaultRetentionTime;
            purgeOptions.RetentionDeleteLastVersion = EngineSettings.Instance.DefaultRetentionDeleteLastVersion;
            historyPurgeOptions.LoadSettings();
        }

        public override bool Validate()
        {
            EngineSettings.Instance.DefaultRetentionNumberOfVersions = purgeOptions.NumberOfVersions;
            EngineSettings.Instance.DefaultRetentionTime = purgeOptions.RetentionTime;
            EngineSettings.Instance.DefaultRetentionDeleteLastVersion = purgeOptions.RetentionDeleteLastVersion;
            historyPurgeOptions.SaveSettings();
            return base.Validate();
        }
    }
}
