/*
 * Serializable notification defaults for the console; the constructor sets OnlyOnFailure to true.
 */
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.Options
{
    [System.Reflection.Obfuscation]
    [System.Serializable]
    public class NotificationDefaults
    {
        public NotificationDefaults()
        {
            OnlyOnFailure = true;
        }

        public bool OnlyOnFailure { get; set; }

    }
}
