/*
 * Holds console window placement and UI choices as plain read/write properties. Window state
 * defaults to maximized, location and size to empty, and the selected tab to 0. Notification
 * defaults are created on first read.
 */
namespace TorbeRo.Backup.Console.Options {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class ConsoleOptions {
        private int m_selectedTabIndex;
        private FormWindowState m_state = FormWindowState.Maximized;
        private Point m_location = Point.Empty;
        private Size m_size = Size.Empty;
        private NotificationDefaults m_notificationDefaults;

        public FormWindowState WindowState {
            get { return m_state; }
            set { m_state = value; }
        }

        public Point Location {
            get { return m_location; }
            set { m_location = value; }
        }

        public Size Size {
            get { return m_size; }
            set { m_size = value; }
        }

        public int SelectedTabIndex {
            get { return m_selectedTabIndex; }
            set { m_selectedTabIndex = value; }
        }

        public NotificationDefaults NotificationDefaults {
            get {
                // Created on demand, so the getter never returns null, even after null was
                // assigned.
                if(m_notificationDefaults == null) {
                    m_notificationDefaults = new NotificationDefaults();
                }

                return m_notificationDefaults;
            }
            set {
                m_notificationDefaults = value;
            }
        }
    }
}
