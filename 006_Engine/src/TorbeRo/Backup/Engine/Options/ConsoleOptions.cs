/*
 * XML-serializable console window and tab state: window state, position, size, selected tab and
 * notification defaults. A new instance starts maximized on the first tab with fresh notification
 * defaults.
 */
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.Options
{
    [System.Reflection.Obfuscation]
    [System.Serializable]
    public class ConsoleOptions
    {
        public ConsoleOptions() {
            WindowState = TorbeRo.Backup.Engine.Options.WindowState.Maximized;

            SelectedTabIndex = 0;

            NotificationDefaults = new NotificationDefaults();
        }

        public WindowState WindowState { get; set; }

        public int LocationX { get; set; }

        public int LocationY { get; set; }

        public int Height { get; set; }

        public int Width { get; set; }

        public int SelectedTabIndex { get; set; }

        public NotificationDefaults NotificationDefaults { get; set; }
    }
}
