//------------------------------------------------------------------------------
// Designer-style class over Backup.resx: each string holds its own key, with " {0}".." {n}" where callers format values.
//------------------------------------------------------------------------------

namespace ResourcesEngine {
    using System;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Backup {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Backup() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ResourcesEngine.Backup", typeof(Backup).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string IISLogFileName {
            get { return ResourceManager.GetString("IISLogFileName", resourceCulture); }
        }

        public static string VLicensingEmail {
            get { return ResourceManager.GetString("VLicensingEmail", resourceCulture); }
        }

        public static string VLicensingMachineName {
            get { return ResourceManager.GetString("VLicensingMachineName", resourceCulture); }
        }
    }
}
