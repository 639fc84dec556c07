//------------------------------------------------------------------------------
// Designer-style class over UIResources.resx: each string holds its own key, with " {0}".." {n}" where callers format values.
//------------------------------------------------------------------------------

namespace TorbeRo.Backup.Engine {
    using System;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class UIResources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal UIResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("TorbeRo.Backup.Engine.UIResources", typeof(UIResources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string DirfullNameTemplate {
            get { return ResourceManager.GetString("DirfullNameTemplate", resourceCulture); }
        }

        public static string dirNameHasNoComputerName {
            get { return ResourceManager.GetString("dirNameHasNoComputerName", resourceCulture); }
        }

        public static string exchangeFilesOnlyFolderUnixPath {
            get { return ResourceManager.GetString("exchangeFilesOnlyFolderUnixPath", resourceCulture); }
        }

        public static string exchangeFolderUnixPath {
            get { return ResourceManager.GetString("exchangeFolderUnixPath", resourceCulture); }
        }

        public static string path_history {
            get { return ResourceManager.GetString("path_history", resourceCulture); }
        }

        public static string path_slash {
            get { return ResourceManager.GetString("path_slash", resourceCulture); }
        }
    }
}
