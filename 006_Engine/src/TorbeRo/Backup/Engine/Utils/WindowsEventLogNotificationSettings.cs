/*
 * Two serializable flags for Windows event log notifications: whether to send one, and whether to
 * send it only on failure.
 */
namespace TorbeRo.Backup.Engine.Utils
{
    using System;
    using System.Reflection;

    [Serializable]
    [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true, StripAfterObfuscation = true)]
    public class WindowsEventLogNotificationSettings
    {
        public bool SendNotification { get; set; }
        public bool OnlyOnFailure { get; set; }
    }
}
