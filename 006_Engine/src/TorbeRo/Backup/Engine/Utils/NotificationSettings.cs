/*
 * Holds a plan's notification choices: whether to send, whether only on failure, whether to
 * generate a report, and the subject. A new instance takes OnlyOnFailure from the console option
 * defaults and enables sending except in a restricted edition. CreateCopy copies all four values.
 */
using System;

namespace TorbeRo.Backup.Engine.Utils
{
    /// <summary>
    /// Notification preferences of a plan
    /// </summary>
    [Serializable]
    public class NotificationSettings
    {
        /// <summary>
        /// Each construction reads the console options, including the copy made by CreateCopy,
        /// whose initializer then overwrites these defaults with the source's values.
        /// </summary>
        public NotificationSettings()
        {
            OnlyOnFailure = SettingsManager.GetConsoleOptions().NotificationDefaults.OnlyOnFailure;
            SendNotification = true;
            if (ProductFeatures.IsRestrictedEdition())
            {
                SendNotification = false;
            }
        }

        public bool SendNotification { get; set; }

        public bool OnlyOnFailure { get; set; }

        public bool GenerateReport { get; set; }

        public string Subject { get; set; }

        public NotificationSettings CreateCopy()
        {
            return new NotificationSettings()
            {
                SendNotification = SendNotification,
                OnlyOnFailure = OnlyOnFailure,
                GenerateReport = GenerateReport,
                Subject = Subject
            };
        }

        public NotificationSettings Clone() => CreateCopy();
    }
}
