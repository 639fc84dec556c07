/*
 * Stores one notification setting, OnlyOnFailure, which starts as true.
 */
namespace TorbeRo.Backup.Console.Options {
    using System;

    [Serializable]
    public class NotificationDefaults {
        public NotificationDefaults() {
            this.OnlyOnFailure = true;
        }

        public bool OnlyOnFailure { get; set; }
    }
}
