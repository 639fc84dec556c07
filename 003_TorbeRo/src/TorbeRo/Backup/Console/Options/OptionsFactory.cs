/*
 * Gives the console one shared, lazily created factory that loads its settings from a
 * "settings.list" file in the engine's settings folder and exposes product details. The Serializer
 * is loaded once per factory instance. RefreshSettings discards that instance, so the next access
 * to Instance starts fresh and reloads from disk. SaveSettings writes the settings, then reapplies
 * the engine's proxy state, then can notify subscribers.
 */
namespace TorbeRo.Backup.Console.Options
{
    using System ;
    using System.IO ;

    using TorbeRo.Backup.Engine;
    using System.Windows.Forms;

    /// <summary>
    /// Represents a class that operates with the console options.
    /// </summary>
    public class OptionsFactory {
        #region -Private Fields-

        public event EventHandler SettingsChanged;
        private static OptionsFactory m_factory;
        private Serializer m_serializer;
        #endregion
        #region -Public Properties
        /// <summary>
        /// The folder and file name are joined without a separator, so the folder must already end
        /// in one: "C:\Data\" gives "C:\Data\settings.list".
        /// </summary>
        private string filename { get { return DefaultSettingsFolder + "settings.list"; } }
        public bool IsSettingsExist { get { return File.Exists(filename); } }
        public Serializer Serializer {
            get {
                // Loading runs only once per factory; the static file name is set first so that
                // Load reads from this path.
                if(this.m_serializer == null) {
                    Serializer.FileName = filename;
                    this.m_serializer = Serializer.Load();
                }

                return this.m_serializer;
            }
        }
        public string DefaultSettingsFolder {
            get {
                return EngineSettings.DefaultSettingsFolder;
            }
        }

        public static string ProductName {
            get {
                return EngineSettings.ProductName;
            }
        }

        public static string SupportEmail {
            get {
                return Product.Resources.SupportEmail;
            }
        }

        public static System.Drawing.Icon ProductIcon {
            get {
                return Product.Resources.MainIcon;
            }
        }

        public static OptionsFactory Instance {
            get {
                if(m_factory == null) {
                    m_factory = new OptionsFactory();
                }
                return m_factory;
            }
        }

        #endregion

        /// <summary>
        /// The next Instance access builds a new factory whose Serializer reloads from the file;
        /// handlers attached to the old instance's SettingsChanged stay with that instance.
        /// </summary>
        public static void RefreshSettings() {
            m_factory = null;
        }

        #region -Constructors-
        protected OptionsFactory() { }
        #endregion
                #region -Public Methods-
        /// <summary>
        /// Applies the options and optionally raises SettingsChanged.
        /// </summary>
        public void SaveSettings(bool generateSettingsChanged = false) {
            // The settings are saved to disk first, and only after that is the proxy refreshed and
            // the event raised.
            Serializer.Save(this.Serializer);
            ApplyOptions();
            if(generateSettingsChanged) {
                GenerateSettingsChanged();
            }
        }

        public void ApplyOptions() {
            EngineSettings.Instance.Proxer.Refresh();
        }

        private void GenerateSettingsChanged() {
            if(SettingsChanged != null) {
                SettingsChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
