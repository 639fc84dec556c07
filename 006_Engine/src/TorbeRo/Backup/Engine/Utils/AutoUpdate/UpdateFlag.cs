namespace TorbeRo.Backup.Engine.Utils.AutoUpdate
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Contents of the update request file.
    /// </summary>
    [Serializable]
    [Obfuscation]
    public class UpdateFlag
    {
        /// <summary>
        /// Name of the update request file.
        /// </summary>
        public const string Filename = "autoupdate.flag";

        /// <summary>
        /// Gets or sets the current console file name.
        /// </summary>
        public string CurrentConsoleFileName
        {
            // Property names form the serialized contents of the update request file, so renaming
            // one changes what older files are read as.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dialog caption.
        /// </summary>
        public string DialogCaption
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the message text.
        /// </summary>
        public string MessageText
        {
            get;
            set;
        }
    }
}
